using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
  /// <summary>
  /// Provides base class for all forms of options.
  /// </summary>
  public class BaseOptionsControl : Controls.ScalableControl, IOptionPage
  {
    private static Size _defaultPageSize;
    protected bool loading;

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseOptionsControl"/> class.
    /// </summary>
    public BaseOptionsControl()
    {
      Font = WinUtils.FontTahoma;
    }

    /// <summary>
    /// Includes the default page dimensions
    /// </summary>
    public static Size DefaultPageSize
    {
      get
      {
        // Size.Empty marks the cached value as not yet computed. It is filled on first access and
        // kept for the life of the process.
        if(_defaultPageSize != Size.Empty)
          return _defaultPageSize;
        // Inside the "VS" host, pages get a smaller default size (345x289); elsewhere they get
        // 408x292.
        return _defaultPageSize = ServiceManager.Shell.IdeType == "VS" ? new Size(345, 289) : new Size(408, 292);
      }
    }

    /// <summary>
    /// Returns a Help Identifier associated with this control.
    /// </summary>
    public virtual string HelpKeyword
    {
      get { return string.Empty; }
    }

    /// <summary>
    /// Loads configuration data to this instance of <see cref="BaseOptionsControl"/>.
    /// </summary>
    public virtual void LoadToControls()
    {
    }

    /// <summary>
    /// Applies changes.
    /// </summary>
    public virtual void ApplyChanges()
    {
    }

    /// <summary>
    /// Discards all recent changes.
    /// </summary>
    public virtual void DiscardChanges()
    {
    }

    /// <summary>
    /// Performs custom validation of control values.
    /// </summary>
    public virtual void ValidateControls()
    {
    }
    
    private void InitializeComponent()
    {
      SuspendLayout();
      
      Name = "BaseOptionsControl";
      Size = DefaultPageSize;
      ResumeLayout(false);
    }

    /// <summary>
    /// Raises the <see cref="Control.ParentChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnParentChanged(System.EventArgs e)
    {
      base.OnParentChanged(e);
      // Outside the "VS" host, values are loaded every time the page gets a new parent. The
      // loading flag stays set only while LoadToControls runs, even if it throws, so subclasses
      // can tell loading from user edits.
      if(ServiceManager.Shell.IdeType != "VS")
      {
        loading = true;
        try
        {
          LoadToControls();
        }
        finally
        {
          loading = false;
        }
      }
    }
    
  }
}
