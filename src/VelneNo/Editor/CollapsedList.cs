/*
 * Translates points between real document coordinates and on-screen coordinates while text ranges
 * are collapsed, using each CollapsedRange's DeltaX/DeltaY as the shift. Each range is stored in
 * the base RangeList and also registered in TopRange as a SortRange. Lookups go through FindRange
 * with one of two comparers, chosen by the coordinate space the point is in. GetRealPoint and
 * GetDisplayPoint apply opposite shifts, and int.MaxValue coordinates are never shifted.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

namespace VelneNo.Editor
{
    internal class CollapsedList : VelneNo.Common.RangeList
    {
        #region RealComparer

        private class RealComparer : IComparer
        {
            #region IComparer Members

            public int Compare(object x, object y)
            {
                // Returns 1 when the point lies strictly before the range's real end point (an
                // earlier line, or the same line and a smaller column), otherwise 0.
                Point xPt = ((SortRange)x).Range.EndPoint;
                Point yPt = (Point)y;

                if (yPt.Y < xPt.Y || (yPt.Y == xPt.Y && yPt.X < xPt.X))
                {
                    return 1;
                }
                return 0;
            }

            #endregion
        }

        #endregion


        #region DisplayComparer

        private class DisplayComparer : IComparer
        {
            #region IComparer Members

            public int Compare(object x, object y)
            {
                CollapsedRange range = ((SortRange)x).Range as CollapsedRange;
                int startLine, startChar;
                startLine = range.EndPoint.Y + range.DeltaY;
                startChar = range.EndPoint.X + range.DeltaX - (range.DisplayText.Length - 1);

                Point yPt = (Point)y;

                if (yPt.Y < startLine || (yPt.Y == startLine && yPt.X < startChar))
                {
                    return 1;
                }
                return 0;
            }
            #endregion
        }
        #endregion

        private int _collapsedCount;
        private IComparer _realComparer;
        private IComparer _displayComparer;

        public CollapsedList()
            : base()
        {
            _realComparer = new RealComparer();
            _displayComparer = new DisplayComparer();
        }

        protected override bool UpdatePosition(VelneNo.Common.IRange range, int x, int y, int deltaX, int deltaY)
        {
            int offsetX, offsetY;
            offsetX = range.EndPoint.X - range.StartPoint.X;
            offsetY = range.EndPoint.Y - range.StartPoint.Y;

            // Returns true only when the base moved the range and its width or line span differs
            // from before, so a pure shift reports false.
            if (base.UpdatePosition(range, x, y, deltaX, deltaY))
            {
                return (range.EndPoint.X - range.StartPoint.X != offsetX ||
                    range.EndPoint.Y - range.StartPoint.Y != offsetY);
            }
            else
                return false;
        }

        public override int Add(object value)
        {
            int index = base.Add(value);
            // Each added range is also indexed in TopRange, tagged with its index from the base
            // list.
            base.TopRange.Add(new SortRange((VelneNo.Common.IRange)value, index));
            return index;
        }

        #region public methods

        public void GetRealPoint(ref Point point, bool rangeStart)
        {
            CollapsedRange range = base.FindRange(point, _displayComparer) as CollapsedRange;
            if (range != null)
            {
                int startLine, startChar;
                startLine = range.EndPoint.Y + range.DeltaY;
                startChar = range.EndPoint.X + range.DeltaX;

                // Only a column on the range's display line is shifted horizontally; an
                // int.MaxValue column is left as is.
                if (point.Y == startLine && point.X != int.MaxValue)
                {
                    if (point.X < startChar)
                    {
                        // A point inside the displayed text moves to column startChar minus the
                        // text length on StartPoint's line when rangeStart is set; otherwise it
                        // moves to startChar.
                        if (rangeStart)
                        {
                            point.X = startChar - range.DisplayText.Length;
                            point.Y = range.StartPoint.Y;
                            return;
                        }
                        else
                            point.X = startChar;
                    }
                    // The net effect subtracts DeltaX; e.g. end (10,5) with deltas (-4,-2) maps
                    // display (8,3) to real (12,5).
                    point.X += (range.EndPoint.X - startChar);
                }
                if (point.Y != int.MaxValue)
                    point.Y += (range.EndPoint.Y - startLine);
            }
        }

        public void GetDisplayPoint(ref Point point)
        {
            CollapsedRange range = base.FindRange(point, _realComparer) as CollapsedRange;
            if (range != null)
            {
                if (point.Y == range.EndPoint.Y && point.X != int.MaxValue)
                    point.X += range.DeltaX;
                if (point.Y != int.MaxValue)
                    point.Y += range.DeltaY;
            }
        }
        #endregion

        /// <summary>
        /// Stored as callers set it; nothing in this class changes it.
        /// </summary>
        public int CollapsedCount
        {
            get { return _collapsedCount; }
            set { _collapsedCount = value; }
        }
    }
}
