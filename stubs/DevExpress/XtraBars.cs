// Stand-in for DevExpress.XtraBars: bar manager, bars shown as WinForms menu/tool/status strips in dock controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Helpers.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
	public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
	[Flags]
	public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
	public enum AnimationType { Default, System, None, Unfold, Slide, Fade, Random }
	public enum BarMenuCloseType { None, All }

	public delegate void CreateCustomizationFormEventHandler(object sender, CreateCustomizationFormEventArgs e);
	public delegate void CreateToolbarEventHandler(object sender, CreateToolbarEventArgs e);
	public delegate void ShortcutItemClickEventHandler(object sender, ShortcutItemClickEventArgs e);
	public delegate void QueryShowPopupMenuEventHandler(object sender, QueryShowPopupMenuEventArgs e);

	public class CreateCustomizationFormEventArgs : EventArgs
	{
		public CustomizationForm CustomizationForm { get; set; }
	}

	public class CreateToolbarEventArgs : EventArgs
	{
	}

	public class ShortcutItemClickEventArgs : CancelEventArgs
	{
	}

	public class QueryShowPopupMenuEventArgs : CancelEventArgs
	{
		public Point Position { get; set; }
	}

	public class BarShortcut
	{
		public BarShortcut(Keys key) : this(key, Keys.None) { }
		public BarShortcut(Keys key, Keys secondKey) { Key = key; SecondKey = secondKey; }
		public Keys Key { get; private set; }
		public Keys SecondKey { get; private set; }

		public override string ToString()
		{
			if (Key == Keys.None) return string.Empty;
			KeysConverter c = new KeysConverter();
			string s = c.ConvertToString(Key);
			return SecondKey == Keys.None ? s : s + ", " + c.ConvertToString(SecondKey);
		}
	}

	public class BarManager : Component, ISupportInitialize, IMessageFilter
	{
		private readonly Bars bars;
		private readonly BarItems items;
		private readonly BarDockControls dockControls;
		private readonly SortedCollection categories = new SortedCollection();
		private readonly RepositoryItemCollection repositoryItems = new RepositoryItemCollection();
		private Control form;
		private Bar mainMenu, statusBar;
		private object images;
		private bool filterAdded;

		public BarManager()
		{
			bars = new Bars(this);
			items = new BarItems(this);
			dockControls = new BarDockControls(this);
			AllowCustomization = AllowQuickCustomization = AllowShowToolbarsPopup = true;
		}

		public BarManager(IContainer container) : this()
		{
			if (container != null) container.Add(this);
		}

		public event CreateCustomizationFormEventHandler CreateCustomizationForm;
		public event CreateToolbarEventHandler CreateToolbar;
		public event ShortcutItemClickEventHandler ShortcutItemClick;
		/// <summary>
		/// CreateToolbar and QueryShowPopupMenu are never raised in this stub, which has no toolbar
		/// context menu; DevExpress raises QueryShowPopupMenu before it shows that menu.
		/// </summary>
		public event QueryShowPopupMenuEventHandler QueryShowPopupMenu;
		public event EventHandler StartCustomization;
		public event EventHandler EndCustomization;
		public event ItemClickEventHandler ItemClick;

		public Bars Bars { get { return bars; } }
		public BarItems Items { get { return items; } }
		public BarDockControls DockControls { get { return dockControls; } }
		public SortedCollection Categories { get { return categories; } }
		public RepositoryItemCollection RepositoryItems { get { return repositoryItems; } }
		public BarAndDockingController Controller { get; set; }
		public int MaxItemId { get; set; }
		/// <summary>
		/// These options are only stored in this stub and change nothing about bars, menus or
		/// tooltips, unlike in DevExpress, where they turn customization, menu animation, large
		/// icons and screen tips on or off.
		/// </summary>
		public bool AllowCustomization { get; set; }
		public bool AllowQuickCustomization { get; set; }
		public bool AllowShowToolbarsPopup { get; set; }
		public bool AllowMoveBarOnToolbar { get; set; }
		public bool UseF10KeyForMenu { get; set; }
		public AnimationType MenuAnimationType { get; set; }
		public bool ShowFullMenus { get; set; }
		public bool ShowFullMenusAfterDelay { get; set; }
		public bool LargeIcons { get; set; }
		public bool ShowScreenTipsInToolbars { get; set; }
		public bool ShowShortcutInScreenTips { get; set; }
		public Font DockWindowTabFont { get; set; }
		public BaseEdit ActiveEditor { get; internal set; }

		public Control Form
		{
			get { return form; }
			set
			{
				form = value;
				if (form != null && !filterAdded && !DesignMode)
				{
					Application.AddMessageFilter(this);
					filterAdded = true;
				}
				dockControls.Arrange();
			}
		}

		public object Images
		{
			get { return images; }
			set
			{
				images = value;
				foreach (BarItem item in items)
					item.UpdateLinks();
			}
		}

		public Bar MainMenu
		{
			get { return mainMenu; }
			set { Bar old = mainMenu; mainMenu = value; Restyle(old, value); }
		}

		public Bar StatusBar
		{
			get { return statusBar; }
			set { Bar old = statusBar; statusBar = value; Restyle(old, value); }
		}

		public int GetNewItemId()
		{
			return MaxItemId++;
		}

		/// <summary>
		/// Here the form is shown as a modal dialog and disposed when it closes, and
		/// EndCustomization follows at once; DevExpress shows its customization window modelessly,
		/// so items can be dragged onto the bars while it is open.
		/// </summary>
		public void Customize()
		{
			CreateCustomizationFormEventArgs e = new CreateCustomizationFormEventArgs();
			if (CreateCustomizationForm != null)
				CreateCustomizationForm(this, e);
			CustomizationForm f = e.CustomizationForm;
			if (f == null)
			{
				f = new CustomizationForm();
				f.Init(this);
			}
			if (StartCustomization != null) StartCustomization(this, EventArgs.Empty);
			try
			{
				f.ShowDialog(form != null ? form.FindForm() : null);
			}
			finally
			{
				f.Dispose();
				if (EndCustomization != null) EndCustomization(this, EventArgs.Empty);
			}
		}

		public void BeginInit() { }

		public void EndInit()
		{
			dockControls.Arrange();
		}

		/// <summary>
		/// Only an ImageList supplies images in this stub; any other object in Images, such as a
		/// DevExpress ImageCollection, gives null here, where DevExpress would take the image from
		/// it.
		/// </summary>
		internal Image GetImage(int index)
		{
			ImageList list = images as ImageList;
			return list != null && index >= 0 && index < list.Images.Count ? list.Images[index] : null;
		}

		internal void RaiseItemClick(ItemClickEventArgs e)
		{
			if (ItemClick != null) ItemClick(this, e);
		}

		private void Restyle(Bar old, Bar bar)
		{
			if (old != null) old.RecreateStrip();
			if (bar != null)
			{
				if (bar.Manager == null) bars.Add(bar);
				bar.RecreateStrip();
			}
		}

		bool IMessageFilter.PreFilterMessage(ref Message m)
		{
			const int WM_KEYDOWN = 0x100, WM_SYSKEYDOWN = 0x104;
			if ((m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN) || form == null || !form.Visible)
				return false;
			Control focused = Control.FromChildHandle(m.HWnd);
			if (focused == null || (focused != form && !form.Contains(focused)))
				return false;
			Keys key = ((Keys)(int)m.WParam & Keys.KeyCode) | Control.ModifierKeys;
			foreach (BarItem item in items)
			{
				// Only the shortcut's first key is compared, so a two-key shortcut fires on its
				// first key alone and SecondKey is ignored, unlike DevExpress, which waits for the
				// second key.
				if (item.ItemShortcut == null || item.ItemShortcut.Key != key || !item.Enabled || item.Visibility == BarItemVisibility.Never)
					continue;
				ShortcutItemClickEventArgs e = new ShortcutItemClickEventArgs();
				if (ShortcutItemClick != null) ShortcutItemClick(this, e);
				if (e.Cancel) return false;
				item.PerformClick();
				return true;
			}
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && filterAdded)
			{
				Application.RemoveMessageFilter(this);
				filterAdded = false;
			}
			base.Dispose(disposing);
		}
	}

	public class SortedCollection : CollectionBase
	{
		public void Sort(IComparer comparer)
		{
			InnerList.Sort(comparer);
		}
	}

	public class Bars : SortedCollection
	{
		private readonly BarManager manager;
		internal Bars(BarManager manager) { this.manager = manager; }

		public Bar this[int index] { get { return (Bar)List[index]; } }

		public Bar this[string barName]
		{
			get
			{
				foreach (Bar bar in List)
					if (bar.BarName == barName) return bar;
				return null;
			}
		}

		public int Add(Bar bar)
		{
			int i = List.IndexOf(bar);
			return i >= 0 ? i : List.Add(bar);
		}

		public void AddRange(Bar[] items)
		{
			foreach (Bar bar in items) Add(bar);
		}

		public void Remove(Bar bar)
		{
			if (List.Contains(bar)) List.Remove(bar);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((Bar)value).SetManager(manager);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((Bar)value).SetManager(null);
		}
	}

	public class BarItems : CollectionBase
	{
		private readonly BarManager manager;
		internal BarItems(BarManager manager) { this.manager = manager; }

		public BarItem this[string name]
		{
			get
			{
				foreach (BarItem item in List)
					if (item.Name == name) return item;
				return null;
			}
		}

		public int Add(BarItem item)
		{
			int i = List.IndexOf(item);
			return i >= 0 ? i : List.Add(item);
		}

		public void AddRange(BarItem[] items)
		{
			foreach (BarItem item in items) Add(item);
		}

		public void Insert(int index, BarItem item)
		{
			if (!List.Contains(item)) List.Insert(Math.Min(index, Count), item);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((BarItem)value).Manager = manager;
		}
	}

	public class BarDockControls : CollectionBase
	{
		private static readonly BarDockStyle[] order = { BarDockStyle.Top, BarDockStyle.Bottom, BarDockStyle.Left, BarDockStyle.Right };
		private readonly BarManager manager;
		internal BarDockControls(BarManager manager) { this.manager = manager; }

		public BarDockControl this[BarDockStyle style]
		{
			get
			{
				foreach (BarDockControl c in List)
					if (c.DockStyle == style) return c;
				return null;
			}
		}

		/// <summary>
		/// The side comes from the order of adding (top, bottom, left, right), and a fifth control
		/// is refused with -1; DevExpress takes a dock control's side from its own Dock setting.
		/// </summary>
		public int Add(BarDockControl control)
		{
			if (Count >= order.Length) return -1;
			control.Setup(manager, order[Count]);
			return List.Add(control);
		}

		internal void Arrange()
		{
			for (int i = Count - 1; i >= 0; i--)
				((Control)List[i]).SendToBack();
			foreach (BarDockControl c in List) c.Arrange();
		}
	}

	public class BarDockControl : Control
	{
		private BarManager manager;
		private BarDockStyle dockStyle = BarDockStyle.None;
		private bool arranging;

		public BarDockControl()
		{
			CausesValidation = false;
		}

		public BarDockStyle DockStyle { get { return dockStyle; } }

		public DockRowCollection Rows
		{
			get
			{
				DockRowCollection rows = new DockRowCollection();
				int lastRow = int.MinValue;
				foreach (Bar bar in GetBars())
				{
					if (bar.DockRow != lastRow || rows.Count == 0)
						rows.Add(new DockRow());
					lastRow = bar.DockRow;
					rows[rows.Count - 1].Add(bar);
				}
				return rows;
			}
		}

		internal void Setup(BarManager manager, BarDockStyle style)
		{
			this.manager = manager;
			dockStyle = style;
			Dock = style == BarDockStyle.Top ? System.Windows.Forms.DockStyle.Top : style == BarDockStyle.Bottom ? System.Windows.Forms.DockStyle.Bottom
				: style == BarDockStyle.Left ? System.Windows.Forms.DockStyle.Left : System.Windows.Forms.DockStyle.Right;
			Size = Size.Empty;
		}

		private List<Bar> GetBars()
		{
			List<Bar> list = new List<Bar>();
			if (manager != null)
				foreach (Bar bar in manager.Bars)
					if (bar.Visible && bar.DockStyle == dockStyle)
						list.Add(bar);
			list.Sort(delegate(Bar a, Bar b) { return a.DockRow != b.DockRow ? a.DockRow.CompareTo(b.DockRow) : a.DockCol.CompareTo(b.DockCol); });
			return list;
		}

		/// <summary>
		/// Bars are always laid out in horizontal rows and only Height is set, even in the Left and
		/// Right dock controls, whereas DevExpress stacks bars vertically at the side docks.
		/// </summary>
		internal void Arrange()
		{
			if (arranging || manager == null) return;
			arranging = true;
			try
			{
				List<Bar> list = GetBars();
				foreach (Control c in new ArrayList(Controls))
					if (!list.Exists(delegate(Bar b) { return b.Strip == c; }))
						Controls.Remove(c);
				int pos = 0, x = 0, extent = 0, row = int.MinValue;
				foreach (Bar bar in list)
				{
					ToolStrip strip = bar.Strip;
					if (strip.Parent != this) Controls.Add(strip);
					if (bar.DockRow != row)
					{
						pos += extent;
						extent = x = 0;
						row = bar.DockRow;
					}
					bool whole = bar.OptionsBar.UseWholeRow || bar.IsMainMenu || bar.IsStatusBar;
					Size pref = PreferredStripSize(strip);
					strip.SetBounds(x + bar.Offset, pos, whole ? Width : pref.Width, pref.Height);
					x += strip.Width + bar.Offset;
					extent = Math.Max(extent, pref.Height);
				}
				Height = pos + extent;
			}
			finally
			{
				arranging = false;
			}
		}

		private static Size PreferredStripSize(ToolStrip strip)
		{
			int w = 0, h = 0;
			foreach (ToolStripItem item in strip.Items)
				if (item.Available)
				{
					Size s = item.GetPreferredSize(Size.Empty);
					w += s.Width + item.Margin.Horizontal;
					h = Math.Max(h, s.Height + item.Margin.Vertical);
				}
			return new Size(Math.Max(w + strip.Padding.Horizontal + 4, strip.GetPreferredSize(Size.Empty).Width), Math.Max(h, 18) + strip.Padding.Vertical + 1);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			Arrange();
		}
	}

	/// <summary>
	/// In this stub only UseWholeRow changes layout and Hidden only keeps a bar out of the
	/// customization list; the other options, which change drawing and customizing in DevExpress,
	/// are stored and ignored.
	/// </summary>
	public class OptionsBar
	{
		public bool AllowQuickCustomization { get; set; }
		public bool DisableClose { get; set; }
		public bool DisableCustomization { get; set; }
		public bool DrawDragBorder { get; set; }
		public bool DrawSizeGrip { get; set; }
		public bool Hidden { get; set; }
		public bool UseWholeRow { get; set; }
		public bool AllowDelete { get; set; }
		public bool AllowRename { get; set; }
		public bool RotateWhenVertical { get; set; }
	}

	public class Bar : Component, ILinksHost, DevExpress.XtraBars.Utils.IDockableObject
	{
		private readonly BarItemLinkCollection itemLinks;
		private readonly LinksInfo linksInfo;
		private readonly OptionsBar optionsBar = new OptionsBar();
		private BarManager manager;
		private ToolStrip strip;
		private string text = string.Empty;
		private bool visible = true;
		private BarDockStyle dockStyle = BarDockStyle.Top;

		public Bar()
		{
			itemLinks = new BarItemLinkCollection(this);
			linksInfo = new LinksInfo(itemLinks);
			BarName = string.Empty;
			CanDockStyle = BarCanDockStyle.All;
		}

		public Bar(BarManager manager, string name) : this()
		{
			BarName = name;
			text = name;
			manager.Bars.Add(this);
		}

		public BarManager Manager { get { return manager; } }
		public string BarName { get; set; }
		public BarCanDockStyle CanDockStyle { get; set; }
		public OptionsBar OptionsBar { get { return optionsBar; } }
		public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
		public LinksInfo LinksPersistInfo { get { return linksInfo; } }
		public Point FloatLocation { get; set; }
		public Size FloatSize { get; set; }
		public int BarItemHorzIndent { get; set; }
		public int BarItemVertIndent { get; set; }
		/// <summary>
		/// Bars never float in this stub: this is always false, and a bar whose DockStyle is None
		/// or Standalone matches no dock control and is not shown at all, whereas DevExpress shows
		/// a floating bar in its own window at FloatLocation.
		/// </summary>
		public bool IsFloating { get { return false; } }
		public bool IsCustomizedByUser { get { return false; } }
		public int DockRow { get; set; }
		public int DockCol { get; set; }
		public int Offset { get; set; }
		public bool IsMainMenu { get { return manager != null && manager.MainMenu == this; } }
		public bool IsStatusBar { get { return manager != null && manager.StatusBar == this; } }

		public string Text
		{
			get { return text; }
			set { text = value ?? string.Empty; if (strip != null) strip.Text = text; }
		}

		public BarDockStyle DockStyle
		{
			get { return dockStyle; }
			set { dockStyle = value; ApplyDockRowCol(); }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; ApplyDockRowCol(); }
		}

		public void ApplyDockRowCol()
		{
			if (manager != null)
				foreach (BarDockControl c in manager.DockControls)
					c.Arrange();
		}

		public override string ToString()
		{
			return text.Length > 0 ? text : BarName;
		}

		Rectangle DevExpress.XtraBars.Utils.IDockableObject.Bounds
		{
			get
			{
				if (strip == null || strip.Parent == null || manager == null || manager.Form == null)
					return Rectangle.Empty;
				return manager.Form.RectangleToClient(strip.Parent.RectangleToScreen(strip.Bounds));
			}
		}

		bool ILinksHost.IsMenu { get { return IsMainMenu; } }

		void ILinksHost.LinksChanged(bool structure)
		{
			if (strip == null) return;
			if (structure) itemLinks.Fill(strip.Items);
			else itemLinks.Refresh();
			if (strip.Parent is BarDockControl) ((BarDockControl)strip.Parent).Arrange();
		}

		internal ToolStrip Strip
		{
			get
			{
				if (strip == null)
				{
					strip = IsMainMenu ? new MenuStrip() : IsStatusBar ? new StatusStrip() : new ToolStrip();
					strip.Dock = System.Windows.Forms.DockStyle.None;
					strip.AutoSize = false;
					strip.Text = text;
					if (!IsStatusBar) strip.GripStyle = ToolStripGripStyle.Hidden;
					strip.CanOverflow = !IsStatusBar;
					itemLinks.Fill(strip.Items);
				}
				return strip;
			}
		}

		internal void SetManager(BarManager value)
		{
			if (manager == value) return;
			BarManager old = manager;
			manager = value;
			RecreateStrip();
			if (old != null) old.DockControls.Arrange();
		}

		internal void RecreateStrip()
		{
			if (strip != null)
			{
				strip.Items.Clear();
				if (strip.Parent != null) strip.Parent.Controls.Remove(strip);
				strip.Dispose();
				strip = null;
			}
			itemLinks.ResetStripItems();
			ApplyDockRowCol();
		}
	}

	public class BarAndDockingControllerProperties
	{
		public bool AllowLinkLighting { get; set; }
		public bool ScaleIcons { get; set; }
		public AnimationType MenuAnimationType { get; set; }
	}

	public class BarAndDockingController : Component, ISupportInitialize
	{
		private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel(null);
		private readonly BarAndDockingControllerProperties propertiesBar = new BarAndDockingControllerProperties();

		public BarAndDockingController() { }
		public BarAndDockingController(IContainer container) { if (container != null) container.Add(this); }

		public string PaintStyleName { get; set; }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public BarAndDockingControllerProperties PropertiesBar { get { return propertiesBar; } }
		public void BeginInit() { }
		public void EndInit() { }
	}

	public class CustomizationForm : Form
	{
		private readonly Label listLabel = new Label();
		private readonly CheckedListBox barList = new CheckedListBox();
		private readonly Button closeButton = new Button();

		public CustomizationForm()
		{
			Text = "Customize";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new Size(300, 320);
			listLabel.Text = "Toolbars:";
			listLabel.SetBounds(8, 8, 284, 18);
			barList.SetBounds(8, 28, 284, 248);
			barList.CheckOnClick = true;
			barList.ItemCheck += delegate(object sender, ItemCheckEventArgs e) { ((Bar)barList.Items[e.Index]).Visible = e.NewValue == CheckState.Checked; };
			closeButton.Text = "Close";
			closeButton.SetBounds(212, 286, 80, 26);
			closeButton.DialogResult = DialogResult.Cancel;
			CancelButton = closeButton;
			Controls.Add(listLabel);
			Controls.Add(barList);
			Controls.Add(closeButton);
		}

		protected Label ListLabel { get { return listLabel; } }
		protected Button CloseButton { get { return closeButton; } }

		public virtual void Init(BarManager manager)
		{
			barList.Items.Clear();
			foreach (Bar bar in manager.Bars)
				if (!bar.IsMainMenu && !bar.IsStatusBar && !bar.OptionsBar.Hidden)
					barList.Items.Add(bar, bar.Visible);
		}
	}
}

