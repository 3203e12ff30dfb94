/*
 * Defines an empty Control subclass that adds no members or behaviour.
 */
using System.Windows.Forms;

internal sealed class PlaceholderControl : Control
{
    public PlaceholderControl()
    {
    }
}
