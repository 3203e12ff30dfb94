// Stand-in for Crownwood.DotNetMagic.Docking.DockingManager: docks contents into edge zones with splitters, tabs them, auto-hides, floats, hides and shows them, with the context menu of contents.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;

namespace Crownwood.DotNetMagic.Docking
{
	public class Factory
	{
		private const string Namespace = "Crownwood.DotNetMagic.Docking.";

		private static Type FindType(string name, Assembly first)
		{
			foreach (Assembly assembly in new Assembly[] { first, Assembly.GetEntryAssembly(), typeof(Factory).Assembly })
			{
				Type type = assembly == null ? null : assembly.GetType(Namespace + name);
				if (type != null)
					return type;
			}
			return null;
		}

		private static ButtonWithStyle CreateCaptionButton(string name, WindowDetailCaption caption)
		{
			Type type = FindType(name, caption.GetType().Assembly);
			return type == null ? new ButtonWithStyle() : (ButtonWithStyle)Activator.CreateInstance(type, caption);
		}

		public ButtonWithStyle CreateOffice2003CaptionButton(WindowDetailCaption caption)
		{
			return CreateCaptionButton("Office2003CaptionButton", caption);
		}

		public ButtonWithStyle CreateOffice2007CaptionButton(WindowDetailCaption caption)
		{
			return CreateCaptionButton("Office2007CaptionButton", caption);
		}

		internal WindowDetailCaption CreateWindowDetailCaption(DockingManager manager, WindowContent wc)
		{
			string name = manager.Style == VisualStyle.Office2003 ? "WindowDetailCaptionOffice2003" : "WindowDetailCaptionOffice2007";
			Type type = FindType(name, manager.GetType().Assembly) ?? typeof(WindowDetailCaptionIDE);
			EventHandler close = delegate { manager.HideContent(wc.SelectedContent); };
			EventHandler restore = delegate { manager.InvertFloating(wc); };
			EventHandler autoHide = delegate { manager.ToggleContentAutoHide(wc.SelectedContent); };
			ContextHandler context = delegate(Point screenPos) { manager.OnShowContextMenu(wc.Contents, screenPos); };
			return (WindowDetailCaption)Activator.CreateInstance(type, manager, wc, close, restore, autoHide, context);
		}
	}

	public class DockingManager
	{
		private readonly ContainerControl _container;
		private readonly VisualStyle _style;
		private readonly ContentCollection _contents;
		private readonly Factory _factory = new Factory();
		private readonly List<Zone> _zones = new List<Zone>();
		private readonly Dictionary<State, AutoHidePanel> _panels = new Dictionary<State, AutoHidePanel>();
		internal readonly List<WindowContent> Windows = new List<WindowContent>();
		private Control _innerControl;
		private Control _outerControl;
		private readonly Font _captionFont = SystemFonts.MenuFont;

		public DockingManager(ContainerControl container, VisualStyle style)
		{
			_container = container;
			_style = style;
			_contents = new ContentCollection(this);
			AllowFloating = true;
			TextShowAll = "Show All";
			TextHideAll = "Hide All";
			foreach (State state in new State[] { State.DockLeft, State.DockRight, State.DockTop, State.DockBottom })
			{
				AutoHidePanel panel = new AutoHidePanel(this, state);
				_panels[state] = panel;
				container.Controls.Add(panel);
			}
			Reorder();
		}

		#region Properties

		public ContainerControl Container
		{
			get { return _container; }
		}

		public VisualStyle Style
		{
			get { return _style; }
		}

		public ContentCollection Contents
		{
			get { return _contents; }
		}

		public Factory Factory
		{
			get { return _factory; }
		}

		public Control InnerControl
		{
			get { return _innerControl; }
			set { _innerControl = value; Reorder(); }
		}

		public Control OuterControl
		{
			get { return _outerControl; }
			set { _outerControl = value; Reorder(); }
		}

