using System;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor.Utils;

namespace Devart.SytaTor.Controls
{
	/// <summary>
	/// The base of the controls hosted in tool windows: a command target with a help keyword
	/// that tells its window when it is activated.
	/// </summary>
	public class ToolWindowControl : UserControl, IToolWindowControl, ICommandTarget
	{
		private IToolWindow window;
		private string helpKeyword = string.Empty;
		protected CommandTargetHelper commandHelper = new CommandTargetHelper();

		public event EventHandler Activated;
		public event EventHandler FloatingSizeChanged;

		public virtual IToolWindow Window
		{
			get { return window; }
			set { window = value; }
		}

		public virtual string ShortcutContext
		{
			get { return null; }
		}

		/// <summary>
		/// The size of the window when it floats; empty for the default.
		/// </summary>
		public virtual Size FloatingSize
		{
			get { return Size.Empty; }
		}

		public CommandTargetHelper CommandHelper
		{
			get { return commandHelper; }
		}

		/// <summary>
		/// True while the control is shown in a visible window.
		/// </summary>
		public bool IsOnScreen
		{
			get { return IsHandleCreated && Visible && FindForm() != null && FindForm().Visible; }
		}

		public string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value; }
		}

		/// <summary>
		/// The help keywords of the control; none here.
		/// </summary>
		public virtual IHelpContext HelpContext
		{
			get { return null; }
		}

		public virtual void OnToolWindowClosed()
		{
		}

		protected void OnFloatingSizeChanged()
		{
			if (FloatingSizeChanged != null)
				FloatingSizeChanged(this, EventArgs.Empty);
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			if (Activated != null)
				Activated(this, EventArgs.Empty);
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			hevent.Handled = MiscUtils.ShowHelpFromF1Keyword(helpKeyword);
			base.OnHelpRequested(hevent);
		}

		#region ICommandTarget Members
		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
		{
			commandHelper.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
		}

		public virtual CommandStatus UpdateCommand(ICommand command, object instance)
		{
			return commandHelper.UpdateCommand(command, instance);
		}

		public virtual CommandStatus InvokeCommand(ICommand command, object instance)
		{
			return commandHelper.InvokeCommand(command, instance);
		}
		#endregion
	}
}
