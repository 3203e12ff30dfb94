/*
 * Shows the properties of one selected object in a PropertyGrid under a header label that paints
 * the object's name. SetSelectedObject stores the object but applies it only while the control is
 * visible. VisibleChanged applies it later, so a hidden window is not refreshed on every
 * selection. The header gets a tooltip only when the name does not fit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Drawing = System.Drawing;

using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Controls;

internal class PropertyBrowserControl : ToolWindowControl
{
    #region Fields

    private PropertyGrid pgBrowser;
	private Label lbName;
	private ToolTip toolTip;

    private object selObject;
	private System.ComponentModel.Container components = null;
	private string	strName = "";

	#endregion

	#region Init

	public PropertyBrowserControl()
	{
		this.InitializeComponent();
		this.InitResources();

		lbName.Font = WinUtils.FontTahomaBold;
		this.HelpKeyword = CommonHelpKeywords.Properties;
		// The Skin style extends the label and grid one pixel past each side (Left -1, Width +2).
		// The IDE style insets them one pixel on each side.
		if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
		{
			VisualStyle style = ServiceManager.Windows.Style;
			if (style == VisualStyle.Skin)
			{
				lbName.Top = 1;
				lbName.Left = -1;
				lbName.Width = Width + 2;
				pgBrowser.Top = 24;
				pgBrowser.Left = -1;
				pgBrowser.Width = Width + 2;
				pgBrowser.Height = Height - pgBrowser.Top + 1;
			}
			else if (style == VisualStyle.IDE)
			{
				lbName.Top = 1;
				lbName.Left = 1;
				lbName.Width = Width - 2;
				pgBrowser.Top = 24;
				pgBrowser.Left = 1;
				pgBrowser.Width = Width - 2;
				pgBrowser.Height = Height - pgBrowser.Top;
			}
		}

		toolTip = new ToolTip();
		// Kept inactive until painting finds the name wider than the label.
		toolTip.Active = false;
	}

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }


    #endregion

    #region Auxiliary methods

    internal void SetSelectedObject(object obj)
	{
		selObject = obj;
		if (Visible)
			RefreshSelectedObject();
	}

	private void RefreshSelectedObject()
	{
		if (selObject == null)
			strName = "";
		else
		{
			IComponent component = selObject as IComponent;
			// Uses the component's site name when it is non-empty, otherwise the type name, with a
			// leading space as padding. A null selection gives an empty name.
			if ((component != null) && (component.Site != null) && (component.Site.Name != ""))
				strName = " " + component.Site.Name;
			else
				strName = " " + selObject.GetType().Name;
		}

		pgBrowser.SelectedObject = selObject;
		toolTip.SetToolTip(lbName, strName);
		lbName.Invalidate();
	}

    #endregion

	#region Component Designer generated code

	private void InitializeComponent()
	{
        this.pgBrowser = new PropertyGrid();
		this.lbName = new Label();
		this.SuspendLayout();
		// 
		// propertyGrid
		// 
		this.pgBrowser.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
			| AnchorStyles.Left) 
			| AnchorStyles.Right)));
		this.pgBrowser.CommandsBackColor = SystemColors.ControlDark;
		this.pgBrowser.CommandsVisibleIfAvailable = true;
		this.pgBrowser.HelpVisible = false;
		this.pgBrowser.LargeButtons = false;
		this.pgBrowser.LineColor = SystemColors.ScrollBar;
		this.pgBrowser.Location = new Point(-1, 24);
		this.pgBrowser.Name = "propertyGrid";
		this.pgBrowser.PropertySort = PropertySort.Alphabetical;
		this.pgBrowser.TabIndex = 104;
		this.pgBrowser.ToolbarVisible = false;
		this.pgBrowser.ViewBackColor = SystemColors.Window;
		this.pgBrowser.ViewForeColor = SystemColors.WindowText;
		// 
		// lbName
		// 
		this.lbName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
			| AnchorStyles.Right)));
		this.lbName.BackColor = SystemColors.Window;
		this.lbName.BorderStyle = BorderStyle.Fixed3D;
		this.lbName.Location = new Point(-1, 0);
		this.lbName.Name = "lbName";
		this.lbName.Size = new Size(100, 21);
		this.lbName.TabIndex = 105;
		this.lbName.TextAlign = ContentAlignment.MiddleLeft;
		this.lbName.UseMnemonic = false;
		this.lbName.Paint += new PaintEventHandler(OnNameLabelOnPaint);
		// 
		// PropertyBrowserControl
		// 
		this.BackColor = SystemColors.Control;
		this.Controls.Add(this.lbName);
		this.Controls.Add(this.pgBrowser);
		this.Name = "PropertyBrowserControl";
		this.VisibleChanged += new EventHandler(OnPropertyBrowserVisibleChanged);
		this.ResumeLayout(false);

	}

	#endregion

	#region Resources

	private void InitResources()
	{
		pgBrowser.Text = AppRes.PropertyBrowserControl_propertyGridText;
	}

	#endregion

	#region EventHandlers

    private void OnNameLabelOnPaint(object source, PaintEventArgs e)
	{
		e.Graphics.FillRectangle(SystemBrushes.Window, lbName.Bounds);
		Font f = lbName.Font;
		SizeF size = e.Graphics.MeasureString(strName, f);

		// The offset that centers the text vertically is also used as the left margin. For
		// example, a 21-pixel label with 13-pixel text gives an offset of 4.
		int xOffs = (int)((lbName.Height - size.Height) / 2);
		toolTip.Active = size.Width > lbName.Width;
		e.Graphics.DrawString(strName, f, SystemBrushes.WindowText, xOffs, xOffs, StringFormat.GenericDefault);
	}

	private void OnPropertyBrowserVisibleChanged(object sender, EventArgs e)
	{
		RefreshSelectedObject();
	}
	#endregion
}
