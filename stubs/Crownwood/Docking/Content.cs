// Stand-in for Crownwood.DotNetMagic.Docking contents: a dockable control with its title, sizes, state flags and the restore records of where it was shown.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Docking
{
	public class Content
	{
		public enum Property
		{
			Title,
			FullTitle
		}

		public delegate void PropChangeHandler(Content obj, Property prop);

		public event PropChangeHandler PropertyChanged;

		private readonly DockingManager _manager;
		private Control _control;
		private string _title;
		private string _fullTitle;
		private bool _visible;
		private bool _docked = true;
		private bool _autoHidden;
		private static int s_order;

		public Content(DockingManager manager)
			: this(manager, null, string.Empty)
		{
		}

		public Content(DockingManager manager, Control control, string title)
		{
			_manager = manager;
			_control = control;
			_title = title;
			Order = ++s_order;
			ImageIndex = -1;
			CaptionBar = true;
			CloseButton = true;
			DisplaySize = new Size(200, 200);
			AutoHideSize = new Size(200, 200);
			FloatingSize = new Size(250, 300);
			DisplayLocation = new Point(100, 100);
			DockingRestore = DefaultRestore = new RestoreContentDockingAffinity(State.DockLeft, 0, null, int.MaxValue);
			AutoHideRestore = new RestoreAutoHideAffinity(State.DockLeft, null);
			FloatingRestore = new RestoreContentFloatingAffinity(State.Floating);
		}

		#region Properties

		public Control Control
		{
			get { return _control; }
		}

		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				OnPropertyChanged(Property.Title);
			}
		}

		public string FullTitle
		{
			get { return _fullTitle ?? _title; }
			set
			{
				_fullTitle = value;
				OnPropertyChanged(Property.FullTitle);
			}
		}

		public string UniqueName { get; set; }
		public object Tag { get; set; }
		public int Order { get; set; }
		public bool CaptionBar { get; set; }
		public bool CloseButton { get; set; }
		public Size DisplaySize { get; set; }
		public Point DisplayLocation { get; set; }
		public Size AutoHideSize { get; set; }
		public Size FloatingSize { get; set; }
		public OfficeColor Office2003BackColor { get; set; }
		public bool Tabbed { get; set; }
		public bool TabbedVisible { get; set; }

		public Restore DefaultRestore { get; set; }
		public Restore AutoHideRestore { get; set; }
		public Restore DockingRestore { get; set; }
		public Restore FloatingRestore { get; set; }

		public ImageList ImageList { get; set; }
		public int ImageIndex { get; set; }

		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_manager != null && _manager.Contents.Contains(this))
				{
					if (value)
						_manager.ShowContent(this);
					else
						_manager.HideContent(this);
				}
				else
					_visible = value;
			}
		}

		public bool Docked
		{
			get { return _docked; }
			set
			{
				if (_docked == value)
					return;
				_docked = value;
				Replace();
			}
		}

		public bool AutoHidden
		{
			get { return _autoHidden; }
			set
			{
				if (_autoHidden == value)
					return;
				_autoHidden = value;
				Replace();
			}
		}

		public bool IsDocked
		{
			get { return _docked; }
		}

		public bool IsAutoHidden
		{
			get { return _autoHidden; }
		}

		public WindowContent ParentWindowContent { get; internal set; }

		public AutoHidePanel AutoHidePanel
		{
			get { return _manager == null || ParentWindowContent == null ? null : _manager.AutoHidePanelOf(ParentWindowContent); }
		}

		#endregion

		internal void SetVisible(bool visible)
		{
			_visible = visible;
		}

		internal void SetPlacement(bool docked, bool autoHidden)
		{
			_docked = docked;
			_autoHidden = autoHidden;
		}

		private void Replace()
		{
			if (_visible && _manager != null && ParentWindowContent != null)
			{
				_manager.RemoveFromWindow(this);
				_manager.PlaceContent(this);
			}
		}

		private void OnPropertyChanged(Property prop)
		{
			if (ParentWindowContent != null)
				ParentWindowContent.ContentChanged(this);
			if (PropertyChanged != null)
				PropertyChanged(this, prop);
		}

		internal string Key
		{
			get { return string.IsNullOrEmpty(UniqueName) ? _title : UniqueName; }
		}

		public void BringToFront()
		{
			if (ParentWindowContent == null)
				return;
			ParentWindowContent.SelectContent(this);
			Form floating = ParentWindowContent.Parent as Form;
			if (floating != null)
				floating.Activate();
		}

		public void RecordRestore()
		{
			WindowContent wc = ParentWindowContent;
			if (!_visible || wc == null || _manager == null)
				return;
			string sibling = null;
			foreach (Content other in wc.Contents)
				if (other != this)
				{
					sibling = other.Key;
					break;
				}
			if (!_docked)
			{
				Form floating = wc.FindForm();
				if (floating != null)
				{
					DisplayLocation = floating.Location;
					FloatingSize = floating.Size;
				}
				DefaultRestore = FloatingRestore = new RestoreContentFloatingAffinity(State.Floating);
			}
			else if (_autoHidden)
				DefaultRestore = AutoHideRestore = new RestoreAutoHideAffinity(wc.State, sibling);
			else
			{
				// The zone's thickness and the window's length along it, as they are now.
				Control zone = wc.Parent;
				if (zone != null)
					DisplaySize = wc.State == State.DockLeft || wc.State == State.DockRight ? new Size(zone.Width, wc.Height) : new Size(wc.Width, zone.Height);
				DefaultRestore = DockingRestore = new RestoreContentDockingAffinity(wc.State, _manager.WindowIndex(wc), sibling, _manager.ZoneIndex(wc));
			}
		}

		public void ReconnectRestore()
		{
			foreach (Restore restore in new Restore[] { DefaultRestore, AutoHideRestore, DockingRestore, FloatingRestore })
				for (Restore r = restore; r != null; r = r.Child)
					r.Reconnect(_manager);
		}
	}

	public class ContentCollection : Collection<Content>
	{
		private readonly DockingManager _manager;

		public ContentCollection()
			: this(null)
		{
		}

		internal ContentCollection(DockingManager manager)
		{
			_manager = manager;
		}

		public Content this[string title]
		{
			get
			{
				foreach (Content content in this)
					if (content.Title == title)
						return content;
				return null;
			}
		}

		public Content FindUniqueName(string uniqueName)
		{
			foreach (Content content in this)
				if (content.UniqueName == uniqueName)
					return content;
			return null;
		}

		public ContentCollection Copy()
		{
			ContentCollection copy = new ContentCollection();
			foreach (Content content in this)
				copy.Add(content);
			return copy;
		}

		protected override void RemoveItem(int index)
		{
			Content content = this[index];
			if (_manager != null)
				_manager.HideContent(content);
			base.RemoveItem(index);
		}
	}

	#region Restore records

	public class Restore
	{
		private Restore _child;

		public Restore Child
		{
			get { return _child; }
			set { _child = value; }
		}

		public virtual void SaveInternalToXml(XmlTextWriter xmlOut)
		{
		}

		public virtual void LoadInternalFromXml(XmlTextReader xmlIn, int formatVersion)
		{
		}

		internal virtual void Reconnect(DockingManager manager)
		{
		}
	}

	public class RestoreContent : Restore
	{
	}

	public class RestoreWindowContent : RestoreContent
	{
	}

	public class RestoreZoneAffinity : RestoreContent
	{
	}

	public class RestoreContentState : RestoreContent
	{
		private State _state;

		public RestoreContentState()
		{
		}

		public RestoreContentState(State state)
		{
			_state = state;
		}

		internal State State
		{
			get { return _state; }
		}

		public override void SaveInternalToXml(XmlTextWriter xmlOut)
		{
			xmlOut.WriteAttributeString("State", _state.ToString());
		}

		public override void LoadInternalFromXml(XmlTextReader xmlIn, int formatVersion)
		{
			string state = xmlIn.GetAttribute("State");
			if (!string.IsNullOrEmpty(state))
				_state = (State)Enum.Parse(typeof(State), state);
		}
	}

	public class RestoreContentDockingAffinity : RestoreContentState
	{
		private int _index;
		private string _sibling;
		private int _zone = int.MaxValue;

		public RestoreContentDockingAffinity()
		{
		}

		internal RestoreContentDockingAffinity(State state, int index, string sibling, int zone)
			: base(state)
		{
			_index = index;
			_sibling = sibling;
			_zone = zone;
		}

		// Place of the zone from the outer edge inwards, so zones come back in their nesting order.
		internal int Zone
		{
			get { return _zone; }
		}

		internal int Index
		{
			get { return _index; }
		}

		internal string Sibling
		{
			get { return _sibling; }
		}

		public override void SaveInternalToXml(XmlTextWriter xmlOut)
		{
			base.SaveInternalToXml(xmlOut);
			xmlOut.WriteAttributeString("Index", _index.ToString(CultureInfo.InvariantCulture));
			if (_sibling != null)
				xmlOut.WriteAttributeString("Sibling", _sibling);
			if (_zone != int.MaxValue)
				xmlOut.WriteAttributeString("Zone", _zone.ToString(CultureInfo.InvariantCulture));
		}

		public override void LoadInternalFromXml(XmlTextReader xmlIn, int formatVersion)
		{
			base.LoadInternalFromXml(xmlIn, formatVersion);
			int.TryParse(xmlIn.GetAttribute("Index"), NumberStyles.Integer, CultureInfo.InvariantCulture, out _index);
			_sibling = xmlIn.GetAttribute("Sibling");
			if (!int.TryParse(xmlIn.GetAttribute("Zone"), NumberStyles.Integer, CultureInfo.InvariantCulture, out _zone))
				_zone = int.MaxValue;
		}

		internal override void Reconnect(DockingManager manager)
		{
			_sibling = manager.KnownKey(_sibling);
		}
	}

	public class RestoreContentFloatingAffinity : RestoreContentState
	{
		public RestoreContentFloatingAffinity()
		{
		}

		internal RestoreContentFloatingAffinity(State state)
			: base(state)
		{
		}
	}

	public class RestoreAutoHideState : RestoreContentState
	{
		public RestoreAutoHideState()
		{
		}

		internal RestoreAutoHideState(State state)
			: base(state)
		{
		}
	}

	public class RestoreAutoHideAffinity : RestoreAutoHideState
	{
		private string _sibling;

		public RestoreAutoHideAffinity()
		{
		}

		internal RestoreAutoHideAffinity(State state, string sibling)
			: base(state)
		{
			_sibling = sibling;
		}

		internal string Sibling
		{
			get { return _sibling; }
		}

		public override void SaveInternalToXml(XmlTextWriter xmlOut)
		{
			base.SaveInternalToXml(xmlOut);
			if (_sibling != null)
				xmlOut.WriteAttributeString("Sibling", _sibling);
		}

		public override void LoadInternalFromXml(XmlTextReader xmlIn, int formatVersion)
		{
			base.LoadInternalFromXml(xmlIn, formatVersion);
			_sibling = xmlIn.GetAttribute("Sibling");
		}

		internal override void Reconnect(DockingManager manager)
		{
			_sibling = manager.KnownKey(_sibling);
		}
	}

	#endregion
}
