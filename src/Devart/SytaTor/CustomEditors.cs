using System;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using Devart.SytaTor.Utils;
using DevExpress.XtraEditors.Controls;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using ComponentModel = System.ComponentModel;
using System.ComponentModel.Design;

namespace Devart.SytaTor
{
  /// <summary>
  /// Provides edit for entering date and time.
  /// </summary>
  public class RepositoryItemDateTimeEdit : RepositoryItemDateEdit
  {
    private OptionsChangedEventHandler onOptionsChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="RepositoryItemDateTimeEdit"/> class.
    /// </summary>
    public RepositoryItemDateTimeEdit()
    {
      EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
      // The user-set "DateEditFormat" option serves as both the edit format and the mask, so typed
      // and shown text follow the same pattern.
      EditFormat.FormatString = ServiceManager.Options.GetValue("DataEditor", "DateEditFormat").ToString();
      Mask.EditMask = ServiceManager.Options.GetValue("DataEditor", "DateEditFormat").ToString();
      Mask.UseMaskAsDisplayFormat = true;
      onOptionsChanged = new OptionsChangedEventHandler(OnOptionsChanged);
      // The subscription is removed in Dispose. Without that, the options service would keep this
      // item alive.
      ServiceManager.Options.OptionsChanged += onOptionsChanged;
    }

    /// <summary>
    /// When overridden in a derived class, returns an editor type-related information object.
    /// </summary>
    protected override EditorClassInfo EditorClassInfo
    {
      get { return CustomEditInfo.DateTimeInfo; }
    }

    /// <summary>
    /// The name of editor type.
    /// </summary>
    public override string EditorTypeName
    {
      get { return "DateTimeEdit"; }
    }

    /// <summary>
    /// Converts the specified object to the date time value.
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public DateTime ToDateTime(object val)
    {
      return ConvertToDateTime(val);
    }

    /// <summary>
    /// Check whith ComponentModel.TypeConverter to DateTime 
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public bool IsValueRepresentable(object val)
    {
      // Null values count as representable, so no error icon is shown for them.
      if(IsNullValue(val))
        return true;
      ComponentModel.TypeConverter converter = MiscUtils.GetConverter(val.GetType(), new[] { typeof(DateTime) });
      if(converter != null)
      {
        try
        {
          // Only an ArgumentOutOfRangeException marks a value as unrepresentable. The conversion
          // result itself is thrown away, and values with no converter count as representable.
          converter.ConvertTo(val, typeof(DateTime));
        }
        catch(ArgumentOutOfRangeException)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Returns the text representation of the currently edited value in accordance with the edit's current DateTime format.
    /// </summary>
    /// <param name="editValue"></param>
    /// <returns></returns>
    public override string GetDisplayText(object editValue)
    {
      DateTime value = DateTime.Now;
      // A null reference returns null, which DateTimeEditViewInfo takes as a signal to use the
      // base display text. A value that counts as null returns NullText.
      if(editValue == null)
      {
        return null;
      }
      if(IsNullValue(editValue))
      {
        return NullText;
      }
      if(editValue.GetType() != typeof (DateTime))
      {
        if(editValue.ToString() == string.Empty)
          return string.Empty;
        System.ComponentModel.TypeConverter converter = MiscUtils.GetConverter(editValue.GetType(), new[] { typeof(DateTime) });
        if(converter != null)
        {
          try
          {
            value = (DateTime)converter.ConvertTo(editValue, typeof(DateTime));
          }
          catch(ArgumentOutOfRangeException)
          {
            // Out-of-range values show this marker instead of throwing. DateTimeEditViewInfo also
            // shows an error icon for them.
            return "(unrepresentable)";
          }
        }
        else
          return null;
      }
      else
        value = (DateTime)editValue;
      string format = ServiceManager.Options.GetValue("DataEditor", "DateEditFormat").ToString();
      // A format shorter than two characters would show a bare date with midnight time badly, so
      // such dates use the culture's short date pattern. For example, 2020-01-05 00:00 with format
      // "g" falls back to ShortDatePattern.
      if(value.TimeOfDay.Ticks == 0 && format.Length < 2)
        format = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;

      return value.ToString(format);
    }

    protected override void Dispose(bool disposing)
    {
      if(disposing)
        ServiceManager.Options.OptionsChanged -= onOptionsChanged;
      base.Dispose(disposing);
    }

    /// <summary>
    /// Converts the specified object into DateTime value
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    protected override DateTime ConvertToDateTime(object val)
    {
      if(!(val is DateTime) && val != null && val.ToString() != string.Empty)
      {
        ComponentModel.TypeConverter converter = MiscUtils.GetConverter(val.GetType(), new[] { typeof(DateTime) });
        if(converter != null)
        {
          DateTime result;
          try
          {
            result = (DateTime)converter.ConvertTo(val, typeof(DateTime));
          }
          catch(ArgumentOutOfRangeException)
          {
            // Out-of-range values convert to DateTime.MinValue rather than failing. GetDisplayText
            // still shows them as unrepresentable.
            result = DateTime.MinValue;
          }
          return result;
        }
      }
      // DateTime values, null, empty-string values and values with no converter all go to the base
      // conversion.
      return base.ConvertToDateTime(val);
    }

    private void OnOptionsChanged(string category)
    {
      // Only changes in the "DataEditor" category refresh the format and mask. Items created
      // before a change are updated here.
      if(category == "DataEditor")
      {
        EditFormat.FormatString = ServiceManager.Options.GetValue("DataEditor", "DateEditFormat").ToString();
        Mask.EditMask = ServiceManager.Options.GetValue("DataEditor", "DateEditFormat").ToString();
      }
    }
  }

  /// <summary>
  /// Provides information about editors for TimeEdit and TimeSpanEdit.
  /// </summary>
  public class CustomEditInfo
  {
    /// <summary>
    /// A single shared instance, so every editor and repository item of a given kind gets the same
    /// EditorClassInfo object.
    /// </summary>
    private static CustomEditInfo permanentCustomEditInfo = new CustomEditInfo();
    private EditorClassInfo dateTimeInfo;
    private EditorClassInfo timeSpanInfo;

    static CustomEditInfo()
    {
    }

    /// <summary>
    /// Gets a class that provides information about DateTimeEdit editors.
    /// </summary>
    public static EditorClassInfo DateTimeInfo
    {
      get { return permanentCustomEditInfo.dateTimeInfo; }
    }

    /// <summary>
    /// Gets a class that provides information about custom TimeSpanEdit editors.
    /// </summary>
    public static EditorClassInfo TimeSpanInfo
    {
      get { return permanentCustomEditInfo.timeSpanInfo; }
    }

    private CustomEditInfo()
    {
      dateTimeInfo = new EditorClassInfo("DateTimeEdit", typeof(DateTimeEdit), typeof(RepositoryItemDateTimeEdit), typeof(DateTimeEditViewInfo), new ButtonEditPainter(), false, null);
      timeSpanInfo = new EditorClassInfo("TimeSpanEdit", typeof(TimeSpanEdit), typeof(RepositoryItemTimeSpanEdit), typeof(BaseSpinEditViewInfo), new ButtonEditPainter(), false, null);
    }
  }

  /// <summary>
  /// Provides edit for entering time.
  /// </summary>
  public class RepositoryItemTimeSpanEdit : RepositoryItemTimeEdit
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="RepositoryItemTimeSpanEdit"/> class.
    /// </summary>
    public RepositoryItemTimeSpanEdit()
    {
    }

    /// <summary>
    /// Provides information about custom TimeSpanEdit editors.
    /// </summary>
    protected override EditorClassInfo EditorClassInfo
    {
      get { return CustomEditInfo.TimeSpanInfo; }
    }

    public override string EditorTypeName
    {
      get { return "TimeSpanEdit"; }
    }
  }

