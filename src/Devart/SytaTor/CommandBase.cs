using System;
using System.Collections;
using System.Drawing;

namespace Devart.SytaTor
{
	/// <summary>
	/// A command registered in the command service. It keeps its state and the bar controls
	/// that show it.
	/// </summary>
	internal class CommandBase : ICommand, IDisposable
	{
		#region Fields
		private string name;
		private string group;
		private string category;
		private string text;
		private string toolTip;
		private string defaultText;
		private string defaultToolTip;
		private int imageId;
		private CommandFlags flags;
		private Image icon;
		private bool enabled = true;
		private bool visible = true;
		private bool isChecked;
		private ArrayList controls = new ArrayList();
		#endregion

		public CommandBase(string name, string group, string category, string text, string toolTip, int imageId, CommandFlags flags)
		{
			this.name = name;
			this.group = group;
			this.category = category;
			this.text = defaultText = text;
			this.toolTip = defaultToolTip = toolTip;
			this.imageId = imageId;
			this.flags = flags;
			isChecked = (flags & CommandFlags.Checked) != 0;
		}

		#region Properties
		public string Name { get { return name; } }
		public string Group { get { return group; } }
		public string Category { get { return category; } }
		public int ImageId { get { return imageId; } }
		public CommandFlags Flags { get { return flags; } }

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public string ToolTip
		{
			get { return toolTip; }
			set { toolTip = value; }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		public bool Checked
		{
			get { return isChecked; }
			set { isChecked = value; }
		}

		/// <summary>
		/// The bar controls that show the command.
		/// </summary>
		public ICollection Controls
		{
			get { return controls; }
		}

		/// <summary>
		/// Taken from the image repository on first use when no image was set.
		/// </summary>
		public Image Icon
		{
			get
			{
				if (icon == null && imageId >= 0 && ServiceManager.Images != null)
					icon = ServiceManager.Images.GetImage(imageId);
				return icon;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Category and name, as the Keyboard options list the command.
		/// </summary>
		public override string ToString()
		{
			return category + "." + name;
		}

		public string GetDefaultText()
		{
			return defaultText;
		}

		public string GetDefaultToolTip()
		{
			return defaultToolTip;
		}

		public void SetImage(Image image)
		{
			icon = image;
		}

		/// <summary>
		/// Registers a bar control that shows this command.
		/// </summary>
		public void AddControl(ICommandBarControl control)
		{
			if (!controls.Contains(control))
				controls.Add(control);
		}

		public void RemoveControl(ICommandBarControl control)
		{
			controls.Remove(control);
		}

		public void Dispose()
		{
			controls.Clear();
		}
		#endregion
	}
}
