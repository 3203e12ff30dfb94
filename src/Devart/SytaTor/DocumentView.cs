/*
 * Holds the fixed description of one view of a document (name, caption, command bar and shortcut
 * contexts, two image ids) together with the Control that renders it and a visibility flag. The
 * control starts out null and is attached later by its owner through the setter.
 */
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public class DocumentView : IDocumentView
	{
		private string myCommandBarContext = null;
		private string myShortcutContext = null;
		private string name = null;
		private string caption = null;
		/// <summary>
		/// Both image ids default to -1, but the constructor always overwrites them.
		/// </summary>
		private int imageId = -1;
		private int smallIconId = -1;
		private Control control = null;
		private bool visible = false;
	
		public DocumentView(string name, string caption,
			string commandBarContext, string shortcutContext,
			int imageId, int smallIconId)
		{
			this.name = name;
			this.caption = caption;
			this.myCommandBarContext = commandBarContext;
			this.myShortcutContext = shortcutContext;
			this.imageId = imageId;
			this.smallIconId = smallIconId;
		}
	
		public string Caption
		{
			get { return caption; }
		}

		public string CommandBarContext
		{
			get { return myCommandBarContext; }
			set { myCommandBarContext = value; }
		}

		public string ShortcutContext
		{
			get 
			{
				// A control that implements IToolWindowControl supplies its own shortcut context,
				// replacing the one passed to the constructor; any other control, or none, falls
				// back to the stored value.
				if (control is IToolWindowControl)
					return ((IToolWindowControl)control).ShortcutContext;
				return myShortcutContext; 
			}
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public int ImageId
		{
			get { return imageId; }
		}

		public int SmallIconId
		{
			get { return smallIconId; }
		}

		public virtual Control Control
		{
			get { return control; }
			set { control = value; }
		}
	
		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}
	}
}
