/*
 * Declares the contracts that bind command bars and their controls to a DevExpress XtraBars
 * BarManager, along with named groups of bars and the collections that hold them. A bar exposes
 * its link collection and persisted link info, builds and refreshes its controls, and updates or
 * invokes the command behind a given control. A control maps to one BarItemLink and BarItem.
 */
using System;
using System.Collections;
using DevExpress.XtraBars;
using Devart.SytaTor;

internal interface IBarCommandBar : ICommandBar
{
  BarManager BarManager { get; }
  LinksInfo LinksPersistInfo { get; }
  BarItemLinkCollection BarItemLinks { get; }
  object NativeItem { get; }
  CommandStatus UpdateCommand(ICommandBarControl control);
  CommandStatus InvokeCommand(ICommandBarControl control);
  void CreateControls();
  void UpdateControls();
  void OnItemClicked(IBarCommandBarControl control);
  /// <summary>
  /// cancelPopup is passed by reference so an implementation can stop the popup from opening.
  /// </summary>
  void OnBeforePopup(ref bool cancelPopup);
  event EventHandler ItemClicked;
}

internal interface IBarCommandBarControl : ICommandBarControl
{
  bool IsCreated { get; }
  LinkPersistInfo LinkPersistInfo { get; set; }
  BarItemLink BarItemLink { get; set; }
  BarItem BarItem { get; }
  void SetBeginGroup(bool value);
  void UpdateState(bool byDefault);
  event EventHandler BarItemCreated;
}

internal interface IBarGroup
{
  string Name { get; }
  bool IsActive { get; set; }
  ICommandBarCollection CommandBars { get; }
  ICommandBarCollection ToolsBarsLayout { get; }
}

internal interface IBarGroupCollection : ICollection
{
  IBarGroup this[int index] { get; }
  IBarGroup this[string name] { get; }
}

internal interface ICommandBarCollection : ICollection
{
  ICommandBar this[int index] { get; }
  void Add(ICommandBar commandBar);
  void Remove(ICommandBar commandBar);
  bool Contains(ICommandBar commandBar);
  int IndexOf(string commandBarName);
}
