// Stand-in for DevExpress.XtraEditors.Repository: settings of the popup, spin, check, memo, picture and progress editors.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>
	/// Holds the settings objects for popup, combo, MRU, image combo, date, time, spin, color,
	/// memo, check, picture and progress editors, each naming its editor through an EditorClassInfo
	/// entry. Several of them override GetDisplayText to turn an edit value into text: the combo
	/// looks the value up among its items, the date and time editors parse or convert it, and the
	/// color editor prints a name or RGB parts.
	/// </summary>
	public class RepositoryItemPopupBase : RepositoryItemButtonEdit
	{
		internal static readonly object QueryPopUpKey = new object(), CloseUpKey = new object(), ClosedKey = new object();

		public event CancelEventHandler QueryPopUp
		{
			add { Events.AddHandler(QueryPopUpKey, value); }
			remove { Events.RemoveHandler(QueryPopUpKey, value); }
		}

		public event CloseUpEventHandler CloseUp
		{
			add { Events.AddHandler(CloseUpKey, value); }
			remove { Events.RemoveHandler(CloseUpKey, value); }
		}

		public event ClosedEventHandler Closed
		{
			add { Events.AddHandler(ClosedKey, value); }
			remove { Events.RemoveHandler(ClosedKey, value); }
		}

		public ShowDropDown ShowDropDown { get; set; }

		internal override IList DisplayButtons
		{
			get { return Buttons.Count > 0 ? Buttons : (IList)new[] { new EditorButton() }; }
		}

	}

	public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
	{
		public bool CloseOnOuterMouseClick { get; set; }

	}

	public class RepositoryItemComboBox : RepositoryItemPopupBase
	{
		internal static readonly object SelectedIndexChangedKey = new object(), SelectedValueChangedKey = new object(), DrawItemKey = new object();
		private readonly ComboBoxItemCollection items;

		public RepositoryItemComboBox()
		{
			items = CreateItemCollection();
			items.Changed += delegate { OnPropertiesChanged(); };
			DropDownRows = 7;
			AutoComplete = true;
		}

		public event EventHandler SelectedIndexChanged
		{
			add { Events.AddHandler(SelectedIndexChangedKey, value); }
			remove { Events.RemoveHandler(SelectedIndexChangedKey, value); }
		}

		public event EventHandler SelectedValueChanged
		{
			add { Events.AddHandler(SelectedValueChangedKey, value); }
			remove { Events.RemoveHandler(SelectedValueChangedKey, value); }
		}

		public event ListBoxDrawItemEventHandler DrawItem
		{
			add { Events.AddHandler(DrawItemKey, value); }
			remove { Events.RemoveHandler(DrawItemKey, value); }
		}

		public ComboBoxItemCollection Items { get { return items; } }
		public int DropDownRows { get; set; }
		public bool ImmediatePopup { get; set; }
		public bool AutoComplete { get; set; }
		public bool CaseSensitiveSearch { get; set; }

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.ComboBox; }
		}

		public override string GetDisplayText(object editValue)
		{
			int index = FindItem(editValue);
			return index >= 0 ? ItemText(items[index]) : base.GetDisplayText(editValue);
		}

		internal virtual ComboBoxItemCollection CreateItemCollection()
		{
			return new ComboBoxItemCollection();
		}

		internal int FindItem(object value)
		{
			if (value == null || value is DBNull)
				return -1;
			for (int i = 0; i < items.Count; i++)
				if (Equals(ItemValue(items[i]), value))
					return i;
			return -1;
		}

		internal virtual object ItemValue(object item)
		{
			return item;
		}

		internal virtual string ItemText(object item)
		{
			return Convert.ToString(item);
		}

		internal virtual Image GetItemImage(object item)
		{
			return null;
		}

		internal virtual int SmallImagesHeight
		{
			get { return 0; }
		}
	}

	public class RepositoryItemMRUEdit : RepositoryItemComboBox
	{
		internal static readonly object AddingMRUItemKey = new object();

		public event AddingMRUItemEventHandler AddingMRUItem
		{
			add { Events.AddHandler(AddingMRUItemKey, value); }
			remove { Events.RemoveHandler(AddingMRUItemKey, value); }
		}

		public int MaxItemCount { get; set; }

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.MRU; }
		}

	}

	public class RepositoryItemImageComboBox : RepositoryItemComboBox
	{
		public new ImageComboBoxItemCollection Items { get { return (ImageComboBoxItemCollection)base.Items; } }
		public ImageList SmallImages { get; set; }

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.ImageComboBox; }
		}

		internal override ComboBoxItemCollection CreateItemCollection()
		{
			return new ImageComboBoxItemCollection();
		}

		internal override object ItemValue(object item)
		{
			ImageComboBoxItem i = item as ImageComboBoxItem;
			return i != null ? i.Value : item;
		}

		internal override string ItemText(object item)
		{
			ImageComboBoxItem i = item as ImageComboBoxItem;
			return i != null ? i.Description : base.ItemText(item);
		}

		internal override Image GetItemImage(object item)
		{
			ImageComboBoxItem i = item as ImageComboBoxItem;
			if (i == null || SmallImages == null || i.ImageIndex < 0 || i.ImageIndex >= SmallImages.Images.Count)
				return null;
			return SmallImages.Images[i.ImageIndex];
		}

		internal override int SmallImagesHeight
		{
			get { return SmallImages == null ? 0 : SmallImages.ImageSize.Height + 2; }
		}
	}

	public class RepositoryItemDateEdit : RepositoryItemPopupBase
	{
		public RepositoryItemDateEdit()
		{
			DisplayFormat.FormatType = EditFormat.FormatType = FormatType.DateTime;
			DisplayFormat.FormatString = EditFormat.FormatString = "d";
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Date; }
		}

		public override string GetDisplayText(object editValue)
		{
			if (IsNullValue(editValue))
				return NullText;
			if (Mask.UseMaskAsDisplayFormat && !string.IsNullOrEmpty(Mask.EditMask))
				return ConvertToDateTime(editValue).ToString(Mask.EditMask);
			return DisplayFormat.GetDisplayText(ConvertToDateTime(editValue));
		}

		// The smallest date stands for no date.
		protected override bool IsNullValue(object editValue)
		{
			return base.IsNullValue(editValue) || editValue is DateTime && (DateTime)editValue == DateTime.MinValue;
		}

		protected virtual DateTime ConvertToDateTime(object val)
		{
			if (val is DateTime)
				return (DateTime)val;
			DateTime result;
			if (val != null && DateTime.TryParse(Convert.ToString(val), out result))
				return result;
			return DateTime.MinValue;
		}

		internal DateTime ConvertValue(object val)
		{
			return ConvertToDateTime(val);
		}
	}

	public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
	{
		public RepositoryItemTimeEdit()
		{
			Mask.EditMask = "T";
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Time; }
		}

		internal override IList DisplayButtons
		{
			get { return new[] { new EditorButton(ButtonPredefines.SpinUp), new EditorButton(ButtonPredefines.SpinDown) }; }
		}

		public override string GetDisplayText(object editValue)
		{
			if (IsNullValue(editValue))
				return NullText;
			// A span outside a day (MySQL's TIME) shows as hours, minutes and seconds.
			TimeSpan span = editValue is TimeSpan ? (TimeSpan)editValue : TimeSpan.Zero;
			if (span < TimeSpan.Zero || span.Days > 0)
				return (span < TimeSpan.Zero ? "-" : string.Empty) + string.Format(@"{0:00}:{1:mm\:ss}", Math.Floor(Math.Abs(span.TotalHours)), span);
			return ToTime(editValue).ToString(string.IsNullOrEmpty(Mask.EditMask) ? "T" : Mask.EditMask);
		}

		internal static DateTime ToTime(object value)
		{
			if (value is DateTime)
				return (DateTime)value;
			if (value is TimeSpan)
				return DateTime.MinValue.Add(TimeSpan.FromTicks((((TimeSpan)value).Ticks % TimeSpan.TicksPerDay + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay));
			return DateTime.MinValue;
		}
	}

	public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
	{
		public RepositoryItemSpinEdit()
		{
			Increment = 1m;
		}

		public TextOptions Style { get { return Appearance.TextOptions; } }

		public string EditMask
		{
			get { return Mask.EditMask; }
			set { Mask.EditMask = value; }
		}

		public decimal MinValue { get; set; }
		public decimal MaxValue { get; set; }
		public decimal Increment { get; set; }
		public bool IsFloatValue { get; set; }

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Spin; }
		}

		internal override IList DisplayButtons
		{
			get { return new[] { new EditorButton(ButtonPredefines.SpinUp), new EditorButton(ButtonPredefines.SpinDown) }; }
		}

		internal decimal Fit(decimal value)
		{
			if (!IsFloatValue)
				value = Math.Round(value);
			if (MaxValue > MinValue)
				value = Math.Max(MinValue, Math.Min(MaxValue, value));
			return value;
		}
	}

	public class RepositoryItemColorEdit : RepositoryItemPopupBase
	{
		public RepositoryItemColorEdit()
		{
			TextEditStyle = TextEditStyles.DisableTextEditor;
		}

		public HorzAlignment ColorAlignment { get; set; }

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Color; }
		}

		public override string GetDisplayText(object editValue)
		{
			if (editValue is Color)
			{
				Color c = (Color)editValue;
				return c.IsNamedColor ? c.Name : string.Format("{0}, {1}, {2}", c.R, c.G, c.B);
			}
			return base.GetDisplayText(editValue);
		}
	}

	public class RepositoryItemMemoEdit : RepositoryItemTextEdit
	{
		public int LinesCount { get; set; }

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Memo; }
		}
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		public RepositoryItemCheckEdit()
		{
			ValueChecked = true;
			ValueUnchecked = false;
		}

		private string caption;

		public string Caption
		{
			get { return caption; }
			set { caption = value; OnPropertiesChanged(); }
		}

		public object ValueChecked { get; set; }
		public object ValueUnchecked { get; set; }

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Check; }
		}

		public override string GetDisplayText(object editValue)
		{
			return Caption ?? string.Empty;
		}

	}

	public class RepositoryItemPictureEdit : RepositoryItem
	{
		public PictureSizeMode SizeMode { get; set; }
		public int CustomHeight { get; set; }

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Picture; }
		}

		public override string GetDisplayText(object editValue)
		{
			return string.Empty;
		}
	}

	public class RepositoryItemProgressBar : RepositoryItem
	{
		public RepositoryItemProgressBar()
		{
			Maximum = 100;
		}

		public int Minimum { get; set; }
		public int Maximum { get; set; }
		public ProgressViewStyle ProgressViewStyle { get; set; }
		public Color StartColor { get; set; }
		public Color EndColor { get; set; }
		public bool ShowTitle { get; set; }

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Progress; }
		}
	}

	public class RepositoryItemCollection : CollectionBase
	{
		public RepositoryItem this[int index] { get { return (RepositoryItem)List[index]; } }

		public int Add(RepositoryItem item)
		{
			return List.Contains(item) ? List.IndexOf(item) : List.Add(item);
		}

		public void AddRange(RepositoryItem[] items)
		{
			foreach (RepositoryItem item in items)
				Add(item);
		}
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum PictureSizeMode { Clip, Stretch, Zoom, Squeeze, StretchHorizontal, StretchVertical }

	public class ImageComboBoxItemCollection : ComboBoxItemCollection
	{
		public new ImageComboBoxItem this[int index] { get { return (ImageComboBoxItem)base[index]; } }
	}

	public class AddingMRUItemEventArgs : CancelEventArgs
	{
		public AddingMRUItemEventArgs(object item)
		{
			Item = item;
		}

		public object Item { get; private set; }
	}

	public delegate void AddingMRUItemEventHandler(object sender, AddingMRUItemEventArgs e);
}
