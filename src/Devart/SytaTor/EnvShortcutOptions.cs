/*
 * Options page for editing keyboard shortcut schemes, working on scheme objects held by the
 * shortcut manager rather than on copies. Each edit is made on the scheme chosen in cbScheme
 * (FScheme), and that scheme is recorded in FChanging. ApplyChanges saves the recorded schemes and
 * makes FScheme active; DiscardChanges reloads them from storage. A key chord typed into edKeys is
 * held in FFirstKey and FSecondKey and rendered back into the box. Each text change looks up
 * conflicting bindings, and Assign or Remove edits the selected command's bindings in the current
 * context. The btReset.Tag flag records a pending reset and changes how apply, discard and scheme
 * switching behave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using JallaRel.Common;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Controls;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.LookAndFeel;
using Button = System.Windows.Forms.Button;
using Label = System.Windows.Forms.Label;


namespace Devart.SytaTor
{
	#region EnvShortcutOptions

	public class EnvShortcutOptions : BaseOptionsControl
	{
		#region public

		public EnvShortcutOptions()
		{
			// FShorts must be set before the scheme and context lists are filled, and the controls
			// must exist before they are localized or filled.
			FShorts = ServiceManager.Shortcuts;
			InitializeComponent();
			LocalizeControls();
			ReloadSchemeList();
			LoadSchemes();
			LoadParams();
			btRemove.Enabled = false;
			btAssign.Enabled = false;
			cbShortcuts.Enabled = false;
			cbCommands.Enabled = false;
			if (!ServiceManager.DesignMode)
				ControlsHelper.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
					this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		
		public override string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.OptionsEnvironmentKeyboard;
			}
		}

		#endregion

		#region public overrides

		/// <summary>
		/// If a reset is pending, each scheme's stored file is deleted first, then schemes edited
		/// since the reset are saved. Schemes other than the selected one are unloaded.
		/// </summary>
		public override void ApplyChanges()
		{
			if (btReset.Tag != null)
			{
				foreach (ShortcutScheme scheme in FShorts.Schemes)
					scheme.DeleteFile();
			}
			foreach (ShortcutScheme scheme in FChanging)
				scheme.Save();
			FChanging.Clear();
			foreach (ShortcutScheme scheme in FShorts.Schemes)
			{
				if (scheme != FScheme)
					scheme.Unload();
			}
			// Setting ActiveScheme reloads the bindings and the menus' shortcut texts. If the scheme
			// did not change, the manager reloads them itself, so saved edits take effect.
			if (FShorts.ActiveScheme != FScheme)
				FShorts.ActiveScheme = FScheme;
			else
				((ShortcutManager)FShorts).InitializeServices();
        }

		/// <summary>
		/// Reloading is needed only when a reset or an edit changed loaded data; the active scheme
		/// is reloaded from storage without defaults and the others are unloaded.
		/// </summary>
		public override void DiscardChanges()
		{
			if (btReset.Tag != null || FChanging.Contains(FShorts.ActiveScheme))
			{
				foreach (ShortcutScheme scheme in FShorts.Schemes)
				{
					if (FShorts.ActiveScheme == scheme)
						scheme.Load(false);
					else
						scheme.Unload();
				}
			}
			FChanging.Clear();
		}

		/// <summary>
		/// Enter in the key box assigns the typed chord when one exists, and returns true even when
		/// none exists, so the dialog never treats it as its default button.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (this.ActiveControl == edKeys && keyData == Keys.Return)
			{
				if (FFirstKey != Shortcut.None)
					btAssign_Click(null, EventArgs.Empty);
				return true;
			}
			// F1 in the key box is recorded as a key, not taken by the dialog as a help request.
			else if (this.ActiveControl == edKeys && keyData == Keys.F1)
				return false;
			else
				return base.ProcessDialogKey(keyData);
		}

		#endregion

		#region public overrides

		/// <summary>
		/// Filling the command list selects its first command, which shows that command's bindings.
		/// Selecting index 0 requires at least one context.
		/// </summary>
		public override void LoadToControls()
		{
			RefreshCommandList();
			cbContexts.SelectedIndex = 0;
		}

		#endregion

		#region Private

		/// <summary>
		/// Standard Win32 message ids and the PeekMessage flag used to strip help requests from the
		/// message queue.
		/// </summary>
		private const int WM_KEYDOWN = 0x0100;
		private const uint WM_HELP = 0x004D;
		private const uint PM_REMOVE = 1;

		private Label lbSchemeText;
		private ComboBoxEdit cbScheme;
		private Label lbCommandSearch;
		private ListBox lbxCommandList;
		private Label lbSelected;
		private Label lbContext;
		private ComboBoxEdit cbContexts;
		private Label lbShortCut;
		private TextBox edKeys;
		private Label lbUsedBy;
		private Button btReset;
		private Button btRemove;
		private Button btAssign;
		private TextBox edFindString;
		private ComboBoxEdit cbShortcuts;
		private ComboBoxEdit cbCommands;
		/// <summary>
		/// Schemes edited since the last apply, discard or reset, with no duplicates (see
		/// AddChanged).
		/// </summary>
		private ArrayList FChanging = new ArrayList();
		private IShortcutManager FShorts;
		private IShortcutScheme FScheme;
		/// <summary>
		/// Commands that have a category, sorted by display text plus group. The key must be
		/// unique, because SortedList.Add throws on a duplicate.
		/// </summary>
		private SortedList FList;
		/// <summary>
		/// The chord being typed. Shortcut.None in FFirstKey means nothing is typed, and in
		/// FSecondKey it means a one-key shortcut.
		/// </summary>
		private Shortcut FFirstKey;
		private Shortcut FSecondKey;
		private Container components = null;

		#endregion

		#region private helpers

		private void ReloadSchemeList()
		{
			// FScheme is set before SelectedItem, so if the selection event fires, its handler
			// finds no change and does not reload the scheme.
			FScheme = FShorts.ActiveScheme;
			cbScheme.Properties.Items.Clear();
			foreach (IShortcutScheme scheme in FShorts.Schemes)
				cbScheme.Properties.Items.Add(scheme);
			cbScheme.SelectedItem = FScheme;
		}

		private void LoadSchemes()
		{
			cbContexts.Properties.Items.Clear();
			foreach (IShortcutContext context in FShorts.Contexts)
				cbContexts.Properties.Items.Add(context);
		}

		private void LoadParams()
		{
			FList = new SortedList();
			foreach (ICommand command in ((CommandService)ServiceManager.Commands).GetAllCommands())
			{
				if (!string.IsNullOrEmpty(command.Category))
					FList.Add(command.ToString() + command.Group, command);
			}
		}

		/// <summary>
		/// Filtering is a case-insensitive substring match, so "sav" keeps "Save All".
		/// Whitespace-only text keeps every command.
		/// </summary>
		private void RefreshCommandList()
		{
			string findText = edFindString.Text;
			lbxCommandList.BeginUpdate();
			lbxCommandList.Items.Clear();
			foreach (ICommand command in FList.Values)
			{
				if ((findText.Trim() == string.Empty) || 
					(command.ToString().ToUpper().IndexOf(findText.ToUpper()) > -1))
					lbxCommandList.Items.Add(command);
			}
			// Selecting the first item raises the selection event that refreshes bindings. With no
			// items no event fires, so the bindings box is cleared here.
			if (lbxCommandList.Items.Count > 0)
				lbxCommandList.SelectedItem = lbxCommandList.Items[0];
			else
			{
				cbShortcuts.Properties.Items.Clear();
				cbShortcuts.Text = string.Empty;
			}
			lbxCommandList.EndUpdate();
		}

		/// <summary>
		/// Collects every entry bound to the selected command across all context tables of FScheme.
		/// Only the first one found is selected and enables Remove.
		/// </summary>
		private void RefreshCommandBindings()
		{
			cbShortcuts.Properties.Items.Clear();
			cbShortcuts.Text = string.Empty;
			btRemove.Enabled = false;
			cbShortcuts.Enabled = false;
			ICommand command = lbxCommandList.SelectedItem as ICommand;
			if (command == null)
				return;
			foreach (IShortcutContext context in FShorts.Contexts)
			{
				IShortcutTable table = FScheme.ShortcutTables[context.Name];
				if (table != null)
				{
					foreach (IShortcutTableEntry entry in table)
					{
						if (entry.Command == command)
						{
							cbShortcuts.Properties.Items.Add(entry);
							if (cbShortcuts.Properties.Items.Count == 1)
							{
								cbShortcuts.SelectedItem = entry;
								btRemove.Enabled = true;
								cbShortcuts.Enabled = true;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Renders the chord as "first, second", e.g. Ctrl+K then Ctrl+C gives two formatted keys
		/// joined by a comma.
		/// </summary>
		private void RefreshParameters()
		{
			string sShort = string.Empty;
			if (FFirstKey != Shortcut.None)
				sShort = ShortcutEntry.FormatKey((Keys)FFirstKey, true);
			if (FSecondKey != Shortcut.None)
				sShort = sShort + ", " + ShortcutEntry.FormatKey((Keys)FSecondKey, true);
			// Writing only on a difference avoids a TextChanged, and so a conflict lookup, when
			// nothing changed. The caret is kept at the end.
			if (edKeys.Text != sShort)
			{
				edKeys.Text = sShort;
				edKeys.SelectionStart = edKeys.Text.Length;
			}
		}

		/// <summary>
		/// Lists every binding of the typed chord in FScheme as "Command (shortcut)" and prefers
		/// one in the selected context.
		/// </summary>
		private void RefreshBindings()
		{
			btAssign.Enabled = edKeys.Text != string.Empty;
			cbCommands.Properties.Items.Clear();
			cbCommands.Text = string.Empty;
			cbCommands.Enabled = false;
			bool AllowCommand = false;
			if (edKeys.Text != string.Empty)
			{
				int I;
				string sMask = "{0} ({1})";
				IShortcutTableEntry[] BindCtrl = FScheme.GetConflicts(FFirstKey, FSecondKey);
				for (int i = 0; i < BindCtrl.Length; i++)
				{
					IShortcutTableEntry bind = BindCtrl[i];
					I = cbCommands.Properties.Items.Add(
						string.Format(sMask, bind.Command.ToString(), bind.ToString())
					);
					if ((cbContexts.SelectedItem != null) && (bind.Table.ContextName == ((IShortcutContext)(object)cbContexts.SelectedItem).Name))
					{
						cbCommands.SelectedIndex = I;
						AllowCommand = true;
					}
				}
				// With no conflict in the current context, it tries the first binding of the
				// selected command, then falls back to the first listed conflict.
				if (!AllowCommand && (cbShortcuts.Properties.Items.Count > 0))
					cbCommands.SelectedItem = cbShortcuts.Properties.Items[0];
				if (cbCommands.SelectedIndex < 0)
					cbCommands.SelectedIndex = 0;
				if (cbCommands.Properties.Items.Count > 0)
					cbCommands.Enabled = true;
			}
		}

		private void AddChanged(IShortcutScheme scheme)
		{
			if (!FChanging.Contains(scheme))
				FChanging.Add(scheme);
		}

		/// <summary>
		/// Decides whether a key press may enter the chord. F1–F24 and Delete are always accepted,
		/// and Tab is accepted unless a modifier other than Shift or Alt is held. The navigation
		/// and editing keys listed are accepted only with a modifier.
		/// </summary>
		private bool CheckKeyUsing(KeyEventArgs e)
		{
			if ((e.KeyCode >= Keys.F1) && (e.KeyCode <= Keys.F24))
				return true;
			else if (e.KeyCode == Keys.Tab)
			{
				if ((e.Modifiers != Keys.None) && ((e.Modifiers & Keys.Shift) != Keys.Shift)
					&& ((e.Modifiers & Keys.Alt) != Keys.Alt))
					return false;
				else
					return true;
			}
			else if (e.KeyCode == Keys.Delete)
				return true;
			else if ((e.KeyCode == Keys.Home) ||
				(e.KeyCode == Keys.End) ||
				(e.KeyCode == Keys.Insert) ||
				(e.KeyCode == Keys.PageUp) ||
				(e.KeyCode == Keys.PageDown) ||
				(e.KeyCode == Keys.Down) ||
				(e.KeyCode == Keys.Space) ||
				(e.KeyCode == Keys.Enter) ||
				(e.KeyCode == Keys.Back) ||
				(e.KeyCode == Keys.Left) ||
				(e.KeyCode == Keys.Right) ||
				(e.KeyCode == Keys.Up) ||
				(e.KeyCode == Keys.Cancel) ||
				(e.KeyCode == Keys.OemPeriod))
				return (e.Modifiers != Keys.None);
			else if ((e.KeyCode >= Keys.D0) && (e.KeyCode <= Keys.Z))
			{
				// Digits and letters as a first key need Ctrl or Alt, since plain or Shift-only
				// presses are ordinary typing. As a second key, e.g. K after Ctrl+K, they are
				// accepted bare.
				if ((FFirstKey == Shortcut.None) && 
					((e.Modifiers == Keys.None) || ((e.Modifiers & (Keys.Shift | Keys.Control | Keys.Alt)) == Keys.Shift)))
					return false;
				else
					return true;
			}
			else
				return false;
		}


		#endregion

		#region initialization/localization

		private void LocalizeControls()
		{
			lbSchemeText.Text = OptionsRes.EnvShortcutOptions_lbSchemeTextText;
			lbCommandSearch.Text = OptionsRes.EnvShortcutOptions_lbCommandSearchText;
			lbSelected.Text = OptionsRes.EnvShortcutOptions_lbSelectedText;
			lbContext.Text = OptionsRes.EnvShortcutOptions_lbContextText;
			lbShortCut.Text = OptionsRes.EnvShortcutOptions_lbShortCutText;
			lbUsedBy.Text = OptionsRes.EnvShortcutOptions_lbUsedByText;
			btReset.Text = OptionsRes.EnvShortcutOptions_btResetText;
			btRemove.Text = OptionsRes.EnvShortcutOptions_btRemoveText;
			btAssign.Text = OptionsRes.EnvShortcutOptions_btAssignText;
		}

		private void InitializeComponent()
		{
			this.lbSchemeText = new Label();
			this.lbCommandSearch = new Label();
			this.lbSelected = new Label();
			this.lbContext = new Label();
			this.lbShortCut = new Label();
			this.lbUsedBy = new Label();
			this.cbScheme = new ComboBoxEdit();
			this.btReset = new Button();
			this.edFindString = new TextBox();
			this.lbxCommandList = new ListBox();
			this.btRemove = new Button();
			this.cbShortcuts = new ComboBoxEdit();
			this.cbContexts = new ComboBoxEdit();
			this.edKeys = new TextBox();
			this.btAssign = new Button();
			this.cbCommands = new ComboBoxEdit();
			this.SuspendLayout();
			//lbSchemeText
			this.lbSchemeText.Location = new System.Drawing.Point(8, 0);
			this.lbSchemeText.FlatStyle = FlatStyle.System;
			this.lbSchemeText.Name = "lbSchemeText";
			this.lbSchemeText.Size = new System.Drawing.Size(376, 16);
			this.lbSchemeText.TabIndex = 0;
			//cbScheme
			this.cbScheme.Location = new System.Drawing.Point(10, 17);
			this.cbScheme.Name = "cbScheme";
			this.cbScheme.Size = new System.Drawing.Size(304, 21);
			this.cbScheme.TabIndex = 1;
			this.cbScheme.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbScheme.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbScheme.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbScheme.SelectedValueChanged += new System.EventHandler(this.cbScheme_SelectedValueChanged);
			//btReset
			this.btReset.FlatStyle = FlatStyle.System;
			this.btReset.Location = new System.Drawing.Point(321, 16);
			this.btReset.Name = "btReset";
			this.btReset.Size = new System.Drawing.Size(75, 21);
			this.btReset.TabIndex = 2;
			this.btReset.Click += new System.EventHandler(this.btReset_Click);
			//lbCommandSearch
			this.lbCommandSearch.Location = new System.Drawing.Point(8, 43);
			this.lbCommandSearch.FlatStyle = FlatStyle.System;
			this.lbCommandSearch.Name = "lbCommandSearch";
			this.lbCommandSearch.Size = new System.Drawing.Size(376, 16);
			this.lbCommandSearch.TabIndex = 3;
			//edFindString
			this.edFindString.Location = new System.Drawing.Point(10, 59);
			this.edFindString.Name = "edFindString";
			this.edFindString.Size = new System.Drawing.Size(384, 20);
			this.edFindString.TabIndex = 4;
			this.edFindString.TextChanged += new System.EventHandler(this.edFindString_TextChanged);
			//lbxCommandList
			this.lbxCommandList.Location = new System.Drawing.Point(10, 83);
			this.lbxCommandList.Name = "lbxCommandList";
			this.lbxCommandList.Size = new System.Drawing.Size(384, 69);
			this.lbxCommandList.TabIndex = 5;
			this.lbxCommandList.SelectedValueChanged += new System.EventHandler(this.lbxCommandList_SelectedValueChanged);
			//lbSelected
			this.lbSelected.Location = new System.Drawing.Point(8, 161);
			this.lbSelected.FlatStyle = FlatStyle.System;
			this.lbSelected.Name = "lbSelected";
			this.lbSelected.Size = new System.Drawing.Size(376, 16);
			this.lbSelected.TabIndex = 6;
			//cbShortcuts
			this.cbShortcuts.Location = new System.Drawing.Point(10, 177);
			this.cbShortcuts.Name = "cbShortcuts";
			this.cbShortcuts.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbShortcuts.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbShortcuts.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbShortcuts.Size = new System.Drawing.Size(304, 21);
			this.cbShortcuts.TabIndex = 7;
			//btRemove
			this.btRemove.FlatStyle = FlatStyle.System;
			this.btRemove.Location = new System.Drawing.Point(321, 177);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(75, 21);
			this.btRemove.TabIndex = 8;
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			//lbContext
			this.lbContext.Location = new System.Drawing.Point(8, 205);
			this.lbContext.FlatStyle = FlatStyle.System;
			this.lbContext.Name = "lbContext";
			this.lbContext.Size = new System.Drawing.Size(160, 16);
			this.lbContext.TabIndex = 9;
			//cbContexts
			this.cbContexts.Location = new System.Drawing.Point(10, 221);
			this.cbContexts.Name = "cbContexts";
			this.cbContexts.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbContexts.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbContexts.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbContexts.Size = new System.Drawing.Size(168, 21);
			this.cbContexts.TabIndex = 10;
			//lbShortCut
			this.lbShortCut.Location = new System.Drawing.Point(179, 205);
			this.lbShortCut.FlatStyle = FlatStyle.System;
			this.lbShortCut.Name = "lbShortCut";
			this.lbShortCut.Size = new System.Drawing.Size(133, 19);
			this.lbShortCut.TabIndex = 11;
			//edKeys
			this.edKeys.Location = new System.Drawing.Point(182, 221);
			this.edKeys.Name = "edKeys";
			this.edKeys.Size = new System.Drawing.Size(132, 20);
			this.edKeys.TabIndex = 12;
			this.edKeys.KeyDown += new KeyEventHandler(this.edKeys_KeyDown);
			this.edKeys.KeyPress += new KeyPressEventHandler(this.edKeys_KeyPress);
			this.edKeys.TextChanged += new System.EventHandler(this.edKeys_TextChanged);
			//btAssign
			this.btAssign.FlatStyle = FlatStyle.System;
			this.btAssign.Location = new System.Drawing.Point(321, 221);
			this.btAssign.Name = "btAssign";
			this.btAssign.Size = new System.Drawing.Size(75, 21);
			this.btAssign.TabIndex = 13;
			this.btAssign.Click += new System.EventHandler(this.btAssign_Click);
			//lbUsedBy
			this.lbUsedBy.Location = new System.Drawing.Point(8, 248);
			this.lbUsedBy.FlatStyle = FlatStyle.System;
			this.lbUsedBy.Name = "lbUsedBy";
			this.lbUsedBy.Size = new System.Drawing.Size(376, 16);
			this.lbUsedBy.TabIndex = 14;
			//cbCommands
			this.cbCommands.Location = new System.Drawing.Point(10, 264);
			this.cbCommands.Name = "cbCommands";
			this.cbCommands.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbCommands.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbCommands.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbCommands.Size = new System.Drawing.Size(384, 21);
			this.cbCommands.TabIndex = 15;
			//EnvShortcutOptions
			this.ClientSize = new System.Drawing.Size(400, 286);
			this.Controls.Add(this.cbCommands);
			this.Controls.Add(this.btAssign);
			this.Controls.Add(this.edKeys);
			this.Controls.Add(this.cbContexts);
			this.Controls.Add(this.cbShortcuts);
			this.Controls.Add(this.btRemove);
			this.Controls.Add(this.lbxCommandList);
			this.Controls.Add(this.edFindString);
			this.Controls.Add(this.btReset);
			this.Controls.Add(this.cbScheme);
			this.Controls.Add(this.lbUsedBy);
			this.Controls.Add(this.lbShortCut);
			this.Controls.Add(this.lbContext);
			this.Controls.Add(this.lbSelected);
			this.Controls.Add(this.lbCommandSearch);
			this.Controls.Add(this.lbSchemeText);
			this.Name = "EnvShortcutOptions";
			this.ResumeLayout(false);

		}

		#endregion

		#region event handlers

		private void cbScheme_SelectedValueChanged(object sender, EventArgs e)
		{
			// The scheme is loaded from storage only when it has no unsaved edits and no reset is
			// pending, so that neither is overwritten.
			if (FScheme != (IShortcutScheme)cbScheme.SelectedItem)
			{
				FScheme = (IShortcutScheme)cbScheme.SelectedItem;
				if ((!FChanging.Contains(FScheme)) && (btReset.Tag == null))
					FScheme.Load(false);
				RefreshCommandBindings();
				LoadSchemes();
				RefreshBindings();
			}
		}

		private void edFindString_TextChanged(object sender, EventArgs e)
		{
			RefreshCommandList();
		}

		private void lbxCommandList_SelectedValueChanged(object sender, EventArgs e)
		{
			RefreshCommandBindings();
		}

		/// <summary>
		/// Remove is enabled only while a binding is selected, so the cast finds an entry.
		/// </summary>
		private void btRemove_Click(object sender, EventArgs e)
		{
			IShortcutTableEntry entry = (IShortcutTableEntry)cbShortcuts.SelectedItem;
			FScheme.RemoveCommandShortcut(
				entry.Command.Name,
				entry.Command.Group,
				entry.Table.ContextName,
				entry.FirstKey,
				entry.SecondKey
			);
			cbShortcuts.Properties.Items.Remove(entry);
			AddChanged(FScheme);
			RefreshCommandBindings();
			RefreshBindings();
		}

		/// <summary>
		/// After confirmation, every scheme is reloaded with defaults and the pending-reset flag is
		/// set, which ApplyChanges, DiscardChanges and scheme switching read. Earlier unsaved edits
		/// are forgotten.
		/// </summary>
		private void btReset_Click(object sender, EventArgs e)
		{
			if (!ServiceManager.Messages.AskQuestion(null, SR.ShortcutResetQuestion))
				return;
			btReset.Tag = true;
			FChanging.Clear();
			foreach (IShortcutScheme scheme in FShorts.Schemes)
				scheme.Load(true);
			RefreshCommandBindings();
			RefreshBindings();
		}

		/// <summary>
		/// Also called from ProcessDialogKey with a null sender. Needs a selected command, at least
		/// one key and a named context.
		/// </summary>
		private void btAssign_Click(object sender, EventArgs e)
		{
			ICommand command = lbxCommandList.SelectedItem as ICommand;
			IShortcutContext context = (IShortcutContext)cbContexts.SelectedItem;
			IShortcutTableEntry entry = null;
			if ((command != null) && ((FFirstKey != Shortcut.None) || (FSecondKey != Shortcut.None)) && 
				(context.Name != null))
			{
				FScheme.AssignCommandShortcut(command.Name, command.Group, context.Name, FFirstKey, FSecondKey);
				AddChanged(FScheme);
				RefreshCommandBindings();
				// Selects the newly assigned binding among the command's refreshed bindings; then
				// the chord is cleared for the next entry.
				for (int i = 0; i < cbShortcuts.Properties.Items.Count; i++)
				{
					entry = (IShortcutTableEntry)cbShortcuts.Properties.Items[i];
					if ((entry.FirstKey == FFirstKey) && (entry.SecondKey == FSecondKey))
						cbShortcuts.SelectedIndex = i;
				}
				FFirstKey = Shortcut.None;
				FSecondKey = Shortcut.None;
				RefreshParameters();
			}
		}

		private void edKeys_KeyDown(object sender, KeyEventArgs e)
		{
			// Marked handled so the text box never edits its own text; edKeys shows only what
			// RefreshParameters writes.
			e.Handled = true;
			// A lone Ctrl, Shift, Alt (Menu) or Caps Lock press is only a modifier and adds
			// nothing.
			if ((e.KeyCode == Keys.ControlKey) || (e.KeyCode == Keys.ShiftKey) || (e.KeyCode == Keys.Menu) ||
				(e.KeyCode == Keys.CapsLock))
				return;
			// Plain Backspace removes the last key of the chord: the second if present, else the
			// first.
			if ((e.Modifiers == Keys.None) && (e.KeyCode == Keys.Back))
			{
				if (FSecondKey != Shortcut.None)
					FSecondKey = Shortcut.None;
				else
					FFirstKey = Shortcut.None;
			}
			else
			{
				if (!CheckKeyUsing(e))
					return;
				// A key after a full chord starts a new one, e.g. Ctrl+K, Ctrl+C, then F5 leaves
				// F5 as the first key.
				if ((FFirstKey != Shortcut.None) && (FSecondKey != Shortcut.None))
					FSecondKey = FFirstKey = Shortcut.None;
				if ((FFirstKey == Shortcut.None) || (FSecondKey != Shortcut.None))
				{
					FFirstKey = (Shortcut)e.KeyData;
					FSecondKey = Shortcut.None;
				}
				else
					FSecondKey = (Shortcut)e.KeyData;
			}
			RefreshParameters();
		}

		private void edKeys_TextChanged(object sender, EventArgs e)
		{
			RefreshBindings();
		}

		/// <summary>
		/// Suppresses the character that follows KeyDown so it is not inserted into the box.
		/// </summary>
		private void edKeys_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = true;
		}

        #endregion

		#region help key handling
		
		protected override bool ProcessKeyPreview(ref Message m)
		{
			bool result = base.ProcessKeyPreview(ref m);

			// After an F1 press outside the key box, all queued WM_HELP messages are drained, so
			// that key press produces none.
			if ((m.Msg == WM_KEYDOWN) && (m.WParam.ToInt32() == (int)Keys.F1) && (!edKeys.Focused))
			{
				NativeMethods.Message wm = new NativeMethods.Message();
				while (UnsafeNativeMethods.PeekMessage(ref wm, 0, WM_HELP, WM_HELP, 
					PM_REMOVE));
			}
			return result;
		}

		/// <summary>
		/// While the key box has focus, characters are reported as handled, so Alt+letter is
		/// recorded instead of triggering a button mnemonic.
		/// </summary>
		protected override bool ProcessDialogChar(char charCode)
		{
			if (edKeys.Focused)
				return true;
			else
				return base.ProcessDialogChar(charCode);
		}

		#endregion

	}

	#endregion

}
