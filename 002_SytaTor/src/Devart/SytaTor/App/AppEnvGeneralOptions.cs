using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor.App
{
	/// <summary>
	/// The Environment > General page: the document options of the base page and the "Shell"
	/// options (startup action, splash screen, recently used items).
	/// </summary>
	internal class AppEnvGeneralOptions : EnvGeneralOptions
	{
		private static readonly int[] startupActions = new int[] { 0, 2, 3 };
		private Label lbStart = new Label();
		private ComboBox cbStart = new ComboBox();
		private CheckBox chkSplash = new CheckBox();
		private Label lbRecentlyUsed = new Label();
		private NumericUpDown edMruCount = new NumericUpDown();
		private AppShellOptionGroup shellOptions;

		public AppEnvGeneralOptions()
		{
			int y = chkStopOnError.Bottom + 16;
			lbStart.Text = AppRes.AppEnvGeneralOptions_lbStartText;
			lbStart.SetBounds(16, y + 3, 120, 16);
			cbStart.DropDownStyle = ComboBoxStyle.DropDownList;
			cbStart.Items.AddRange(new object[] { SR.StartUp_ShowStartPage, SR.StartUp_CreateQuery, SR.StartUp_ShowEmpty });
			cbStart.SetBounds(140, y, 200, 21);
			chkSplash.Text = AppRes.AppEnvGeneralOptions_chkSplashText;
			chkSplash.SetBounds(16, y + 30, 320, 20);
			lbRecentlyUsed.Text = AppRes.AppEnvGeneralOptions_lbRecentlyUsedText;
			lbRecentlyUsed.SetBounds(16, y + 63, 180, 16);
			edMruCount.Minimum = 1;
			edMruCount.Maximum = 30;
			edMruCount.SetBounds(200, y + 60, 60, 21);
			Controls.AddRange(new Control[] { lbStart, cbStart, chkSplash, lbRecentlyUsed, edMruCount });
		}

		public override void LoadToControls()
		{
			base.LoadToControls();
			shellOptions = (AppShellOptionGroup)ServiceManager.Options.StartEditGroup("Shell");
			cbStart.SelectedIndex = Math.Max(0, Array.IndexOf(startupActions, shellOptions.StartupAction));
			chkSplash.Checked = shellOptions.ShowSplash;
			edMruCount.Value = Math.Max(edMruCount.Minimum, Math.Min(edMruCount.Maximum, shellOptions.MruItemsCount));
		}

		public override void ApplyChanges()
		{
			base.ApplyChanges();
			shellOptions.StartupAction = startupActions[Math.Max(0, cbStart.SelectedIndex)];
			shellOptions.ShowSplash = chkSplash.Checked;
			shellOptions.MruItemsCount = (int)edMruCount.Value;
			ServiceManager.Options.FinishEditGroup("Shell", true);
		}

		public override void DiscardChanges()
		{
			base.DiscardChanges();
			ServiceManager.Options.FinishEditGroup("Shell", false);
		}
	}
}