		public bool AllowFloating { get; set; }
		public int SurpressVisibleEvents { get; set; }
		public string TextShowAll { get; set; }
		public string TextHideAll { get; set; }

		// Colours and caption font are the system ones.
		public bool AllowSideCaptions { get { return true; } }
		public bool DefaultActiveColor { get { return true; } }
		public bool DefaultBackColor { get { return true; } }
		public bool DefaultActiveTextColor { get { return true; } }
		public bool DefaultInactiveTextColor { get { return true; } }
		public Color ActiveColor { get { return SystemColors.ActiveCaption; } }
		public Color BackColor { get { return SystemColors.Control; } }
		public Color ActiveTextColor { get { return SystemColors.ActiveCaptionText; } }
		public Color InactiveTextColor { get { return SystemColors.ControlText; } }

		public Font CaptionFont
		{
			get { return _captionFont; }
		}

		#endregion

		#region Showing and hiding

		public void ShowContent(Content c)
		{
			if (c.Visible)
			{
				c.BringToFront();
				return;
			}
			c.SetVisible(true);
			PlaceContent(c);
		}

		public void HideContent(Content c)
		{
			if (c == null || !c.Visible)
				return;
			c.RecordRestore();
			RemoveFromWindow(c);
			c.SetVisible(false);
		}

		public void HideAllContents()
		{
			foreach (Content c in _contents.Copy())
				HideContent(c);
		}

		public void ToggleContentAutoHide(Content c)
		{
			if (c == null)
				return;
			WindowContent wc = c.ParentWindowContent;
			if (!c.Visible || wc == null)
			{
				c.SetPlacement(c.Docked, !c.AutoHidden);
				return;
			}
			if (!c.Docked)
				return;
			bool toAutoHide = !c.AutoHidden;
			foreach (Content content in wc.Contents)
				content.RecordRestore();
			int index = WindowIndex(wc);
			DetachWindow(wc);
			foreach (Content content in wc.Contents)
				content.SetPlacement(true, toAutoHide);
			if (toAutoHide)
				_panels[wc.State].AddWindow(wc);
			else
			{
				RestoreContentDockingAffinity restore = c.DockingRestore as RestoreContentDockingAffinity;
				ZoneFor(wc.State, c, restore != null ? restore.Zone : int.MaxValue).AddWindow(wc, restore != null ? restore.Index : index);
			}
		}

		internal void PlaceContent(Content c)
		{
			if (!c.Docked && AllowFloating)
			{
				FloatWindow(NewWindow(c), c.DisplayLocation);
				return;
			}
			c.SetPlacement(true, c.AutoHidden);
			if (c.AutoHidden)
			{
				RestoreAutoHideAffinity restore = c.AutoHideRestore as RestoreAutoHideAffinity;
				AutoHidePanel panel = _panels[EdgeOf(c.AutoHideRestore)];
				WindowContent sibling = SiblingWindow(restore == null ? null : restore.Sibling);
				if (sibling != null && AutoHidePanelOf(sibling) == panel)
					sibling.AddContent(c, sibling.Contents.Count);
				else
				{
					WindowContent wc = NewWindow(c);
					wc.State = EdgeOf(c.AutoHideRestore);
					panel.AddWindow(wc);
				}
			}
			else
			{
				RestoreContentDockingAffinity restore = c.DockingRestore as RestoreContentDockingAffinity;
				State edge = EdgeOf(c.DockingRestore);
				WindowContent sibling = SiblingWindow(restore == null ? null : restore.Sibling);
				Zone zone = sibling == null ? null : sibling.Parent as Zone;
				if (zone != null && zone.State == edge)
					sibling.AddContent(c, sibling.Contents.Count);
				else
					ZoneFor(edge, c, restore == null ? int.MaxValue : restore.Zone).AddWindow(NewWindow(c), restore == null ? int.MaxValue : restore.Index);
			}
		}

