// Stand-in for VelneNo code completion: popup list and hint windows over plain WinForms, fed by completion providers.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using VelneNo.Syntax;

namespace VelneNo.Syntax
{
	public interface ICodeCompletionProvider
	{
	}

	public interface ICodeCompletionList : ICodeCompletionProvider
	{
		bool MaxMatch { get; }
		string GetText(int index);
		int FindMember(string text, ref bool exactMatch);
		bool GetFullMatch(int index);
	}

	public interface IParameterInfo : ICodeCompletionProvider
	{
	}

	public class QuickInfo : ICodeCompletionProvider
	{
		public string Text { get; set; }

		public override string ToString() => Text;
	}

	public class ParameterInfo : QuickInfo, IParameterInfo
	{
	}
}

namespace VelneNo.Editor
{
	[Flags]
	public enum CodeCompletionFlags
	{
		None = 0,
		CloseOnLostFocus = 1,
		CloseOnMouseLeave = 2,
		AcceptOnTab = 4,
		ArrowFocus = 8
	}

	public enum CodeCompletionType
	{
		None, UserRequest, ListMembers, ParameterInfo, QuickInfo, CompleteWord, CodeSnippets, OnEnter, OnTab, KeyPress
	}

	public class CodeCompletionArgs : EventArgs
	{
		public CodeCompletionType CompletionType;
		public Point StartPosition;
		public Point EndPosition;
		public Point DisplayPosition;
		public bool NeedShow;
		public char KeyChar;
		public ICodeCompletionProvider Provider;

		public void Init(CodeCompletionType completionType, Point position)
		{
			CompletionType = completionType;
			StartPosition = EndPosition = DisplayPosition = position;
			NeedShow = false;
			KeyChar = '\0';
			Provider = null;
		}
	}

	public class ClosingEventArgs : EventArgs
	{
		public readonly bool Accepted;

		public ClosingEventArgs(bool accepted) => Accepted = accepted;
	}

	public delegate void ClosingEventHandler(object sender, ClosingEventArgs e);

	public interface ICodeCompletionWindow
	{
		bool Visible { get; }
		CodeCompletionFlags CompletionFlags { get; set; }
		Point EndPos { get; set; }
		Control OwnerControl { get; }
		ICodeCompletionProvider Provider { get; }
		void Close(bool accept);
		void CloseDelayed(bool accept);
	}

	public interface ICodeCompletionBox : ICodeCompletionWindow
	{
	}

	public interface ICodeCompletionHint : ICodeCompletionWindow
	{
		Rectangle Bounds { get; }
		Point Location { get; set; }
		void Update();
	}

	public class CodeCompletionWindow : Form, ICodeCompletionWindow
	{
		private SyntaxEdit owner;
		private Control popupControl;
		private ICodeCompletionProvider provider;
		protected Control prevFocused;

		public CodeCompletionWindow(SyntaxEdit owner)
		{
			this.owner = owner;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			KeyPreview = true;
			CompletionFlags = CodeCompletionFlags.CloseOnLostFocus | CodeCompletionFlags.CloseOnMouseLeave;
			owner.LostFocus += delegate { if ((CompletionFlags & CodeCompletionFlags.CloseOnLostFocus) != 0 && !ContainsFocus) CloseDelayed(false); };
		}

		protected override bool ShowWithoutActivation => true;

		public CodeCompletionFlags CompletionFlags { get; set; }
		public Point StartPos { get; set; }
		public Point EndPos { get; set; }
		public Point DisplayPos { get; set; }

		public ICodeCompletionProvider Provider => provider;

		public Control OwnerControl => owner;

		public Control PopupControl
		{
			get
			{
				if (popupControl == null)
				{
					popupControl = CreatePopupControl();
					popupControl.Dock = DockStyle.Fill;
					Controls.Add(popupControl);
				}
				return popupControl;
			}
		}

		public virtual Control PrevFocused
		{
			get { return prevFocused; }
			set { prevFocused = value; }
		}

		public new event ClosingEventHandler Closing;

		public SyntaxEdit GetSyntaxEdit() => owner;

		public bool IsFocused() => ContainsFocus;

		public virtual bool ContainsControl(Control control) => control != null && (control == this || Contains(control));

		protected virtual Control CreatePopupControl() => new Panel();

