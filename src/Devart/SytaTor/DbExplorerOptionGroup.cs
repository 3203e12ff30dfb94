/*
 * Persistent explorer settings: a column-details flag that is off by default, and default actions
 * for tables/views and procedures/functions, both "OpenObjectEditor".
 */
using System.ComponentModel;

namespace Devart.SytaTor
{
  internal sealed class DbExplorerOptionGroup: OptionGroup
  {
    [DefaultValue(false)]
    [Persistent]
    public bool ShowColumnDetails = false;

    [DefaultValue("OpenObjectEditor")]
    [Persistent]
    public string TableViewDefaultAction = "OpenObjectEditor";

    [Persistent]
    [DefaultValue("OpenObjectEditor")]
    public string ProcedureFunctionDefaultAction = "OpenObjectEditor";
  }
}