namespace DevExpress.XtraBars.Utils
{
	public interface IDockableObject
	{
		Rectangle Bounds { get; }
	}
}

namespace DevExpress.XtraBars.Helpers.Docking
{
	public class DockRow : CollectionBase
	{
		public DockRowObject this[int index] { get { return (DockRowObject)List[index]; } }
		internal void Add(Bar bar) { List.Add(new DockRowObject(bar)); }
	}

	public class DockRowObject
	{
		internal DockRowObject(DevExpress.XtraBars.Utils.IDockableObject dockable) { Dockable = dockable; }
		public DevExpress.XtraBars.Utils.IDockableObject Dockable { get; private set; }
	}

	public class DockRowCollection : CollectionBase
	{
		public DockRow this[int index] { get { return (DockRow)List[index]; } }
		internal void Add(DockRow row) { List.Add(row); }
	}
}

namespace DevExpress.XtraBars.Controls
{
	public interface IBarObject
	{
		bool IsBarObject { get; }
		BarManager Manager { get; }
		BarMenuCloseType ShouldCloseMenuOnClick(MouseInfoArgs e);
		bool ShouldCloseOnLostFocus(Control newFocus);
		bool ShouldCloseOnOuterClick(MouseInfoArgs e);
	}

	public class MouseInfoArgs : MouseEventArgs
	{
		public MouseInfoArgs(MouseEventArgs e) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { }
	}
}