		protected virtual void SetProvider(ICodeCompletionProvider provider) => this.provider = provider;

		internal void Show(ICodeCompletionProvider provider, Point location, Point startPos, Point endPos, Point displayPos)
		{
			SetProvider(provider);
			StartPos = startPos;
			EndPos = endPos;
			DisplayPos = displayPos;
			prevFocused = owner;
			DoShow(location);
		}

		protected virtual void DoShow(Point position)
		{
			EnsureVisible(ref position);
			Location = position;
			if (!Visible)
				Show(owner.FindForm());
		}

		protected virtual void DoHide() => Hide();

		protected virtual void EnsureVisible(ref Point position)
		{
			Rectangle screen = Screen.GetWorkingArea(position);
			position.X = Math.Max(screen.Left, Math.Min(position.X, screen.Right - Width));
			position.Y = Math.Max(screen.Top, Math.Min(position.Y, screen.Bottom - Height));
		}

		public void Close(bool accept) => Close(accept, true);

		public virtual void Close(bool accept, bool setFocus)
		{
			if (!Visible)
				return;
			if (accept)
				Accept(owner);
			if (Closing != null)
				Closing(this, new ClosingEventArgs(accept));
			DoHide();
			if (setFocus && owner.CanFocus)
				owner.Focus();
		}

		public void CloseDelayed(bool accept)
		{
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(delegate { Close(accept, false); }));
		}

		protected virtual void Accept(SyntaxEdit owner)
		{
		}

