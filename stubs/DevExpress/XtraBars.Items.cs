// Stand-in for DevExpress.XtraBars items: bar items, their links and popups, each link shown as a WinForms strip item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
	public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
	public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
	public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
	public enum BarStaticItemSize { None, Content, Spring }

	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
	public delegate void CanOpenMenuEventHandler(BarCustomContainerItem item, ref bool canOpen);

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
		public BarItem Item { get; private set; }
		public BarItemLink Link { get; private set; }
	}

	internal interface ILinksHost
	{
		bool IsMenu { get; }
		void LinksChanged(bool structure);
	}

	public class BarItemLink
	{
		private readonly BarItem item;
		internal BarItemLinkCollection Owner;
		private ToolStripItem stripItem;
		private ToolStripSeparator separator;
		private bool beginGroup, visible = true;

		internal BarItemLink(BarItem item, BarItemLinkCollection owner)
		{
			this.item = item;
			Owner = owner;
			UserCaption = string.Empty;
		}

		public BarItem Item { get { return item; } }
		public int UserWidth { get; set; }
		public string UserCaption { get; set; }
		public BarItemPaintStyle UserPaintStyle { get; set; }

		public bool BeginGroup
		{
			get { return beginGroup; }
			set { if (beginGroup != value) { beginGroup = value; Owner.Changed(true); } }
		}

		public bool Visible
		{
			get { return visible; }
			set { if (visible != value) { visible = value; Owner.Changed(false); } }
		}

		internal bool IsMenu { get { return Owner.Host != null && Owner.Host.IsMenu; } }
		internal bool Shown { get { return visible && item.Visibility != BarItemVisibility.Never && item.Visibility != BarItemVisibility.OnlyInCustomizing; } }

		internal ToolStripSeparator Separator
		{
			get { return separator ?? (separator = new ToolStripSeparator()); }
		}

		internal ToolStripItem StripItem
		{
			get
			{
				if (stripItem == null)
				{
					stripItem = item.CreateStripItem(this);
					Update();
				}
				return stripItem;
			}
		}

		internal void Update()
		{
			if (stripItem != null)
				item.UpdateStripItem(this, stripItem);
		}

		internal void ResetStripItem()
		{
			if (stripItem == null) return;
			ToolStripItem old = stripItem;
			stripItem = null;
			if (old.Owner != null) old.Owner.Items.Remove(old);
			old.Dispose();
		}

		internal void Click()
		{
			item.OnClick(this);
		}
	}

	public class BarButtonItemLink : BarItemLink
	{
		internal BarButtonItemLink(BarItem item, BarItemLinkCollection owner) : base(item, owner) { }
	}

	public class BarItemLinkCollection : IEnumerable
	{
		private readonly List<BarItemLink> list = new List<BarItemLink>();
		internal readonly ILinksHost Host;

		public BarItemLinkCollection() { }
		internal BarItemLinkCollection(ILinksHost host) { Host = host; }

		public int Count { get { return list.Count; } }
		public BarItemLink this[int index] { get { return list[index]; } }

		public BarItemLink Add(BarItem item)
		{
			return Insert(list.Count, item);
		}

		public BarItemLink Insert(int index, BarItem item)
		{
			BarItemLink link = item.CreateLink(this);
			item.links.Add(link);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), link);
			Changed(true);
			return link;
		}

		public void Remove(BarItemLink link)
		{
			if (!list.Remove(link)) return;
			link.Item.links.Remove(link);
			link.ResetStripItem();
			Changed(true);
		}

		public void Clear()
		{
			foreach (BarItemLink link in list.ToArray())
				Remove(link);
		}

		public int IndexOf(BarItemLink link)
		{
			return list.IndexOf(link);
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		internal void Changed(bool structure)
		{
			if (Host != null) Host.LinksChanged(structure);
		}

		internal void Fill(ToolStripItemCollection items)
		{
			List<ToolStripItem> want = new List<ToolStripItem>();
			foreach (BarItemLink link in list)
			{
				if (link.BeginGroup) want.Add(link.Separator);
				want.Add(link.StripItem);
			}
			// Only misplaced items move, so hosted editors are not re-parented without need.
			for (int i = items.Count - 1; i >= 0; i--)
				if (!want.Contains(items[i])) items.RemoveAt(i);
			for (int i = 0; i < want.Count; i++)
				if (i >= items.Count || items[i] != want[i])
				{
					if (items.Contains(want[i])) items.Remove(want[i]);
					items.Insert(i, want[i]);
				}
			Refresh();
		}

		internal void Refresh()
		{
			bool anyShown = false;
			foreach (BarItemLink link in list)
			{
				link.Update();
				if (link.BeginGroup) link.Separator.Available = anyShown && link.Shown;
				anyShown |= link.Shown;
			}
		}

		internal void ResetStripItems()
		{
			foreach (BarItemLink link in list)
				link.ResetStripItem();
		}
	}

	public class LinkPersistInfo
	{
		private bool beginGroup, visible = true;

		public LinkPersistInfo(BarItem item) : this(item, false) { }
		public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; this.beginGroup = beginGroup; }

		public BarItem Item { get; private set; }
		public BarItemLink Link { get; internal set; }

		public bool BeginGroup
		{
			get { return beginGroup; }
			set { beginGroup = value; if (Link != null) Link.BeginGroup = value; }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; if (Link != null) Link.Visible = value; }
		}
	}

	public class LinksInfo : CollectionBase
	{
		private readonly BarItemLinkCollection links;
		internal LinksInfo(BarItemLinkCollection links) { this.links = links; }

		public LinkPersistInfo this[int index] { get { return (LinkPersistInfo)List[index]; } }

		public int Add(LinkPersistInfo info)
		{
			Insert(Count, info);
			return Count - 1;
		}

		public void AddRange(LinkPersistInfo[] infos)
		{
			foreach (LinkPersistInfo info in infos) Add(info);
		}

		public void Insert(int index, LinkPersistInfo info)
		{
			index = Math.Max(0, Math.Min(index, Count));
			int at = index < Count ? links.IndexOf(this[index].Link) : links.Count;
			List.Insert(index, info);
			info.Link = links.Insert(at < 0 ? links.Count : at, info.Item);
			info.Link.BeginGroup = info.BeginGroup;
			info.Link.Visible = info.Visible;
		}

		public void Remove(LinkPersistInfo info)
		{
			if (!List.Contains(info)) return;
			List.Remove(info);
			if (info.Link != null) links.Remove(info.Link);
			info.Link = null;
		}
	}

	public class BarItem : Component
	{
		internal readonly List<BarItemLink> links = new List<BarItemLink>();
		private BarManager manager;
		private string caption = string.Empty, hint = string.Empty;
		private bool enabled = true;
		private Image glyph;
		private int imageIndex = -1;
		private BarShortcut shortcut;
		private BarItemVisibility visibility = BarItemVisibility.Always;
		private BarItemPaintStyle paintStyle;

		public BarItem()
		{
			Name = string.Empty;
		}

		public event ItemClickEventHandler ItemClick;

		public string Name { get; set; }
		public int Id { get; set; }
		public object Tag { get; set; }
		public string Description { get; set; }

		public IList<BarItemLink> Links { get { return links.AsReadOnly(); } }

		public BarManager Manager
		{
			get { return manager; }
			set
			{
				if (manager == value) return;
				manager = value;
				if (manager != null) manager.Items.Add(this);
				UpdateLinks();
			}
		}

		public string Caption
		{
			get { return caption; }
			set { if (caption != (value ?? string.Empty)) { caption = value ?? string.Empty; Changed(false); } }
		}

		public string Hint
		{
			get { return hint; }
			set { if (hint != (value ?? string.Empty)) { hint = value ?? string.Empty; UpdateLinks(); } }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { if (enabled != value) { enabled = value; UpdateLinks(); } }
		}

		public Image Glyph
		{
			get { return glyph; }
			set { if (glyph != value) { glyph = value; Changed(false); } }
		}

		public int ImageIndex
		{
			get { return imageIndex; }
			set { if (imageIndex != value) { imageIndex = value; Changed(false); } }
		}

		public BarShortcut ItemShortcut
		{
			get { return shortcut; }
			set { shortcut = value; UpdateLinks(); }
		}

		public BarItemVisibility Visibility
		{
			get { return visibility; }
			set { if (visibility != value) { visibility = value; Changed(false); } }
		}

		public BarItemPaintStyle PaintStyle
		{
			get { return paintStyle; }
			set { if (paintStyle != value) { paintStyle = value; Changed(false); } }
		}

		public void PerformClick()
		{
			OnClick(links.Count > 0 ? links[0] : null);
		}

		internal virtual BarItemLink CreateLink(BarItemLinkCollection owner)
		{
			return new BarItemLink(this, owner);
		}

		internal virtual ToolStripItem CreateStripItem(BarItemLink link)
		{
			ToolStripItem t = link.IsMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
			t.Click += delegate { link.Click(); };
			return t;
		}

		internal virtual void UpdateStripItem(BarItemLink link, ToolStripItem t)
		{
			Image image = glyph ?? (manager != null ? manager.GetImage(imageIndex) : null);
			t.Text = caption;
			t.Image = image;
			t.ToolTipText = hint.Length > 0 ? hint : caption;
			t.Enabled = enabled;
			t.Available = link.Shown;
			BarItemPaintStyle style = link.UserPaintStyle != BarItemPaintStyle.Standard ? link.UserPaintStyle : paintStyle;
			if (link.IsMenu || t is ToolStripStatusLabel || style == BarItemPaintStyle.CaptionGlyph || (style == BarItemPaintStyle.Standard && image == null && !(t is ToolStripControlHost)))
				t.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			else
				t.DisplayStyle = style == BarItemPaintStyle.Caption ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image;
			ToolStripMenuItem mi = t as ToolStripMenuItem;
			if (mi != null)
				mi.ShortcutKeyDisplayString = shortcut != null ? shortcut.ToString() : null;
		}

		protected internal virtual void OnClick(BarItemLink link)
		{
			if (!enabled) return;
			ItemClickEventArgs e = new ItemClickEventArgs(this, link);
			if (ItemClick != null) ItemClick(this, e);
			if (manager != null) manager.RaiseItemClick(e);
		}

		public void Refresh()
		{
			UpdateLinks();
		}

		internal void UpdateLinks()
		{
			foreach (BarItemLink link in links)
				link.Update();
		}

		internal void Changed(bool structure)
		{
			List<BarItemLinkCollection> owners = new List<BarItemLinkCollection>();
			foreach (BarItemLink link in links)
				if (!owners.Contains(link.Owner)) owners.Add(link.Owner);
			foreach (BarItemLinkCollection owner in owners)
				owner.Changed(structure);
		}
	}

	public class BarBaseButtonItem : BarItem
	{
		private bool down;

		public int GroupIndex { get; set; }

		public bool Down
		{
			get { return down; }
			set
			{
				if (down == value) return;
				down = value;
				if (value && GroupIndex != 0 && Manager != null)
					foreach (BarItem other in Manager.Items)
						if (other != this && other is BarBaseButtonItem && ((BarBaseButtonItem)other).GroupIndex == GroupIndex)
							((BarBaseButtonItem)other).Down = false;
				UpdateLinks();
			}
		}

		public virtual bool CanDown
		{
			get { return false; }
		}

		internal override void UpdateStripItem(BarItemLink link, ToolStripItem t)
		{
			base.UpdateStripItem(link, t);
			if (t is ToolStripButton) ((ToolStripButton)t).Checked = down;
			else if (t is ToolStripMenuItem) ((ToolStripMenuItem)t).Checked = down;
		}

		protected internal override void OnClick(BarItemLink link)
		{
			if (!Enabled) return;
			if (CanDown)
			{
				if (GroupIndex == 0)
					Down = !Down;
				else
					Down = true;
			}
			base.OnClick(link);
		}
	}

	public class BarButtonItem : BarBaseButtonItem
	{
		private BarButtonStyle buttonStyle;
		private bool dropDownEnabled = true;

		public BarButtonItem() { }

		public BarButtonItem(BarManager manager, string caption) : this()
		{
			Manager = manager;
			Caption = caption;
		}

		public event EventHandler BeforePopup;

		public PopupControl DropDownControl { get; set; }

		public bool DropDownEnabled
		{
			get { return dropDownEnabled; }
			set { SetStyle(buttonStyle, value); }
		}

		public BarButtonStyle ButtonStyle
		{
			get { return buttonStyle; }
			set { SetStyle(value, dropDownEnabled); }
		}

		private void SetStyle(BarButtonStyle style, bool enableDropDown)
		{
			if (buttonStyle == style && dropDownEnabled == enableDropDown) return;
			bool split = IsSplit;
			buttonStyle = style;
			dropDownEnabled = enableDropDown;
			if (split != IsSplit)
				foreach (BarItemLink link in links) link.ResetStripItem();
			Changed(true);
		}

		public override bool CanDown
		{
			get { return buttonStyle == BarButtonStyle.Check || buttonStyle == BarButtonStyle.CheckDropDown; }
		}

		private bool IsSplit
		{
			get { return dropDownEnabled && (buttonStyle == BarButtonStyle.DropDown || buttonStyle == BarButtonStyle.CheckDropDown); }
		}

		internal override BarItemLink CreateLink(BarItemLinkCollection owner)
		{
			return new BarButtonItemLink(this, owner);
		}

		internal override ToolStripItem CreateStripItem(BarItemLink link)
		{
			if (link.IsMenu || !IsSplit)
				return base.CreateStripItem(link);
			ToolStripSplitButton b = new ToolStripSplitButton();
			b.ButtonClick += delegate { link.Click(); };
			// The arrow opens an empty stand-in drop-down, which instead shows the item's own popup.
			b.DropDownItems.Add(new ToolStripMenuItem());
			b.DropDown.Opening += delegate(object sender, CancelEventArgs e)
			{
				e.Cancel = true;
				if (BeforePopup != null) BeforePopup(this, EventArgs.Empty);
				if (DropDownControl != null && b.Owner != null)
					DropDownControl.ShowPopup(b.Owner.PointToScreen(new Point(b.Bounds.Left, b.Bounds.Bottom)));
			};
			return b;
		}
	}

	public class BarCheckItem : BarBaseButtonItem
	{
		public BarCheckItem() { }
		public BarCheckItem(BarManager manager) { Manager = manager; }

		public bool Checked
		{
			get { return Down; }
			set { Down = value; }
		}

		public override bool CanDown
		{
			get { return true; }
		}
	}

	public class BarStaticItem : BarItem
	{
		private BarStaticItemSize autoSize = BarStaticItemSize.Content;
		private BorderStyles border;

		public BarStaticItemSize AutoSize
		{
			get { return autoSize; }
			set { autoSize = value; Changed(false); }
		}

		public StringAlignment TextAlignment { get; set; }

		public BorderStyles Border
		{
			get { return border; }
			set { border = value; UpdateLinks(); }
		}

		internal override ToolStripItem CreateStripItem(BarItemLink link)
		{
			ToolStripItem t = link.Owner.Host is Bar && ((Bar)link.Owner.Host).IsStatusBar ? new ToolStripStatusLabel() : link.IsMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripLabel();
			t.Click += delegate { link.Click(); };
			return t;
		}

		internal override void UpdateStripItem(BarItemLink link, ToolStripItem t)
		{
			base.UpdateStripItem(link, t);
			t.TextAlign = TextAlignment == StringAlignment.Center ? ContentAlignment.MiddleCenter : TextAlignment == StringAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
			ToolStripStatusLabel label = t as ToolStripStatusLabel;
			if (label != null)
			{
				label.Spring = autoSize == BarStaticItemSize.Spring;
				label.BorderSides = border == BorderStyles.NoBorder ? ToolStripStatusLabelBorderSides.None : ToolStripStatusLabelBorderSides.All;
				label.BorderStyle = Border3DStyle.SunkenOuter;
			}
		}
	}

	public class BarEditItem : BarItem
	{
		private RepositoryItem edit;
		private object editValue;
		private int width = 100;

		public BarEditItem() { }

		public BarEditItem(BarManager manager, RepositoryItem edit)
		{
			Manager = manager;
			Edit = edit;
		}

		public event EventHandler EditValueChanged;

		public RepositoryItem Edit
		{
			get { return edit; }
			set
			{
				edit = value;
				foreach (BarItemLink link in links) link.ResetStripItem();
				Changed(true);
			}
		}

		public int Width
		{
			get { return width; }
			set { width = value; Changed(false); }
		}

		public object EditValue
		{
			get { return editValue; }
			set
			{
				if (Equals(editValue, value)) return;
				editValue = value;
				foreach (BarItemLink link in links)
				{
					ToolStripControlHost host = link.StripItem as ToolStripControlHost;
					BaseEdit editor = host != null ? host.Control as BaseEdit : null;
					if (editor != null && !Equals(editor.EditValue, value)) editor.EditValue = value;
				}
				if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
			}
		}

		internal override ToolStripItem CreateStripItem(BarItemLink link)
		{
			if (edit == null)
				return new ToolStripLabel();
			BaseEdit editor = edit.CreateSharedEditor();
			editor.EditValue = editValue;
			// The editor shares the repository item, whose events come from every editor of it.
			editor.EditValueChanged += delegate(object sender, EventArgs e) { if (sender == editor) EditValue = editor.EditValue; };
			editor.Enter += delegate { if (Manager != null) Manager.ActiveEditor = editor; };
			editor.Leave += delegate { if (Manager != null && Manager.ActiveEditor == editor) Manager.ActiveEditor = null; };
			// Enter ends the entry as leaving the editor does.
			editor.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter && !e.Handled) editor.DoValidate(); };
			ToolStripControlHost host = new ToolStripControlHost(editor);
			// Mono's host finalizer disposes the editor on the finalizer thread; after exit that
			// throws and the unhandled-exception handler then waits for the gone UI thread (~40 s).
			GC.SuppressFinalize(host);
			return host;
		}

		internal override void UpdateStripItem(BarItemLink link, ToolStripItem t)
		{
			t.ToolTipText = Hint.Length > 0 ? Hint : Caption;
			t.Enabled = Enabled;
			t.Available = link.Shown;
			t.AutoSize = false;
			t.Width = link.UserWidth > 0 ? link.UserWidth : width;
		}
	}

	public class BarCustomContainerItem : BarItem, ILinksHost
	{
		private readonly BarItemLinkCollection itemLinks;
		private readonly LinksInfo linksInfo;

		public BarCustomContainerItem()
		{
			itemLinks = new BarItemLinkCollection(this);
			linksInfo = new LinksInfo(itemLinks);
		}

		public event CanOpenMenuEventHandler CanOpenMenu;
		public event EventHandler Popup;

		public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
		public LinksInfo LinksPersistInfo { get { return linksInfo; } }

		bool ILinksHost.IsMenu { get { return true; } }

		void ILinksHost.LinksChanged(bool structure)
		{
			foreach (BarItemLink link in links)
			{
				ToolStripDropDownItem t = link.StripItem as ToolStripDropDownItem;
				if (t != null && t.DropDown.Visible) itemLinks.Fill(t.DropDown.Items);
			}
		}

		internal override ToolStripItem CreateStripItem(BarItemLink link)
		{
			ToolStripDropDownItem t = link.IsMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
			// A placeholder keeps the drop-down arrow; the real items are put in when it opens.
			t.DropDownItems.Add(new ToolStripMenuItem());
			bool canOpen = false;
			t.DropDownOpening += delegate
			{
				canOpen = Enabled;
				if (CanOpenMenu != null) CanOpenMenu(this, ref canOpen);
				if (canOpen && Popup != null) Popup(this, EventArgs.Empty);
				if (canOpen) itemLinks.Fill(t.DropDownItems);
			};
			t.DropDown.Opening += delegate(object sender, CancelEventArgs e)
			{
				bool any = false;
				foreach (BarItemLink child in itemLinks) any |= child.Shown;
				e.Cancel = !canOpen || !any;
			};
			t.Click += delegate { link.Click(); };
			return t;
		}
	}

	public class BarSubItem : BarCustomContainerItem
	{
		public BarSubItem() { }

		public BarSubItem(BarManager manager, string caption)
		{
			Manager = manager;
			Caption = caption;
		}
	}

	public interface PopupControl
	{
		void ShowPopup(Point screenPoint);
	}

	public class PopupMenu : Component, PopupControl, ILinksHost, ISupportInitialize
	{
		private readonly BarItemLinkCollection itemLinks;
		private readonly LinksInfo linksInfo;
		private ContextMenuStrip menu;

		public PopupMenu()
		{
			itemLinks = new BarItemLinkCollection(this);
			linksInfo = new LinksInfo(itemLinks);
		}

		public PopupMenu(IContainer container) : this()
		{
			if (container != null) container.Add(this);
		}

		public PopupMenu(BarManager manager) : this()
		{
			Manager = manager;
		}

		public event EventHandler BeforePopup;
		public event EventHandler Popup;
		public event EventHandler CloseUp;

		public string Name { get; set; }
		public BarManager Manager { get; set; }
		public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
		public LinksInfo LinksPersistInfo { get { return linksInfo; } }

		public bool Visible
		{
			get { return menu != null && menu.Visible; }
		}

		public BarItemLink AddItem(BarItem item)
		{
			return itemLinks.Add(item);
		}

		public void ShowPopup(Point screenPoint)
		{
			if (menu == null)
			{
				menu = new ContextMenuStrip();
				menu.Closed += delegate { if (CloseUp != null) CloseUp(this, EventArgs.Empty); };
			}
			if (BeforePopup != null) BeforePopup(this, EventArgs.Empty);
			if (Popup != null) Popup(this, EventArgs.Empty);
			itemLinks.Fill(menu.Items);
			menu.Show(screenPoint);
		}

		bool ILinksHost.IsMenu { get { return true; } }

		void ILinksHost.LinksChanged(bool structure)
		{
			if (menu != null && menu.Visible)
			{
				if (structure) itemLinks.Fill(menu.Items);
				else itemLinks.Refresh();
			}
		}

		public void BeginInit() { }
		public void EndInit() { }
	}

	public class PopupControlContainer : Control, PopupControl
	{
		private ToolStripDropDown dropDown;
		private ToolStripControlHost host;

		/// <summary>
		/// BorderStyle is only stored in this stub and never changes how the popup looks, whereas
		/// DevExpress draws the chosen border around the popup container.
		/// </summary>
		public BorderStyles BorderStyle { get; set; }

		protected override Size DefaultSize
		{
			get { return new Size(200, 150); }
		}

		public void ShowPopup(Point screenPoint)
		{
			if (dropDown == null)
			{
				host = new ToolStripControlHost(this);
				host.AutoSize = false;
				host.Margin = host.Padding = Padding.Empty;
				dropDown = new ToolStripDropDown();
				dropDown.Padding = Padding.Empty;
				dropDown.Items.Add(host);
			}
			host.Size = Size;
			dropDown.Show(screenPoint);
		}

		public void HidePopup()
		{
			if (dropDown != null) dropDown.Close();
		}
	}
}
