using System;
using System.Windows.Forms;

namespace Devart.SytaTor.Utils
{
	/// <summary>
	/// Raises its handlers when the focused control of the application changes; the change is
	/// looked for whenever the application gets idle.
	/// </summary>
	public class FocusWatcher : IDisposable
	{
		private EventHandler handlers;
		private Control focused;

		public FocusWatcher()
		{
			Application.Idle += new EventHandler(OnIdle);
		}

		public void Subscribe(EventHandler handler)
		{
			handlers += handler;
		}

		public void Dispose()
		{
			Application.Idle -= new EventHandler(OnIdle);
			handlers = null;
		}

		private void OnIdle(object sender, EventArgs e)
		{
			Control current = Form.ActiveForm;
			ContainerControl container = current as ContainerControl;
			while (container != null && container.ActiveControl != null)
			{
				current = container.ActiveControl;
				container = current as ContainerControl;
			}
			if (current == focused)
				return;
			focused = current;
			if (handlers != null)
				handlers(focused, EventArgs.Empty);
		}
	}
}