  /// <summary>
  /// Represents a control used to display and edit DateTime values.
  /// </summary>
  public class DateTimeEdit : DateEdit
  {
    protected override PopupBaseForm CreatePopupForm()
    {
      return new PopupDateTimeEditForm(this);
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get { return CustomEditInfo.DateTimeInfo; }
    }

    protected override void UpdateMaskBoxDisplayText()
    {
      if(!(EditValue is DateTime))
      {
        // Values that are not DateTime are converted once for display and then stored back as a
        // DateTime. An empty or null display text, or a value out of DateTime's range, leaves
        // EditValue unchanged.
        string text = ((base.Properties as RepositoryItemDateTimeEdit).GetDisplayText(EditValue));
        if(text != null && text != string.Empty && (base.Properties as RepositoryItemDateTimeEdit).IsValueRepresentable(EditValue))
        {
          DateTime value = (base.Properties as RepositoryItemDateTimeEdit).ToDateTime(EditValue);
          MaskBox.SetEditValue(value, text, true);
          EditValue = value;
        }
      }
      base.UpdateMaskBoxDisplayText();
    }
  }

  /// <summary>
  /// Provides popup form for <see cref="DateTimeEdit"/> class
  /// </summary>
  public class PopupDateTimeEditForm : PopupDateEditForm
  {
    private bool focus;
    private TimeEditor timeEdit = new TimeEditor();

    /// <summary>
    /// Initializes a new instance of the <see cref="PopupDateTimeEditForm"/> class for the specified <see cref="DateEdit"/>.
    /// </summary>
    /// <param name="ownerEdit"></param>
    public PopupDateTimeEditForm(DateTimeEdit ownerEdit) : base(ownerEdit)
    {
      timeEdit.EditValue = ownerEdit.DateTime;
      timeEdit.TabStop = false;
      SetStyleController();
      SuspendLayout();
      Controls.Add(timeEdit);
      ResumeLayout();
      Calendar.TodayButton.Click += new EventHandler(TodayButton_Click);
    }