		internal void RemoveFromWindow(Content c)
		{
			WindowContent wc = c.ParentWindowContent;
			if (wc == null)
				return;
			wc.RemoveContent(c);
			if (wc.Contents.Count == 0)
			{
				DetachWindow(wc);
				wc.Dispose();
			}
		}

		private WindowContent NewWindow(Content c)
		{
			WindowContent wc = new WindowContent(this);
			wc.AddContent(c, 0);
			return wc;
		}

		private static State EdgeOf(Restore restore)
		{
			RestoreContentState state = restore as RestoreContentState;
			return state == null || state.State == State.Floating ? State.DockLeft : state.State;
		}

		private WindowContent SiblingWindow(string key)
		{
			if (key == null)
				return null;
			foreach (Content content in _contents)
				if (content.Key == key && content.Visible && content.ParentWindowContent != null)
					return content.ParentWindowContent;
			return null;
		}

		internal string KnownKey(string key)
		{
			foreach (Content content in _contents)
				if (content.Key == key)
					return key;
			return null;
		}

		#endregion

		#region Zones, panels and floating windows

		private Zone ZoneFor(State edge, Content c, int rank)
		{
			foreach (Zone zone in _zones)
				if (zone.State == edge)
					return zone;
			bool across = edge == State.DockLeft || edge == State.DockRight;
			int limit = Math.Max(50, (across ? _container.Width : _container.Height) / 2);
			Zone created = new Zone(this, edge, Math.Min(limit, across ? c.DisplaySize.Width : c.DisplaySize.Height));
			created.Rank = rank;
			int at = 0;
			while (at < _zones.Count && (_zones[at].Rank < rank || rank == int.MaxValue))
				at++;
			_zones.Insert(at, created);
			_container.Controls.Add(created);
			Reorder();
			return created;
		}

		internal void ZoneEmptied(Zone zone)
		{
			_zones.Remove(zone);
			_container.Controls.Remove(zone);
			zone.Dispose();
		}

		internal int ZoneIndex(WindowContent wc)
		{
			Zone zone = wc.Parent as Zone;
			return zone == null ? int.MaxValue : _zones.IndexOf(zone);
		}

		internal int WindowIndex(WindowContent wc)
		{
			Zone zone = wc.Parent as Zone;
			return zone == null ? 0 : zone.Windows.IndexOf(wc);
		}

		public AutoHidePanel AutoHidePanelForState(State state)
		{
			AutoHidePanel panel;
			_panels.TryGetValue(state, out panel);
			return panel;
		}

		internal AutoHidePanel AutoHidePanelOf(WindowContent wc)
		{
			foreach (AutoHidePanel panel in _panels.Values)
				if (panel.Holds(wc))
					return panel;
			return null;
		}

		private void DetachWindow(WindowContent wc)
		{
			Zone zone = wc.Parent as Zone;
			Form floating = wc.Parent as FloatingForm;
			AutoHidePanel panel = AutoHidePanelOf(wc);
			if (zone != null)
				zone.RemoveWindow(wc);
			else if (panel != null)
				panel.RemoveWindow(wc);
			else if (floating != null)
			{
				floating.Controls.Remove(wc);
				floating.Dispose();
			}
		}

		private void FloatWindow(WindowContent wc, Point location)
		{
			foreach (Content content in wc.Contents)
				content.SetPlacement(false, false);
			wc.State = State.Floating;
			Content first = wc.Contents[0];
			new FloatingForm(this, wc, location, first.FloatingSize).Show(_container.FindForm());
		}

		private void DockWindow(WindowContent wc, State edge)
		{
			foreach (Content content in wc.Contents)
				content.SetPlacement(true, false);
			ZoneFor(edge, wc.Contents[0], int.MaxValue).AddWindow(wc, int.MaxValue);
		}