		protected void DoMouseWheel(object sender, MouseEventArgs e) => owner.Scrolling.WindowOriginY -= Math.Sign(e.Delta) * 3;

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Escape)
			{
				Close(false);
				e.Handled = true;
			}
		}
	}

	public class CompletionHint : Control
	{
		private ICodeCompletionProvider provider;

		public CompletionHint()
		{
			BackColor = SystemColors.Info;
			ForeColor = SystemColors.InfoText;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public ICodeCompletionProvider Provider
		{
			get { return provider; }
			set
			{
				provider = value;
				ProviderChanged();
			}
		}

		protected virtual void ProviderChanged()
		{
			Text = provider != null ? provider.ToString() : string.Empty;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(2, 2, Width - 4, Height - 4), ForeColor, TextFormatFlags.WordBreak);
			ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
		}
	}

	public class CodeCompletionHint : CodeCompletionWindow, ICodeCompletionHint
	{
		public CodeCompletionHint(SyntaxEdit owner)
			: base(owner)
		{
		}

		protected override Control CreatePopupControl() => new CompletionHint();

		protected override void SetProvider(ICodeCompletionProvider provider)
		{
			base.SetProvider(provider);
			CompletionHint hint = PopupControl as CompletionHint;
			if (hint != null)
				hint.Provider = provider;
		}

		protected override void DoShow(Point position)
		{
			Size size = TextRenderer.MeasureText(Provider != null ? Provider.ToString() : string.Empty, PopupControl.Font, new Size(500, 0), TextFormatFlags.WordBreak);
			ClientSize = new Size(size.Width + 6, size.Height + 6);
			base.DoShow(position);
		}

		protected virtual void UpdateHint()
		{
			SyntaxEdit edit = GetSyntaxEdit();
			Point location = edit.PointToScreen(edit.TextToScreen(DisplayPos));
			location.Y += edit.Painter.FontHeight;
			Location = location;
		}

		protected virtual bool NeedToClose() => !IsPositionValid();

		protected bool IsPositionValid()
		{
			Point position = GetSyntaxEdit().Position;
			return position.Y >= StartPos.Y && position.Y <= Math.Max(StartPos.Y, EndPos.Y) && SnippetRanges.ComparePoints(StartPos, position) <= 0;
		}

		public new void Update()
		{
			if (!Visible)
				return;
			if (NeedToClose())
				Close(false, false);
			else
				UpdateHint();
		}
	}

	public class CodeCompletionEdit : Panel
	{
		private CodeCompletionWindow window;
		internal readonly ListBox ListBox = new ListBox();

		public CodeCompletionEdit(SyntaxEdit syntaxEdit, CodeCompletionWindow codeHint)
		{
			window = codeHint;
			Width = 250;
			ListBox.Dock = DockStyle.Fill;
			ListBox.IntegralHeight = false;
			Controls.Add(ListBox);
		}

		protected virtual bool ContainsControl(Control control) => control == this || Contains(control);
	}

	public class CodeCompletionBox : CodeCompletionWindow, ICodeCompletionBox
	{
		private CodeCompletionEdit edit;
		private Control codeHint = new Control();

		public CodeCompletionBox(SyntaxEdit owner)
			: base(owner)
		{
			DropDownCount = 8;
			CompletionFlags |= CodeCompletionFlags.ArrowFocus;
		}

		public bool Sorted { get; set; }
		public int DropDownCount { get; set; }

		public ListBox ListBox
		{
			get
			{
				Control popup = PopupControl;
				return edit.ListBox;
			}
		}

		public Control CodeHint => codeHint;

		protected override Control CreatePopupControl()
		{
			edit = CreateCompletionEdit();
			edit.ListBox.DoubleClick += delegate { Close(true); };
			return edit;
		}

		protected virtual CodeCompletionEdit CreateCompletionEdit() => new CodeCompletionEdit(GetSyntaxEdit(), this);

		protected override void SetProvider(ICodeCompletionProvider provider)
		{
			base.SetProvider(provider);
			ListBox.Items.Clear();
			if (provider is ICollection)
				foreach (object item in (ICollection)provider)
					ListBox.Items.Add(item);
		}

		protected override void DoShow(Point position)
		{
			ClientSize = new Size(edit.Width, ListBox.ItemHeight * Math.Max(1, Math.Min(DropDownCount, ListBox.Items.Count)) + 4);
			base.DoShow(position);
			FindMember();
		}

		public int GetSelectedIndex() => ListBox.SelectedIndex;

		public string GetEditText()
		{
			SyntaxEdit owner = GetSyntaxEdit();
			Point caret = owner.Position;
			if (caret.Y != StartPos.Y || caret.X < StartPos.X)
				return string.Empty;
			return owner.Lines[caret.Y].Substring(StartPos.X, caret.X - StartPos.X);
		}

		protected virtual bool FindMember()
		{
			string text = GetEditText();
			for (int i = 0; i < ListBox.Items.Count; i++)
			{
				if (ListBox.Items[i].ToString().StartsWith(text, StringComparison.OrdinalIgnoreCase))
				{
					ListBox.SelectedIndex = i;
					return true;
				}
			}
			return false;
		}

		public void PerformSearch() => FindMember();

		internal void TextTyped()
		{
			EndPos = GetSyntaxEdit().Position;
			if (!FindMember() && GetEditText().Length > 0 && !char.IsLetterOrDigit(GetEditText()[GetEditText().Length - 1]))
				Close(false, false);
		}

		internal bool ProcessListKey(Keys keyData)
		{
			int count = ListBox.Items.Count;
			int delta;
			switch (keyData)
			{
				case Keys.Up: delta = -1; break;
				case Keys.Down: delta = 1; break;
				case Keys.PageUp: delta = -DropDownCount; break;
				case Keys.PageDown: delta = DropDownCount; break;
				case Keys.Tab:
					if ((CompletionFlags & CodeCompletionFlags.AcceptOnTab) == 0)
						return false;
					return Accept();
				default: return false;
			}
			if (count > 0)
				ListBox.SelectedIndex = Math.Max(0, Math.Min(count - 1, ListBox.SelectedIndex + delta));
			return true;
		}

		internal bool Accept()
		{
			Close(true);
			return true;
		}

		protected override void Accept(SyntaxEdit owner)
		{
			if (ListBox.SelectedIndex < 0)
				return;
			if (ListBox.SelectedItem is ICodeSnippet)
			{
				owner.InsertCodeSnippet((ICodeSnippet)ListBox.SelectedItem, StartPos, owner.Position, false);
				return;
			}
			ICodeCompletionList list = Provider as ICodeCompletionList;
			string text = list != null ? list.GetText(ListBox.SelectedIndex) : ListBox.SelectedItem.ToString();
			((TextSource)owner.Source).BeginUpdate(UpdateReason.Edit);
			owner.Position = ((TextSource)owner.Source).ReplaceText(StartPos, owner.Position, text, UpdateReason.Edit);
			owner.Source.EndUpdate();
		}
	}
}
