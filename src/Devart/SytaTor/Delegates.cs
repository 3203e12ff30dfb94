using System;
using System.Windows.Forms;


using Devart.SytaTor;
using Devart.SytaTor.App;

namespace Devart.SytaTor
{
  #region MainForm interfaces
  /// <summary>
  /// The fixed Guid attribute sets this interface's COM identity; changing it changes that
  /// identity.
  /// </summary>
  [System.Runtime.InteropServices.Guid("7553B534-9B95-4e47-A926-4EFEEEBE8DB1")]
  public interface IMainForm : System.Windows.Forms.IContainerControl, System.Windows.Forms.IWin32Window
  {
    /// <summary>
    /// Gets a logical value indicating whether a window handle has been created for the form.
    /// </summary>
    bool IsHandleCreated { get;}
    /// <summary>
    /// Gets a form's child container control, on which the form's docking area resides.
    /// </summary>
    System.Windows.Forms.ContainerControl DockingContainer { get;}
    /// <summary>
    /// Gets a docking manager's outer control.
    /// </summary>
    System.Windows.Forms.Control DockingOuterControl { get;}
    /// <summary>
    /// Gets a docking manager's inner control.
    /// </summary>
    System.Windows.Forms.Control DockingInnerControl { get;}
    DevExpress.XtraBars.BarManager BarManager { get;}
    System.Windows.Forms.ToolTip ToolTip { get;}
    void UpdateCaption();
    VisualStyle VisualStyle { get;}
  }
  #endregion

  public delegate object ObjectCreator();
}

namespace Devart.SytaTor.App
{
  public delegate void OutputEventHandler( object sender, OutputEventArgs e );
}

internal delegate void WindowActivationHandler(IWindow window, bool activate);

internal enum StatusKind : int
{
  First = 0,
  Second = 1,
  Third = 2,
  Fourth = 3
}

internal enum ActionKind : int
{
  First = 0,
  Second = 1,
  Third = 2,
  Fourth = 3,
  Fifth = 4
}

/// <summary>
/// params lets callers pass any number of extra values after the action kind.
/// </summary>
internal delegate void ActionWithArgsHandler(ActionKind action, params object[] args);

internal enum PaneAction : int
{
  First = 0,
  Second = 1,
  Third = 2,
  Fourth = 3
}

internal delegate void PaneActionHandler(PaneAction action, string paneName, object[] args);

/// <summary>
/// The message is passed by reference so a handler can change it in place.
/// </summary>
internal delegate bool MessageFilterHandler(ref Message m);

internal delegate void VoidHandler();
