/*
 * Drives options pages on the app thread through the fixture. LoadToControls fills the editors
 * from the stored options, the editors are found by name and changed, and then ApplyChanges writes
 * the values back or DiscardChanges drops the edits. Any stored value a test overwrites is read
 * first and restored in finally, so the shared collection keeps it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using DevExpress.XtraEditors;
using Xunit;

namespace QueryBuilder.Tests
{
	// Options pages whose values go through the value editors: combo, color, spin and masked text.
	[Collection("App")]
	public class EditorsTests
	{
		private readonly AppFixture app;

		public EditorsTests(AppFixture app)
		{
			this.app = app;
		}

		/// <summary>
		/// Searches all descendants by name and takes the first match; a missing name throws on the
		/// empty array index instead of returning null.
		/// </summary>
		private static T Find<T>(Control page, string name) where T : Control
		{
			return (T)page.Controls.Find(name, true)[0];
		}

		private static void Restore(string group, string option, object value)
		{
			ServiceManager.Options.SetValue(group, option, value);
		}

		[Fact]
		public void ColorsPageEditsTheColorOfTheChosenRowStyle()
		{
			object old = app.Invoke(() => ServiceManager.Options.GetValue("DataEditor", "OddRowBackColor"));
			try
			{
				app.Invoke(() =>
				{
					using (DataEditorColorsOptions page = new DataEditorColorsOptions())
					{
						page.LoadToControls();
						ComboBoxEdit style = Find<ComboBoxEdit>(page, "edStyle");
						ColorEdit back = Find<ColorEdit>(page, "edBackColor");
						// Index 4 must be the style backed by OddRowBackColor, since its editor
						// shows the stored color. Switching to index 0 then shows that the red
						// edit is kept per style.
						style.SelectedIndex = 4;
						Assert.Equal((Color)old, back.Color);
						back.Color = Color.Red;
						style.SelectedIndex = 0;
						Assert.NotEqual(Color.Red, back.Color);
						page.ApplyChanges();
					}
				});
				Assert.Equal(Color.Red, app.Invoke(() => ServiceManager.Options.GetValue("DataEditor", "OddRowBackColor")));
			}
			finally
			{
				app.Invoke(() => Restore("DataEditor", "OddRowBackColor", old));
			}
		}

		[Fact]
		public void DiagramGridSizeIsShownAndKeptInItsRange()
		{
			object old = app.Invoke(() => ServiceManager.Options.GetValue("Diagram", "GridSize"));
			try
			{
				app.Invoke(() =>
				{
					using (DiagramGeneralOptions page = new DiagramGeneralOptions())
					{
						page.LoadToControls();
						SpinEdit size = Find<SpinEdit>(page, "edGridSize");
						Assert.Equal(old.ToString(), size.Text);
						// 300 is out of range: the stored value is checked as 200 afterwards.
						size.Text = "300";
						page.ApplyChanges();
					}
				});
				Assert.Equal(200, app.Invoke(() => ServiceManager.Options.GetValue("Diagram", "GridSize")));
			}
			finally
			{
				app.Invoke(() => Restore("Diagram", "GridSize", old));
			}
		}

		[Fact]
		public void DateFormatPreviewFollowsTheChosenFormat()
		{
			app.Invoke(() =>
			{
				using (DataEditorFormatOptions page = new DataEditorFormatOptions())
				{
					page.LoadToControls();
					TextEdit test = Find<TextEdit>(page, "edTestInput");
					ListBox formats = Find<ListBox>(page, "lbxPredefinedFormats");
					DateTime value = (DateTime)test.EditValue;
					// The preview reformats the same test value on each change: index 10 is
					// checked against the "s" pattern, and the typed format against plain
					// ToString().
					formats.SelectedIndex = 10;
					Assert.Equal(value.ToString("s"), test.Text);
					Find<TextBox>(page, "edEditFormat").Text = "%";
					Assert.Equal(value.ToString(), test.Text);
					page.DiscardChanges();
				}
			});
		}
	}
}
