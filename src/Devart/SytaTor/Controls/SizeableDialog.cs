/*
 * A resizable modal dialog base that restores and saves its size and layout in the registry under
 * the shell's registry root plus "Dialogs\" and the form Name. It also puts the shell into modal
 * mode and, when asked, points the shared bar manager at itself for its lifetime. CreateHandle
 * loads the saved layout and takes over the bar manager before the window exists; OnHandleCreated
 * restores the client size and then scales. OnClosed saves the layout, leaves modal mode and
 * restores the bar manager. Help comes from the F1 key, the caption help button or ShowHelp, and
 * all three go through OnHelpRequested.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Devart.SytaTor.Utils;
using JallaRel.Common;
using Microsoft.Win32;

namespace Devart.SytaTor.Controls
{
	/// <summary>
	/// Implements base application's dialog
	/// </summary>
	public class SizeableDialog : Form
	{
		private Container components;
		private LayoutInfo layoutInfo;

		protected bool useRegistrySaving;
		protected bool useBarManager;

		private bool processingHelp;
		/// <summary>
		/// Bar manager form replaced in CreateHandle, put back in OnClosed.
		/// </summary>
		private Control oldBarManagerForm;
		protected bool hasParentWindow;
		/// <summary>
		/// Client size to restore once the handle exists; Size.Empty means the outer size is kept.
		/// </summary>
		private Size createClientSize;

		public SizeableDialog() : base()
		{
			FormBorderStyle = FormBorderStyle.Sizable;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SizeableDialog";
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Show;
			StartPosition = FormStartPosition.CenterScreen;
			
			Font = WinUtils.FontTahoma;
		}

		protected LayoutInfo LayoutInfo
		{
			get { return layoutInfo; }
			set
			{
				if (layoutInfo != value)
				{
					layoutInfo = value;
					// Any value but None turns registry saving on; setting None later does not
					// turn it off.
					if (layoutInfo != LayoutInfo.None)
						useRegistrySaving = true;
				}
			}
		}

		private string helpKeyword = "";
		protected virtual string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value; }
		}		
		
		protected virtual void AdjustControls()
		{
		}

		protected float scaleX = 1.0f;
		protected float scaleY = 1.0f;

		protected virtual void InitScaleMode()
		{
			SuspendLayout();
			try
			{
				// The AdjustControls hook runs first, inside the suspended layout. Font-based
				// autoscaling is skipped for dialogs with a parent window.
				AdjustControls();
                if (!hasParentWindow)
				    AutoScaleMode = AutoScaleMode.Font; 
				AutoScaleDimensions = new SizeF(6F, 13F);			  
			}
			finally
			{
				ResumeLayout(false);
			}
		}

		protected virtual void LoadRegistryAdditionalInfo(RegistryKey key)
		{
		}

		protected virtual void SaveRegistryAdditionalInfo(RegistryKey key)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if ( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override CreateParams CreateParams
		{
			get 
			{
				CreateParams result = base.CreateParams;
				result.ExStyle |= 0x1; // WS_EX_DLGMODALFRAME
				return result;
			}
		}

		protected override void CreateHandle()
		{
			// The form is hidden while the saved position and size are applied, then shown again
			// once the handle exists.
			bool lastVisible = Visible;
			if (lastVisible)
				Visible = false;
			Size designSize = Size;
			if (useRegistrySaving)
				RegUtils.LoadRegistryWindowInfo(ServiceManager.Shell.RegistryRoot + @"Dialogs\" + Name, this,
					layoutInfo, new RegUtils.RegistryInfoHandler(LoadRegistryAdditionalInfo));
			// A size read from the registry is an outer size and is left as it is.
			createClientSize = Size == designSize ? ClientSize : Size.Empty;
			base.CreateHandle();
			if (useBarManager)
			{
				oldBarManagerForm = ((DevExpress.XtraBars.BarManager)ServiceManager.Globals["BarManager"]).Form;
				((DevExpress.XtraBars.BarManager)ServiceManager.Globals["BarManager"]).Form = this;
			}
            UnsafeNativeMethods.SendMessage(Handle, 0x80, 0, 0);

            // Set the small icon for dialog to hide default one. Small icon is not available since .NET 2.0
            UnsafeNativeMethods.SendMessage(Handle, 0x80, 1 /*ICON_SMALL*/, 0);
			if (lastVisible)
				Visible = true;
			// Paired with LeaveModalMode in OnClosed.
			ServiceManager.Windows.EnterModalMode(Handle);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// The client size is kept when the handle is made, as .NET does. Mono keeps the outer
			// size instead, and the caption then takes its height from the client area (the error
			// report dialog lost its buttons at the bottom).
			if (!createClientSize.IsEmpty && ClientSize != createClientSize)
				ClientSize = createClientSize;
			// Scaling runs only after the client size is restored, so it starts from the design
			// layout.
			InitScaleMode();
		}

		protected override void OnClosed(EventArgs e)
		{
			// The scale factors recorded by ScaleControl are saved with the layout.
			if (useRegistrySaving)
				RegUtils.SaveRegistryWindowInfo(ServiceManager.Shell.RegistryRoot + @"Dialogs\" + Name, this, layoutInfo,
					scaleX, scaleY, new RegUtils.RegistryInfoHandler(SaveRegistryAdditionalInfo));
			ServiceManager.Windows.LeaveModalMode();
			if (useBarManager)
				((DevExpress.XtraBars.BarManager)ServiceManager.Globals["BarManager"]).Form = oldBarManagerForm;
			base.OnClosed(e);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// When the form itself holds focus, focus moves to its first tab-stop control; if none
			// can be selected, the form keeps it.
			if (Visible && Focused && !SelectNextControl(null, true, true, true, true))
				Focus();
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			int saveWidth = Width;
			int saveHeight = Height;

			base.ScaleControl(factor, specified);
			// Ratio of the new outer size to the old one. For example, a width of 400 scaled to
			// 500 gives 1.25; an axis with factor 1 stays at 1.
			scaleX = factor.Width != 1 ? ((float)Width) / saveWidth : 1;
			scaleY = factor.Height != 1 ? ((float)Height) / saveHeight : 1;
		}
		
		protected override void WndProc(ref Message m)
		{
			if (HelpButton && m.Msg == 0x112 /* WM_SYSCOMMAND */ &&
				((int)m.WParam) == 0xF180 /* SC_CONTEXTHELP */)
			{
				HelpEventArgs hlpevent = new HelpEventArgs(new Point((int)m.LParam));
				OnHelpRequested(hlpevent);
				// A handled request swallows the message; otherwise default processing goes on.
				if (hlpevent.Handled)
					return;
			}
			base.WndProc(ref m);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// F1 asks for help here: Mono, unlike Windows, raises no help request for it.
			if (keyData == Keys.F1)
			{
				ShowHelp();
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnHelpRequested(HelpEventArgs e)
		{
			// Guards against re-entry when a HelpRequested handler asks for help again.
			if (processingHelp)
				return;
			try
			{
				processingHelp = true;
				// Handled reflects whether a help topic for HelpKeyword was shown.
				e.Handled = MiscUtils.ShowHelpFromF1Keyword(HelpKeyword);
				base.OnHelpRequested(e);
			}
			finally
			{
				processingHelp = false;
			}
		}

		/// <summary>
		/// Displays contextual help
		/// </summary>
		protected void ShowHelp()
		{
			HelpEventArgs e = new HelpEventArgs(Cursor.Position);
			OnHelpRequested(e);
		}
	}
}
