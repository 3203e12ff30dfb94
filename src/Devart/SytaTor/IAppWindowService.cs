/*
 * Declares the application window service, which adds main form, docking manager and document
 * manager access, BeginLayout/EndLayout calls and tabbed window handling, plus a dialog contract
 * for data connections.
 */
using System;
using System.Windows.Forms;
using Devart.SytaTor;

namespace Devart.SytaTor
{
  public interface IAppWindowService : IWindowService
  {
    IMainForm MainForm { get;}
    void BeginLayout();
    void EndLayout();
    void RemoveTabbedWindows();
    void RestoreTabbedWindows();
    object DockingManager { get;}
    object DocumentManager { get;}
    void PrepareToSave();
  }

  public interface IDataConnectionEditorForm
  {
    IDataConnection CreateConnection(Guid targetProvider);

    bool ModifyConnection(ref IDataConnection connection);
  }
}
