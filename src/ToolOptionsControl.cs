/*
 * An options control adding nothing to BaseOptionsControl's behavior.
 */
using Devart.SytaTor;

internal class ToolOptionsControl : BaseOptionsControl
{
  public ToolOptionsControl()
  {
  }
}