		internal void InvertFloating(WindowContent wc)
		{
			if (wc.State == State.Floating)
			{
				foreach (Content content in wc.Contents)
					content.RecordRestore();
				DetachWindow(wc);
				DockWindow(wc, EdgeOf(wc.Contents[0].DockingRestore));
			}
			else if (AllowFloating && AutoHidePanelOf(wc) == null)
			{
				foreach (Content content in wc.Contents)
					content.RecordRestore();
				Point location = wc.PointToScreen(Point.Empty);
				DetachWindow(wc);
				FloatWindow(wc, location);
			}
		}

		internal void DropWindow(WindowContent wc, Point screenPos)
		{
			if (wc == null || AutoHidePanelOf(wc) != null)
				return;
			Point p = _container.PointToClient(screenPos);
			Size size = _container.ClientSize;
			int[] distances = { p.X, size.Width - p.X, p.Y, size.Height - p.Y };
			State[] edges = { State.DockLeft, State.DockRight, State.DockTop, State.DockBottom };
			int nearest = 0;
			for (int i = 1; i < distances.Length; i++)
				if (distances[i] < distances[nearest])
					nearest = i;
			bool inside = new Rectangle(Point.Empty, size).Contains(p);
			bool nearEdge = inside && distances[nearest] < Math.Max(size.Width, size.Height) / 4;
			Zone zone = wc.Parent as Zone;
			if (nearEdge && zone != null && zone.State == edges[nearest])
				return;
			foreach (Content content in wc.Contents)
				content.RecordRestore();
			if (nearEdge || !AllowFloating)
			{
				DetachWindow(wc);
				DockWindow(wc, edges[nearest]);
			}
			else if (wc.State != State.Floating)
			{
				DetachWindow(wc);
				FloatWindow(wc, screenPos);
			}
			else
				wc.FindForm().Location = screenPos;
		}

		public bool IsMaximizeAvailable()
		{
			foreach (Zone zone in _zones)
				if (zone.Windows.Count > 1)
					return true;
			return false;
		}

		public bool IsWindowMaximized(Window w)
		{
			Zone zone = w == null ? null : w.Parent as Zone;
			return zone != null && zone.Maximized == w;
		}

		internal void ToggleWindowMaximize(Window w)
		{
			Zone zone = w == null ? null : w.Parent as Zone;
			if (zone != null && zone.Windows.Count > 1)
				zone.Maximize(zone.Maximized == w ? null : w as WindowContent);
		}

		private void Reorder()
		{
			List<Control> ours = new List<Control>();
			for (int i = _zones.Count - 1; i >= 0; i--)
				ours.Add(_zones[i]);
			ours.AddRange(_panels.Values);
			List<Control> order = new List<Control>();
			foreach (Control control in _container.Controls)
				if (!ours.Contains(control))
					order.Add(control);
			int at = _innerControl != null && order.Contains(_innerControl) ? order.IndexOf(_innerControl) + 1
				: _outerControl != null && order.Contains(_outerControl) ? order.IndexOf(_outerControl) : order.Count;
			order.InsertRange(at, ours);
			for (int i = 0; i < order.Count; i++)
				_container.Controls.SetChildIndex(order[i], i);
		}

		#endregion

		#region Context menu

		public virtual void OnShowContextMenu(ContentCollection cc, Point screenPos)
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			if (OnContextMenu(cc, menu))
				menu.Show(screenPos);
		}

		public bool OnContextMenu(ContentCollection cc, ContextMenuStrip menu)
		{
			if (menu.Items.Count > 0)
				menu.Items.Add(new ToolStripSeparator());
			foreach (Content content in _contents)
			{
				Content target = content;
				ToolStripMenuItem item = new ToolStripMenuItem(content.Title, null, delegate
				{
					if (target.Visible)
						HideContent(target);
					else
						ShowContent(target);
				});
				item.Checked = content.Visible;
				menu.Items.Add(item);
			}
			menu.Items.Add(new ToolStripSeparator());
			menu.Items.Add(new ToolStripMenuItem(TextShowAll, null, delegate
			{
				foreach (Content content in _contents.Copy())
					ShowContent(content);
			}));
			menu.Items.Add(new ToolStripMenuItem(TextHideAll, null, delegate { HideAllContents(); }));
			return true;
		}

