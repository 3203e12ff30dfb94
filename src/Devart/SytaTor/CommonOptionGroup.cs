/*
 * Declares an option group holding a single boolean setting that defaults to false.
 */
using System.ComponentModel;

namespace Devart.SytaTor
{
  internal sealed class CommonOptionGroup : OptionGroup
  {
    [DefaultValue(false)]
    [Persistent]
    public bool ShowEventTime = false;
  }
}
