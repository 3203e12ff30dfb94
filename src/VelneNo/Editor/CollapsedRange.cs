/*
 * An outline range that also carries DeltaX/DeltaY, the shift from its real end point to where
 * that end appears on screen.
 */
using System.Drawing;

namespace VelneNo.Editor
{
    internal class CollapsedRange : OutRange
    {
        public int DeltaX;
        public int DeltaY;

        public CollapsedRange(OutlineList owner, Point startPt, Point endPt, int deltaX, int deltaY, int level, string text) :
            base(owner, startPt, endPt, level, text)
        {
            DeltaX = deltaX;
            DeltaY = deltaY;
        }
    }
}
