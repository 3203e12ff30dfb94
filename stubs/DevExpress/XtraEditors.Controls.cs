// Stand-in for DevExpress.XtraEditors.Controls: editor buttons, item collections, enums and event arguments of the editors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.XtraEditors.Controls
{
	public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
	public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
	public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, OK, Plus, Minus, Redo, Undo, Combo, SpinUp, SpinDown, SpinRight, SpinLeft, Ellipsis, Delete, DropDown, Search, Clear }
	public enum EditValueChangedFiringMode { Default, Buffered }
	public enum ShowDropDown { SingleClick, DoubleClick, Never }
	public enum ProgressViewStyle { Solid, Broken }

	public class EditorButton
	{
		public EditorButton() : this(ButtonPredefines.Combo)
		{
		}

		public EditorButton(ButtonPredefines kind)
		{
			Kind = kind;
			Width = -1;
		}

		public ButtonPredefines Kind { get; set; }
		public DevExpress.Utils.HorzAlignment ImageAlignment { get; set; }
		public int Width { get; set; }
	}

	public class EditorButtonCollection : CollectionBase
	{
		internal event EventHandler Changed;

		public EditorButton this[int index] { get { return (EditorButton)List[index]; } }

		public int Add(EditorButton button)
		{
			return List.Add(button);
		}

		public void AddRange(EditorButton[] buttons)
		{
			foreach (EditorButton b in buttons)
				Add(b);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			OnChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			OnChanged();
		}

		protected override void OnClearComplete()
		{
			OnChanged();
		}

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}

	public class ComboBoxItemCollection : CollectionBase
	{
		private int updateCount;

		internal event EventHandler Changed;

		public object this[int index]
		{
			get { return List[index]; }
			set { List[index] = value; }
		}

		public int Add(object item)
		{
			return List.Add(item);
		}

		public void AddRange(ICollection items)
		{
			BeginUpdate();
			foreach (object o in items)
				Add(o);
			EndUpdate();
		}

		public void Insert(int index, object item)
		{
			List.Insert(index, item);
		}

		public void Remove(object item)
		{
			int index = List.IndexOf(item);
			if (index >= 0)
				List.RemoveAt(index);
		}

		public bool Contains(object item)
		{
			return List.Contains(item);
		}

		public int IndexOf(object item)
		{
			return List.IndexOf(item);
		}

		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			if (--updateCount == 0)
				OnChanged();
		}

		protected override void OnInsertComplete(int index, object value) { OnChanged(); }
		protected override void OnRemoveComplete(int index, object value) { OnChanged(); }
		protected override void OnSetComplete(int index, object oldValue, object newValue) { OnChanged(); }
		protected override void OnClearComplete() { OnChanged(); }

		private void OnChanged()
		{
			if (updateCount == 0 && Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}

	public class ListBoxItemCollection : ComboBoxItemCollection
	{
	}

	public class ButtonPressedEventArgs : EventArgs
	{
		public ButtonPressedEventArgs(EditorButton button)
		{
			Button = button;
		}

		public EditorButton Button { get; private set; }
	}

	public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

	public class ChangingEventArgs : CancelEventArgs
	{
		public ChangingEventArgs(object oldValue, object newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}

		public object OldValue { get; private set; }
		public object NewValue { get; set; }
	}

	public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

	public enum PopupCloseMode { Normal, Cancel, Immediate, ButtonClick, CloseUpKey }

	public class CloseUpEventArgs : EventArgs
	{
		public CloseUpEventArgs(object value, bool acceptValue, PopupCloseMode closeMode)
		{
			Value = value;
			AcceptValue = acceptValue;
			CloseMode = closeMode;
		}

		public object Value { get; set; }
		public bool AcceptValue { get; set; }
		public PopupCloseMode CloseMode { get; private set; }
	}

	public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

	public class ClosedEventArgs : EventArgs
	{
	}

	public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);
}