    /// <summary>
    /// Displays the popup form for the current <see cref="DateEdit"/> edit control.
    /// </summary>
    public override void ShowPopupForm()
    {
      // The time part is refreshed from the owner on every show, because the form instance is
      // reused across popups.
      timeEdit.EditValue = OwnerEdit.DateTime;
      Calendar.TodayButton.Text = "Now";
      base.ShowPopupForm();
      Calendar.ResetState(OwnerEdit.EditValue, OwnerEdit.DateTime);
      JallaRel.Common.UnsafeNativeMethods.SetFocus(Handle);
    }

    public override object ResultValue
    {
      get
      {
        object result = base.ResultValue;
        if(result is DateTime)
        {
          DateTime dateTime = ((DateTime)result);
          // Takes the date from the calendar and the time of day from the time editor. For
          // example, calendar 2020-03-01 00:00 plus time 14:30 gives 2020-03-01 14:30.
          dateTime = dateTime.Add(dateTime.TimeOfDay.Negate());
          return dateTime.Add(((DateTime)(timeEdit.EditValue)).TimeOfDay);
        }
        return result;
      }
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // 0x100 is WM_KEYDOWN. Tab is sent to OnKeyDown so it switches focus between the calendar
      // and the time editor instead of leaving the popup.
      if(msg.Msg == 0x100 && keyData == Keys.Tab)
      {
        var e = new KeyEventArgs(keyData);
        OnKeyDown(e);
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if(e.KeyCode == Keys.Tab)
      {
        // While focus is true, every key except Tab goes to the time editor.
        focus = !focus;
        e.Handled = true;
      }
      else if (focus)
      {
        timeEdit.ProcessKeyDown(e);
        e.Handled = true;
      }
      base.OnKeyDown(e);
    }

    protected override void Dispose(bool disposing)
    {
      if(disposing && timeEdit != null)
        timeEdit.Dispose();
      base.Dispose(disposing);
    }

    protected override void UpdateControlPositions()
    {
      Calendar.ClearButton.Visible = false;
      Calendar.Location = ViewInfo.ContentRect.Location;
      Calendar.Size = Calendar.CalcBestSize(null);
      // Places the time editor in line with the Today button, 2 pixels below its top, and gives it
      // the same width.
      timeEdit.Location = new Point(ViewInfo.ContentRect.Right - Calendar.TodayButton.Left - Calendar.TodayButton.Width, Calendar.TodayButton.Top + 2);
      timeEdit.Width = Calendar.TodayButton.Width;
      timeEdit.BringToFront();
    }

    private void SetStyleController()
    {
      var controller = new StyleController();
      controller.BorderStyle = BorderStyles.Office2003;
      controller.ButtonsStyle = BorderStyles.Office2003;
      timeEdit.StyleController = controller;
    }

    private void TodayButton_Click(object sender, EventArgs e)
    {
      // The Today button (relabelled "Now") also sets the time part and commits the combined value
      // to the owner right away.
      timeEdit.EditValue = DateTime.Now;
      OwnerEdit.EditValue = ResultValue;
    }
  }

  /// <summary>
  /// Represents a control used to display and edit Time values.
  /// </summary>
  public class TimeSpanEdit : TimeEdit
  {
    public override object EditValue
    {
      get
      {
        object value = base.EditValue;
        // A DateTime from the base editor is returned as its TimeSpan time of day. The setter
        // passes values through unchanged.
        if(value is DateTime)
          return ((DateTime)value).TimeOfDay;
        return value;
      }
      set
      {
        base.EditValue = value;
      }
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get { return CustomEditInfo.TimeSpanInfo; }
    }
  }

  /// <summary>
  /// Represents a custom time editor that inherits <see cref="TimeEdit"/> class.
  /// </summary>
  public class TimeEditor : TimeEdit
  {
    /// <summary>
    /// Exposes the protected OnKeyDown so the popup form can forward keystrokes to this editor.
    /// </summary>
    public void ProcessKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
    }
  }

  /// <summary>
  /// Supplies information about the current visual state of the DateTime edit control.
  /// </summary>
  public class DateTimeEditViewInfo : DateEditViewInfo
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeEditViewInfo"/> class.
    /// </summary>
    /// <param name="item"></param>
    public DateTimeEditViewInfo(RepositoryItem item) : base(item)
    {
    }

    public override bool ShowErrorIcon
    {
      get
      {
        // Shows the error icon when the value cannot be converted to DateTime without going out of
        // range.
        return !(Item as RepositoryItemDateTimeEdit).IsValueRepresentable(EditValue);
      }
    }

    protected override string GetDisplayText()
    {
      string text = Item.GetDisplayText(EditValue);
      if(text == null)
        return base.GetDisplayText();
      return text;
    }
  }
}
