// Stand-in for Crownwood.DotNetMagic.Controls.TabbedGroups: the document area, groups (leaves) of closable tabs side by side or stacked, with splitter bars.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
	public class TabGroupLeaf
	{
		private readonly TabControl _tabControl;

		internal TabGroupLeaf(TabControl tabControl)
		{
			_tabControl = tabControl;
		}

		public TabControl TabControl
		{
			get { return _tabControl; }
		}

		public TabPageCollection TabPages
		{
			get { return _tabControl.TabPages; }
		}
	}

	public class TabbedGroups : Control
	{
		private const int Bar = 4;
		private readonly List<TabGroupLeaf> _leaves = new List<TabGroupLeaf>();
		private readonly List<float> _weights = new List<float>();
		private TabGroupLeaf _active;
		private Orientation _orientation = Orientation.Vertical;
		private int _dragBar = -1;
		private int _dragStart;

		// Raised for the tab controls of all groups.
		public event SelectTabHandler SelectionChanged;
		public event EventHandler ClosePressed;

		public TabbedGroups()
		{
			_active = AddLeaf(0, 1f);
		}

		// Horizontal: groups stacked one under another; vertical: side by side.
		public Orientation Orientation
		{
			get { return _orientation; }
		}

		public TabGroupLeaf ActiveLeaf
		{
			get { return _active; }
			set
			{
				if (_leaves.Contains(value))
					_active = value;
			}
		}

		public TabPage ActiveTabPage
		{
			get { return _active.TabControl.SelectedTab; }
		}

		public TabGroupLeaf FirstLeaf()
		{
			return _leaves[0];
		}

		public TabGroupLeaf NextLeaf(TabGroupLeaf leaf)
		{
			int index = _leaves.IndexOf(leaf);
			return index >= 0 && index + 1 < _leaves.Count ? _leaves[index + 1] : null;
		}

		public TabGroupLeaf PreviousLeaf(TabGroupLeaf leaf)
		{
			int index = _leaves.IndexOf(leaf);
			return index > 0 ? _leaves[index - 1] : null;
		}

		// A new empty group after the active one, taking half its room; all groups share one orientation.
		public TabGroupLeaf NewLeaf(Orientation orientation)
		{
			if (_leaves.Count == 1)
				_orientation = orientation;
			int index = _leaves.IndexOf(_active);
			_weights[index] /= 2;
			TabGroupLeaf leaf = AddLeaf(index + 1, _weights[index]);
			PerformLayout();
			return leaf;
		}

		private TabGroupLeaf AddLeaf(int index, float weight)
		{
			TabControl tabs = new TabControl();
			tabs.ShowClose = true;
			tabs.TextTips = true;
			tabs.BoldSelectedPage = true;
			TabGroupLeaf leaf = new TabGroupLeaf(tabs);
			tabs.MouseDown += delegate { _active = leaf; };
			tabs.Enter += delegate { _active = leaf; };
			tabs.SelectionChanged += delegate(TabControl sender, TabPage oldPage, TabPage newPage)
			{
				if (SelectionChanged != null)
					SelectionChanged(sender, oldPage, newPage);
			};
			tabs.ClosePressed += delegate(object sender, EventArgs e)
			{
				if (ClosePressed != null)
					ClosePressed(sender, e);
			};
			tabs.ControlRemoved += delegate
			{
				if (tabs.TabPages.Count == 0 && _leaves.Count > 1)
					RemoveLeaf(leaf);
			};
			_leaves.Insert(index, leaf);
			_weights.Insert(index, weight);
			Controls.Add(tabs);
			return leaf;
		}

		// An emptied group goes; its room goes to its neighbour.
		private void RemoveLeaf(TabGroupLeaf leaf)
		{
			int index = _leaves.IndexOf(leaf);
			float weight = _weights[index];
			_leaves.RemoveAt(index);
			_weights.RemoveAt(index);
			_weights[Math.Min(index, _weights.Count - 1)] += weight;
			Controls.Remove(leaf.TabControl);
			if (_active == leaf)
				_active = _leaves[Math.Min(index, _leaves.Count - 1)];
			PerformLayout();
		}

		private bool Stacked
		{
			get { return _orientation == Orientation.Horizontal; }
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			int total = Stacked ? Height : Width;
			int length = total - Bar * (_leaves.Count - 1);
			int pos = 0;
			for (int i = 0; i < _leaves.Count; i++)
			{
				int size = i == _leaves.Count - 1 ? total - pos : (int)(length * _weights[i]);
				_leaves[i].TabControl.Bounds = Stacked ? new System.Drawing.Rectangle(0, pos, Width, size) : new System.Drawing.Rectangle(pos, 0, size, Height);
				pos += size + Bar;
			}
		}

		private int BarAt(int at)
		{
			for (int i = 0; i + 1 < _leaves.Count; i++)
			{
				System.Drawing.Rectangle b = _leaves[i].TabControl.Bounds;
				int edge = Stacked ? b.Bottom : b.Right;
				if (at >= edge && at < edge + Bar)
					return i;
			}
			return -1;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			_dragBar = BarAt(Stacked ? e.Y : e.X);
			_dragStart = Stacked ? e.Y : e.X;
			Capture = _dragBar >= 0;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int at = Stacked ? e.Y : e.X;
			if (!Capture)
			{
				Cursor = BarAt(at) < 0 ? Cursors.Default : Stacked ? Cursors.HSplit : Cursors.VSplit;
				return;
			}
			float shift = (float)(at - _dragStart) / Math.Max(1, (Stacked ? Height : Width) - Bar * (_leaves.Count - 1));
			shift = Math.Max(0.05f - _weights[_dragBar], Math.Min(_weights[_dragBar + 1] - 0.05f, shift));
			_weights[_dragBar] += shift;
			_weights[_dragBar + 1] -= shift;
			_dragStart = at;
			PerformLayout();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			_dragBar = -1;
			Capture = false;
		}
	}
}
