/*
 * Keeps an output service's panes in a table keyed by name, ignoring case, plus a list sorted by
 * command id. SaveToCache reads pane definitions from the machine registry, writes them to a
 * stream and then discards them; LoadFromCache rebuilds the panes from that stream. RestoreLayout
 * and SaveLayout keep each pane's visibility and the active pane under the current user's
 * registry. The output and active-pane members are empty virtuals here, and CreateOutputPane
 * decides the pane type.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Devart.SytaTor;
using Devart.SytaTor.Wizards;
using Devart.SytaTor.Utils;


internal class OutputServiceBase : IOutputService, ICacheable
{
  /// <summary>
  /// Appended to the shell's registry root, both for the machine-wide pane definitions and for the
  /// per-user layout.
  /// </summary>
  internal const String OutputSubKey = "Output";

  // protected members

  protected Hashtable Panes = new Hashtable(StringComparer.OrdinalIgnoreCase);
  /// <summary>
  /// Filled by FillPaneSet; RestoreLayout uses its first pane as the fallback active pane.
  /// </summary>
  protected ArrayList SortedPanes = new ArrayList();
  protected IToolWindow ToolWindow = null;
  /// <summary>
  /// Makes Initialize run only once, on the first LoadFromCache call.
  /// </summary>
  private bool initialized = false;

  //----------------------------------------------------------------------
  // constructor
  //----------------------------------------------------------------------

  public OutputServiceBase()
  {
  }

  /// <summary>
  /// Both registry loading and cache loading create panes here, so an override changes the type of
  /// every pane.
  /// </summary>
  protected virtual CommandBarItemBase CreateOutputPane(
    String name, String caption, int iconIndex, int position, bool showTime)
  {
    return new CommandBarItemBase(this, name, caption, iconIndex, position, showTime);
  }

  //----------------------------------------------------------------------
  // methods
  //----------------------------------------------------------------------

  protected virtual void Initialize()
  {
    // to override
  }

  /// <summary>
  /// Treats each subkey of the machine-wide Output key as one pane, keyed by the subkey name. An
  /// error opening a key or reading a value skips that pane without reporting it. When the Output
  /// key is missing, the method returns before FillPaneSet.
  /// </summary>
  private void LoadPaneNameSet()
  {
    RegistryKey key = null;
    try
    {
      key = Registry.LocalMachine.OpenSubKey(
        ServiceManager.Shell.RegistryRoot + OutputSubKey, false);
    }
    catch (Exception e) { }

    if (key == null)
      return;

    String[] nameSet = null;

    try
    {
      nameSet = key.GetSubKeyNames();
    }
    catch (Exception e) { }

    try
    {
      if (nameSet != null)
        foreach (String paneName in nameSet)
        {
          RegistryKey paneKey = null;
          try
          {
            paneKey = key.OpenSubKey(paneName, false);
          }
          catch (Exception e) { }
          if (paneKey == null)
            continue;

          try
          {
            string name = paneName;
            // IconId is stored as a string and parsed, while ShowTime and Position are read as
            // integers; missing values give -1, 0 and -1. A value of another type makes the parse
            // or cast throw, and that pane is not added.
            int iconId = int.Parse(paneKey.GetValue("IconId", "-1") as string);
            int showTime = (int)paneKey.GetValue("ShowTime", 0);
            int position = (int)paneKey.GetValue("Position", -1);
            string caption = MiscUtils.GetStringResource(paneKey, "Name", name);

            this.Panes[name] =
              this.CreateOutputPane(name, caption, iconId, position, showTime != 0);
          }
          catch (Exception e) { }
          finally
          {
            paneKey.Close();
          }
        }
    }
    finally
    {
      key.Close();
    }
    this.FillPaneSet();
  }

  /// <summary>
  /// Appends to SortedPanes without clearing it first; DiscardLoadedData is what empties it. A pane
  /// with a non-negative command id goes after every listed non-negative id that is not greater, so
  /// ties keep table order. Negative ids go to the end. Adding ids 5, -1 and 2 in that order gives
  /// 2, 5, -1.
  /// </summary>
  private void FillPaneSet()
  {
    ICollection paneCollection = this.Panes.Values;

    foreach (CommandBarItemBase pane in paneCollection)
    {
      int index = 0;
      if (pane.GetCommandId() < 0)
        index = this.SortedPanes.Count;
      else
        while (index < this.SortedPanes.Count &&
          ((CommandBarItemBase)this.SortedPanes[index]).GetCommandId() >= 0 &&
          pane.GetCommandId() >= ((CommandBarItemBase)this.SortedPanes[index]).GetCommandId())
          index++;
      this.SortedPanes.Insert(index, pane);
    }
  }

  /// <summary>
  /// Failing to open the user key returns at once without setting an active pane. A missing key
  /// still applies the fallback below.
  /// </summary>
  protected void RestoreLayout()
  {
    RegistryKey key = null;
    try
    {
      key = Registry.CurrentUser.OpenSubKey(
        ServiceManager.Shell.RegistryRoot + OutputSubKey, false);
    }
    catch (Exception e)
    {
      return;
    }

    String activePane = null;

    if (key != null)
    {
      try
      {
        foreach (CommandBarItemBase pane in this.Panes.Values)
        {
          RegistryKey paneKey = null;
          try
          {
            paneKey = key.OpenSubKey(pane.GetName());
          }
          catch (Exception e)
          {
            continue;
          }
          if (paneKey == null)
            continue;

          try
          {
            // SaveLayout writes Visible as the text True or False; a value that cannot be parsed
            // leaves the pane's visibility unchanged.
            pane.Visible = bool.Parse(paneKey.GetValue("Visible", true) as string);
          }
          catch (Exception e) { }
          finally
          {
            paneKey.Close();
          }

        }
        try
        {
          activePane = key.GetValue("ActivePane", null) as String;
        }
        catch (Exception e) { }
      }
      finally
      {
        key.Close();
      }
    }

    // An unknown or missing saved name falls back to the first pane in command-id order; with no
    // panes, the saved value is passed through as it is.
    if (GetPane(activePane) == null &&
      this.SortedPanes.Count > 0)
      activePane = ((CommandBarItemBase)this.SortedPanes[0]).GetName();
    this.ActivePane = activePane;
  }

  /// <summary>
  /// Creates the per-user keys as needed; a registry error on one pane skips only that pane.
  /// </summary>
  protected void SaveLayout()
  {
    RegistryKey key = null;
    try
    {
      key = Registry.CurrentUser.CreateSubKey(
        ServiceManager.Shell.RegistryRoot + OutputSubKey);
    }
    catch (Exception e) { }

    if (key != null)
    {
      try
      {
        foreach (CommandBarItemBase pane in this.Panes.Values)
        {
          RegistryKey paneKey = null;
          try
          {
            paneKey = key.CreateSubKey(pane.GetName());
          }
          catch (Exception e) { }
          if (paneKey == null)
            continue;

          try
          {
            paneKey.SetValue("Visible", pane.Visible.ToString());
          }
          catch (Exception e) { }
          finally
          {
            paneKey.Close();
          }
        }
        try
        {
          if (this.ActivePane != null)
            key.SetValue("ActivePane", this.ActivePane);
        }
        catch (Exception e) { }
      }
      finally
      {
        key.Close();
      }
    }
  }

  /// <summary>
  /// LoadPane must read these fields in this exact order, so the two methods change together.
  /// </summary>
  protected virtual void SavePane(CommandBarItemBase pane, Stream stream)
  {
    StreamHelper.WriteString(stream, pane.GetName());
    StreamHelper.WriteString(stream, pane.Caption);
    StreamHelper.WriteInt(stream, pane.GetCommandId());
    StreamHelper.WriteInt(stream, pane.GetImageIndex());
    StreamHelper.WriteBool(stream, pane.IsCustom());
    StreamHelper.WriteImage(stream, pane.GetImage());
  }

  /// <summary>
  /// The command id written by SavePane comes back as the position, and the image index as the icon
  /// index.
  /// </summary>
  protected virtual CommandBarItemBase LoadPane(Stream stream)
  {
    CommandBarItemBase pane = null;

    String name = StreamHelper.ReadString(stream);
    String caption = StreamHelper.ReadString(stream);
    int position = StreamHelper.ReadInt(stream);
    int iconIndex = StreamHelper.ReadInt(stream);
    bool showTime = StreamHelper.ReadBool(stream);

    pane = this.CreateOutputPane(name, caption, iconIndex, position, showTime);
    pane.SetImage(StreamHelper.ReadImage(stream));

    return pane;
  }

  //----------------------------------------------------------------------
  // IOutputService Members
  //----------------------------------------------------------------------

  public virtual String ActivePane
  {
    get { return null; }
    set { }
  }

  public virtual IWindow Window
  {
    get { return this.ToolWindow; }
  }

  /// <summary>
  /// The lookup ignores case through the table's comparer; a null name returns null rather than
  /// reaching the Hashtable indexer, which rejects null keys.
  /// </summary>
  public virtual Object GetPane(String paneName)
  {
    if (paneName == null)
      return null;
    return Panes[paneName];
  }

  public virtual void OutputString(String paneName, String text)
  {
    // Passes activatePane as false, so overriding the three-argument form covers both calls.
    this.OutputString(paneName, text, false);
  }

  public virtual void OutputString(String paneName, String text, bool activatePane)
  {
  }

  public virtual void OutputErrorString(String paneName, String text, IError error)
  {
  }

  public virtual void Clear(String paneName)
  {
  }

  public virtual void SetScroll(String paneName, bool enabled)
  {
  }

  //----------------------------------------------------------------------
  // IDataLoader Members
  //----------------------------------------------------------------------

  public virtual void Unload()
  {
    this.ToolWindow = null;
    this.DiscardLoadedData();
  }

  //----------------------------------------------------------------------
  // ICacheable Members
  //----------------------------------------------------------------------

  public virtual void DiscardLoadedData()
  {
    // Disposes every pane before dropping both collections, so no pane may be used after this
    // call.
    this.SortedPanes.Clear();
    foreach (CommandBarItemBase pane in this.Panes.Values)
      pane.Dispose();
    this.Panes.Clear();
  }

  /// <summary>
  /// Expects the layout written by SaveToCache: a count, then that many pane records. Panes.Add
  /// throws on a repeated name, ignoring case, so the table must not already hold these names.
  /// </summary>
  public virtual void LoadFromCache(Stream stream)
  {
    if (!this.initialized)
    {
      this.initialized = true;
      this.Initialize();
    }

    int count = StreamHelper.ReadInt(stream);

    for (int i = 0; i < count; i++)
    {
      CommandBarItemBase pane = this.LoadPane(stream);
      this.Panes.Add(pane.GetName(), pane);
    }
    this.FillPaneSet();
  }

  /// <summary>
  /// Builds the panes from the registry, writes their count and records, then discards them. The
  /// service stays empty until LoadFromCache runs.
  /// </summary>
  public virtual void SaveToCache(Stream stream)
  {
    this.LoadPaneNameSet();

    ICollection paneCollection = this.Panes.Values;
    StreamHelper.WriteInt(stream, paneCollection.Count);

    foreach (CommandBarItemBase pane in paneCollection)
      this.SavePane(pane, stream);

    this.DiscardLoadedData();
  }

}
