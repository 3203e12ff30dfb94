// Stand-in for DevExpress.Utils.Menu: menu item objects that a popup menu (e.g. the grid's) is built from.
using System;
using System.Collections;
using System.Drawing;

namespace DevExpress.Utils.Menu
{
	public class DXMenuItem
	{
		public DXMenuItem()
		{
			Enabled = true;
		}

		public DXMenuItem(string caption, EventHandler click) : this()
		{
			Caption = caption;
			if (click != null)
				Click += click;
		}

		public event EventHandler Click;

		public string Caption { get; set; }
		public Image Image { get; set; }
		public bool Enabled { get; set; }
		public bool BeginGroup { get; set; }
		public object Tag { get; set; }

		public void GenerateClickEvent()
		{
			if (Click != null)
				Click(this, EventArgs.Empty);
		}
	}

	public class DXMenuCheckItem : DXMenuItem
	{
		public bool Checked { get; set; }
	}

	public class DXMenuItemCollection : CollectionBase
	{
		public DXMenuItem this[int index] { get { return (DXMenuItem)List[index]; } }

		public int Add(DXMenuItem item)
		{
			return List.Add(item);
		}
	}

	public class DXPopupMenu : DXMenuItem
	{
		private readonly DXMenuItemCollection items = new DXMenuItemCollection();

		public DXMenuItemCollection Items { get { return items; } }
	}
}
