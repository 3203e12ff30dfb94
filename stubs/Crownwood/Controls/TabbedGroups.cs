// Stand-in for Crownwood.DotNetMagic.Controls.TabbedGroups: the document area, one group (leaf) of closable, top-positioned tabs.
using System;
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
		private readonly TabGroupLeaf _leaf;

		public TabbedGroups()
		{
			TabControl tabs = new TabControl();
			tabs.Dock = DockStyle.Fill;
			tabs.ShowClose = true;
			tabs.TextTips = true;
			tabs.BoldSelectedPage = true;
			_leaf = new TabGroupLeaf(tabs);
			Controls.Add(tabs);
		}

		public TabGroupLeaf ActiveLeaf
		{
			get { return _leaf; }
			set { }
		}

		public TabPage ActiveTabPage
		{
			get { return _leaf.TabControl.SelectedTab; }
		}

		public TabGroupLeaf FirstLeaf()
		{
			return _leaf;
		}

		public TabGroupLeaf NextLeaf(TabGroupLeaf leaf)
		{
			return null;
		}
	}
}
