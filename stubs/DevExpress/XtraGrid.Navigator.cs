// Stand-in for DevExpress.XtraEditors navigator: the record navigator strip (first/prev/next/last, append, remove, edit, post, cancel) of a navigatable control.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
	public enum NavigatorButtonType { Custom, First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }

	public delegate void NavigatorButtonClickEventHandler(object sender, NavigatorButtonClickEventArgs e);

	public class NavigatorButtonClickEventArgs : EventArgs
	{
		public NavigatorButtonClickEventArgs(NavigatorButtonBase button)
		{
			Button = button;
		}

		public NavigatorButtonBase Button { get; private set; }
		public bool Handled { get; set; }
	}

	public interface INavigatableControl
	{
		int RecordCount { get; }
		int Position { get; }
		bool IsActionEnabled(NavigatorButtonType type);
		void DoAction(NavigatorButtonType type);
	}

	public interface INavigatorOwner
	{
		void OnButtonClick(NavigatorButtonClickEventArgs e);
	}

	public class NavigatorButtonBase
	{
		private readonly ControlNavigator owner;
		private bool enabled = true;
		internal Button Control;

		internal NavigatorButtonBase(ControlNavigator owner, NavigatorButtonType buttonType)
		{
			this.owner = owner;
			ButtonType = buttonType;
		}

		internal NavigatorButtonType ButtonType { get; private set; }

		public bool Enabled
		{
			get { return enabled; }
			set
			{
				enabled = value;
				owner.UpdateButtonsState();
			}
		}

		public bool DefaultEnabled
		{
			get { return owner.Control != null && owner.Control.IsActionEnabled(ButtonType); }
		}

		public void DoClick()
		{
			if (owner.Control != null && enabled && DefaultEnabled)
				owner.Control.DoAction(ButtonType);
			owner.UpdateButtonsState();
		}
	}

	public class NavigatorButton : NavigatorButtonBase
	{
		internal NavigatorButton(ControlNavigator owner, NavigatorButtonType buttonType)
			: base(owner, buttonType)
		{
		}
	}

	public class NavigatorButtons
	{
		private readonly ControlNavigator owner;

		internal NavigatorButtons(ControlNavigator owner)
		{
			this.owner = owner;
			First = new NavigatorButton(owner, NavigatorButtonType.First);
			PrevPage = new NavigatorButton(owner, NavigatorButtonType.PrevPage);
			Prev = new NavigatorButton(owner, NavigatorButtonType.Prev);
			Next = new NavigatorButton(owner, NavigatorButtonType.Next);
			NextPage = new NavigatorButton(owner, NavigatorButtonType.NextPage);
			Last = new NavigatorButton(owner, NavigatorButtonType.Last);
			Append = new NavigatorButton(owner, NavigatorButtonType.Append);
			Remove = new NavigatorButton(owner, NavigatorButtonType.Remove);
			Edit = new NavigatorButton(owner, NavigatorButtonType.Edit);
			EndEdit = new NavigatorButton(owner, NavigatorButtonType.EndEdit);
			CancelEdit = new NavigatorButton(owner, NavigatorButtonType.CancelEdit);
		}

		public NavigatorButton First { get; private set; }
		public NavigatorButton PrevPage { get; private set; }
		public NavigatorButton Prev { get; private set; }
		public NavigatorButton Next { get; private set; }
		public NavigatorButton NextPage { get; private set; }
		public NavigatorButton Last { get; private set; }
		public NavigatorButton Append { get; private set; }
		public NavigatorButton Remove { get; private set; }
		public NavigatorButton Edit { get; private set; }
		public NavigatorButton EndEdit { get; private set; }
		public NavigatorButton CancelEdit { get; private set; }

		internal NavigatorButton[] All
		{
			get { return new NavigatorButton[] { First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }; }
		}

		public void UpdateButtonsState()
		{
			owner.UpdateButtonsState();
		}
	}

	public class ControlNavigator : Control, INavigatorOwner
	{
		private static readonly string[] Glyphs = { "|\u25C4", "\u25C4\u25C4", "\u25C4", "\u25BA", "\u25BA\u25BA", "\u25BA|", "+", "\u2212", "\u270E", "\u2713", "\u2717" };
		private readonly NavigatorButtons buttons;
		private readonly Label text = new Label();

		public event NavigatorButtonClickEventHandler ButtonClick;

		/// <summary>
		/// This stub offers only an internal constructor that takes the navigatable control, unlike
		/// DevExpress, whose ControlNavigator has a public parameterless constructor and receives
		/// its control through a property.
		/// </summary>
		internal ControlNavigator(INavigatableControl control)
		{
			Control = control;
			buttons = new NavigatorButtons(this);
			Height = 22;
			NavigatorButton[] all = buttons.All;
			for (int i = all.Length - 1; i >= 0; i--)
			{
				NavigatorButton button = all[i];
				// Each navigator button here is a WinForms Button labelled with a text glyph,
				// whereas DevExpress's navigator draws its buttons itself with images.
				Button b = new Button();
				b.Text = Glyphs[i];
				b.Width = 26;
				b.Dock = DockStyle.Left;
				b.FlatStyle = FlatStyle.Flat;
				b.FlatAppearance.BorderSize = 0;
				b.TabStop = false;
				b.Click += delegate { OnButtonClick(new NavigatorButtonClickEventArgs(button)); };
				button.Control = b;
				Controls.Add(b);
			}
			text.AutoSize = false;
			text.Dock = DockStyle.Fill;
			text.TextAlign = ContentAlignment.MiddleLeft;
			Controls.Add(text);
			text.BringToFront();
		}

		internal INavigatableControl Control { get; private set; }
		public NavigatorButtons Buttons { get { return buttons; } }

		public void OnButtonClick(NavigatorButtonClickEventArgs e)
		{
			if (ButtonClick != null)
				ButtonClick(this, e);
			if (!e.Handled)
				e.Button.DoClick();
		}

		internal void UpdateButtonsState()
		{
			if (buttons == null)
				return;
			foreach (NavigatorButton button in buttons.All)
				if (button.Control != null)
					button.Control.Enabled = Enabled && button.Enabled && button.DefaultEnabled;
			if (Control != null)
				text.Text = Control.RecordCount == 0 ? string.Empty
					: string.Format("Record {0} of {1}", Control.Position + 1, Control.RecordCount);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			UpdateButtonsState();
		}
	}
}
