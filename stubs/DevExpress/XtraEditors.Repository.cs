// Stand-in for DevExpress.XtraEditors.Repository: editor settings objects that create and configure the editors.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>
	/// Holds the base editor settings: appearance, formats, null text and event handlers kept in a
	/// private EventHandlerList. Changes raise PropertiesChanged unless a BeginUpdate/EndUpdate or
	/// BeginInit/EndInit pair is open, and CreateEditor builds a BaseEdit of the type the subclass
	/// names through EditorClassInfo.
	/// </summary>
	public class RepositoryItem : Component, ISupportInitialize
	{
		private static readonly object editValueChanged = new object(), editValueChanging = new object(), validating = new object();
		private readonly AppearanceObject appearance = new AppearanceObject();
		private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel(null);
		private readonly FormatInfo displayFormat = new FormatInfo(), editFormat = new FormatInfo();
		private bool readOnly;
		private string nullText = string.Empty;
		private int updateCount;
		private EventHandlerList events = new EventHandlerList();

		public RepositoryItem()
		{
			AutoHeight = true;
			AllowFocused = true;
			AllowNullInput = DefaultBoolean.Default;
			appearance.Changed += delegate { OnPropertiesChanged(); };
		}

		internal event EventHandler PropertiesChanged;

		protected new EventHandlerList Events
		{
			get { return events; }
		}

		public event EventHandler EditValueChanged
		{
			add { Events.AddHandler(editValueChanged, value); }
			remove { Events.RemoveHandler(editValueChanged, value); }
		}

		public event ChangingEventHandler EditValueChanging
		{
			add { Events.AddHandler(editValueChanging, value); }
			remove { Events.RemoveHandler(editValueChanging, value); }
		}

		public event CancelEventHandler Validating
		{
			add { Events.AddHandler(validating, value); }
			remove { Events.RemoveHandler(validating, value); }
		}

		public string Name { get; set; }
		public object Tag { get; set; }
		public AppearanceObject Appearance { get { return appearance; } }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public FormatInfo DisplayFormat { get { return displayFormat; } }
		public FormatInfo EditFormat { get { return editFormat; } }
		public bool AutoHeight { get; set; }
		public bool AllowFocused { get; set; }
		public DefaultBoolean AllowNullInput { get; set; }
		public BorderStyles BorderStyle { get; set; }
		public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
		public BaseEdit OwnerEdit { get; internal set; }

		public bool ReadOnly
		{
			get { return readOnly; }
			set { readOnly = value; OnPropertiesChanged(); }
		}

		public string NullText
		{
			get { return nullText; }
			set { nullText = value ?? string.Empty; OnPropertiesChanged(); }
		}

		public virtual string EditorTypeName
		{
			get { return EditorClassInfo.Name; }
		}

		protected virtual EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Text; }
		}

		public virtual BaseEdit CreateEditor()
		{
			// MemberwiseClone leaves the copy sharing the Appearance, LookAndFeel and format
			// objects (and, in subclasses, the mask, button and item collections) with this item,
			// so changing them through either one shows in both; DevExpress instead assigns the
			// settings into the new editor's own properties.
			RepositoryItem copy = (RepositoryItem)MemberwiseClone();
			copy.events = new EventHandlerList();
			copy.events.AddHandlers(events);
			copy.PropertiesChanged = null;
			return copy.CreateSharedEditor();
		}

		internal BaseEdit CreateSharedEditor()
		{
			BaseEdit edit = (BaseEdit)Activator.CreateInstance(EditorClassInfo.EditorType);
			edit.SetProperties(this);
			return edit;
		}

		public virtual BaseEditViewInfo CreateViewInfo()
		{
			return (BaseEditViewInfo)Activator.CreateInstance(EditorClassInfo.ViewInfoType, this);
		}

		public virtual BaseEditPainter CreatePainter()
		{
			return EditorClassInfo.Painter;
		}

		public virtual string GetDisplayText(object editValue)
		{
			if (IsNullValue(editValue))
				return NullText;
			return DisplayFormat.GetDisplayText(editValue);
		}

		protected virtual bool IsNullValue(object editValue)
		{
			return editValue == null || editValue is DBNull;
		}

		public virtual void BeginInit()
		{
			BeginUpdate();
		}

		public virtual void EndInit()
		{
			EndUpdate();
		}

		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			if (--updateCount <= 0)
			{
				updateCount = 0;
				OnPropertiesChanged();
			}
		}

		protected void OnPropertiesChanged()
		{
			if (updateCount == 0 && PropertiesChanged != null)
				PropertiesChanged(this, EventArgs.Empty);
		}

		internal void RaiseEvent(object key, object sender, EventArgs e)
		{
			// Handlers run through DynamicInvoke, so an exception a handler throws reaches the
			// caller wrapped in a TargetInvocationException, unlike DevExpress, which calls
			// handlers directly.
			Delegate d = Events[key];
			if (d != null)
				d.DynamicInvoke(sender, e);
		}

		internal void RaiseEditValueChanged(BaseEdit sender)
		{
			RaiseEvent(editValueChanged, sender, EventArgs.Empty);
		}

		internal void RaiseEditValueChanging(BaseEdit sender, ChangingEventArgs e)
		{
			RaiseEvent(editValueChanging, sender, e);
		}

		internal void RaiseValidating(BaseEdit sender, CancelEventArgs e)
		{
			RaiseEvent(validating, sender, e);
		}
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
		private readonly MaskProperties mask = new MaskProperties();
		private int maxLength;

		public RepositoryItemTextEdit()
		{
			mask.Changed += delegate { OnPropertiesChanged(); };
		}

		public MaskProperties Mask { get { return mask; } }
		public string NullValuePrompt { get; set; }
		public bool ValidateOnEnterKey { get; set; }

		public int MaxLength
		{
			get { return maxLength; }
			set { maxLength = value; OnPropertiesChanged(); }
		}

		public override string GetDisplayText(object editValue)
		{
			// A non-empty EditMask is used here as the format string for any IFormattable value,
			// whether or not Mask.UseMaskAsDisplayFormat is set; in DevExpress the edit mask
			// shapes display text only when that flag is true, and DisplayFormat is used
			// otherwise.
			if (!IsNullValue(editValue) && !string.IsNullOrEmpty(mask.EditMask) && editValue is IFormattable)
			{
				try
				{
					return ((IFormattable)editValue).ToString(mask.EditMask, null);
				}
				catch (FormatException)
				{
					if (editValue is decimal)
						return GetDisplayText((long)(decimal)editValue);
				}
			}
			return base.GetDisplayText(editValue);
		}

	}

	public class RepositoryItemButtonEdit : RepositoryItemTextEdit
	{
		private static readonly object buttonClick = new object();
		private readonly EditorButtonCollection buttons = new EditorButtonCollection();
		private TextEditStyles textEditStyle;

		public RepositoryItemButtonEdit()
		{
			buttons.Changed += delegate { OnPropertiesChanged(); };
		}

		public event ButtonPressedEventHandler ButtonClick
		{
			add { Events.AddHandler(buttonClick, value); }
			remove { Events.RemoveHandler(buttonClick, value); }
		}

		public EditorButtonCollection Buttons { get { return buttons; } }

		public virtual TextEditStyles TextEditStyle
		{
			get { return textEditStyle; }
			set { textEditStyle = value; OnPropertiesChanged(); }
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Button; }
		}

		// With no button added the editor shows the default ellipsis button.
		internal virtual IList DisplayButtons
		{
			get { return buttons.Count > 0 ? (IList)buttons : new[] { new EditorButton(ButtonPredefines.Ellipsis) }; }
		}

		internal void RaiseButtonClick(BaseEdit sender, EditorButton button)
		{
			RaiseEvent(buttonClick, sender, new ButtonPressedEventArgs(button));
		}
	}
}