		#endregion
	}

	internal class Zone : Panel
	{
		private const int Bar = 4;
		private const int MinLength = 24;
		private readonly DockingManager _manager;
		private readonly State _state;
		internal readonly List<WindowContent> Windows = new List<WindowContent>();
		private readonly List<float> _weights = new List<float>();
		private WindowContent _maximized;
		internal int Rank;
		private int _dragGap = -1;
		private bool _dragEdge;
		private Point _dragStart;
		private int _startThickness;
		private float _startFirst, _startSecond;

		public Zone(DockingManager manager, State state, int thickness)
		{
			_manager = manager;
			_state = state;
			switch (state)
			{
				case State.DockLeft: Dock = DockStyle.Left; Padding = new Padding(0, 0, Bar, 0); Width = thickness; break;
				case State.DockRight: Dock = DockStyle.Right; Padding = new Padding(Bar, 0, 0, 0); Width = thickness; break;
				case State.DockTop: Dock = DockStyle.Top; Padding = new Padding(0, 0, 0, Bar); Height = thickness; break;
				default: Dock = DockStyle.Bottom; Padding = new Padding(0, Bar, 0, 0); Height = thickness; break;
			}
		}

		public State State
		{
			get { return _state; }
		}

		private bool Stacked
		{
			get { return _state == State.DockLeft || _state == State.DockRight; }
		}

		private int Thickness
		{
			get { return Stacked ? Width : Height; }
			set
			{
				if (Stacked)
					Width = value;
				else
					Height = value;
			}
		}

		public WindowContent Maximized
		{
			get { return _maximized; }
		}

		public void Maximize(WindowContent wc)
		{
			_maximized = wc;
			PerformLayout();
			foreach (WindowContent window in Windows)
				window.Caption.Invalidate(true);
		}

		public void AddWindow(WindowContent wc, int index)
		{
			// Windows keep the order of their recorded places, whichever is shown first.
			wc.Rank = index;
			index = 0;
			while (index < Windows.Count && (Windows[index].Rank < wc.Rank || wc.Rank == int.MaxValue))
				index++;
			// A window's length along the zone is the one it last had.
			Size size = wc.Contents[0].DisplaySize;
			float weight = Stacked ? size.Height : size.Width;
			Windows.Insert(index, wc);
			_weights.Insert(index, weight > 0 ? weight : 1);
			_maximized = null;
			wc.Dock = DockStyle.None;
			Controls.Add(wc);
			wc.State = _state;
			PerformLayout();
		}

		public void RemoveWindow(WindowContent wc)
		{
			int index = Windows.IndexOf(wc);
			if (index < 0)
				return;
			Windows.RemoveAt(index);
			_weights.RemoveAt(index);
			_maximized = null;
			Controls.Remove(wc);
			wc.Visible = true;
			if (Windows.Count == 0)
				_manager.ZoneEmptied(this);
			else
				PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			Rectangle area = DisplayRectangle;
			int count = _maximized != null ? 1 : Windows.Count;
			if (count == 0)
				return;
			int length = (Stacked ? area.Height : area.Width) - Bar * (count - 1);
			float total = 0;
			for (int i = 0; i < Windows.Count; i++)
				if (_maximized == null || Windows[i] == _maximized)
					total += _weights[i];
			int pos = Stacked ? area.Top : area.Left;
			int placed = 0;
			for (int i = 0; i < Windows.Count; i++)
			{
				WindowContent wc = Windows[i];
				bool shown = _maximized == null || wc == _maximized;
				wc.Visible = shown;
				if (!shown)
					continue;
				placed++;
				int size = placed == count ? (Stacked ? area.Bottom : area.Right) - pos : (int)(length * _weights[i] / total);
				wc.Bounds = Stacked ? new Rectangle(area.Left, pos, area.Width, size) : new Rectangle(pos, area.Top, size, area.Height);
				pos += size + Bar;
			}
		}

		private int GapAt(Point p)
		{
			if (_maximized != null)
				return -1;
			for (int i = 0; i + 1 < Windows.Count; i++)
			{
				Rectangle b = Windows[i].Bounds;
				int edge = Stacked ? b.Bottom : b.Right;
				int at = Stacked ? p.Y : p.X;
				if (at >= edge && at < edge + Bar)
					return i;
			}
			return -1;
		}

		private bool OnEdge(Point p)
		{
			return !DisplayRectangle.Contains(p) && ClientRectangle.Contains(p) &&
				(Stacked ? (p.X < Padding.Left || p.X >= Width - Padding.Right) : (p.Y < Padding.Top || p.Y >= Height - Padding.Bottom));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			_dragStart = Control.MousePosition;
			_dragEdge = OnEdge(e.Location);
			_dragGap = _dragEdge ? -1 : GapAt(e.Location);
			_startThickness = Thickness;
			if (_dragGap >= 0)
			{
				// Weights become pixel lengths, so the two windows at the gap can trade pixels.
				for (int i = 0; i < Windows.Count; i++)
					_weights[i] = Stacked ? Windows[i].Height : Windows[i].Width;
				_startFirst = _weights[_dragGap];
				_startSecond = _weights[_dragGap + 1];
			}
			Capture = _dragEdge || _dragGap >= 0;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!Capture)
			{
				bool onBar = OnEdge(e.Location) || GapAt(e.Location) >= 0;
				bool across = OnEdge(e.Location) ? Stacked : !Stacked;
				Cursor = !onBar ? Cursors.Default : across ? Cursors.VSplit : Cursors.HSplit;
				return;
			}
			Point now = Control.MousePosition;
			int delta = Stacked ? now.X - _dragStart.X : now.Y - _dragStart.Y;
			int along = Stacked ? now.Y - _dragStart.Y : now.X - _dragStart.X;
			if (_dragEdge)
			{
				if (_state == State.DockRight || _state == State.DockBottom)
					delta = -delta;
				Control parent = Parent;
				int limit = parent == null ? int.MaxValue : (Stacked ? parent.ClientSize.Width : parent.ClientSize.Height) - MinLength;
				Thickness = Math.Max(MinLength, Math.Min(limit, _startThickness + delta));
			}
			else if (_dragGap >= 0)
			{
				float shift = Math.Max(MinLength - _startFirst, Math.Min(_startSecond - MinLength, along));
				_weights[_dragGap] = _startFirst + shift;
				_weights[_dragGap + 1] = _startSecond - shift;
				PerformLayout();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (_dragEdge)
				foreach (WindowContent wc in Windows)
					foreach (Content content in wc.Contents)
						content.DisplaySize = Stacked ? new Size(Width, content.DisplaySize.Height) : new Size(content.DisplaySize.Width, Height);
			_dragEdge = false;
			_dragGap = -1;
			Capture = false;
		}
	}

	internal class FloatingForm : Form
	{
		private readonly DockingManager _manager;
		private readonly WindowContent _wc;

		public FloatingForm(DockingManager manager, WindowContent wc, Point location, Size size)
		{
			_manager = manager;
			_wc = wc;
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Location = location;
			Size = size;
			Text = wc.Contents[0].FullTitle;
			wc.Dock = DockStyle.Fill;
			Controls.Add(wc);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.CloseReason != CloseReason.UserClosing)
				return;
			e.Cancel = true;
			foreach (Content content in _wc.Contents.Copy())
				_manager.HideContent(content);
		}
	}
}
