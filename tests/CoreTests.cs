/*
 * Checks the program's core services while it runs inside the shared AppFixture: start-up, setup
 * data import, skipped modules, error reports, trial days, several forms, path validation and the
 * feedback opener. Calls that touch forms or services go through app.Invoke, which also hands back
 * their results. Before a call that opens a form, a test queues a delegate on
 * ServiceManager.MarshalingControl that is expected to run while that form is open, read it and
 * close it. Registry values, files and PATH changed by a test are put back in finally blocks.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.App;
using Devart.SytaTor.Common;
using Devart.SytaTor.Utils;
using Microsoft.Win32;
using Xunit;

namespace QueryBuilder.Tests
{
	/// <summary>
	/// xUnit gives every class in the "App" collection the same AppFixture through its constructor
	/// and runs those classes one after another, not in parallel.
	/// </summary>
	[Collection("App")]
	public class CoreTests
	{
		private readonly AppFixture app;

		public CoreTests(AppFixture app)
		{
			this.app = app;
		}

		private static string Root
		{
			get { return ServiceManager.Shell.RegistryRoot; }
		}

		// The start brings up menus, the shell's command groups, module services and tool windows.
		[Fact]
		public void StartBuildsMenusServicesAndToolWindows()
		{
			app.Invoke(delegate
			{
				foreach (string bar in new[] { "CRFileMenu", "CREditMenu", "CRViewMenu", "CRToolsMenu", "CRWindowMenu", "CRHelpMenu", "Standard" })
					Assert.NotNull(ServiceManager.CommandBars[bar]);
				Assert.NotNull(ServiceManager.Commands.FindCommand("Exit", "Standard"));
				Assert.NotNull(ServiceManager.Commands.FindCommand("About", "QueryBuilder"));
				Assert.NotNull(ServiceManager.TextEditors);
				Assert.NotNull(ServiceManager.Windows.FindToolWindow(ConfigRes.OutputWindowId));
				Assert.True(ServiceManager.Modules.IsModuleLoaded(typeof(Shell).GUID));
			});
			Assert.Empty(app.Errors);
		}

		// /setup writes the installer data; %AppDir%, escapes and dwords are read as .reg text.
		[Fact]
		public void SetupDataIsWrittenUnderTheRoot()
		{
			string root = @"Software\CoreTestsSetup\";
			// In this .reg text @ sets the key's default value, dword:00000011 is hex and must
			// come back as 17, and a doubled backslash or \" shrinks to one character; a base
			// directory of /opt/qb/ must give /opt/qb/x\y "q".
			string data = "[Modules\\{A}]\n@=\"Shell\"\n\"LoadBehavior\"=dword:00000011\n\"Path\"=\"%AppDir%x\\\\y \\\"q\\\"\"\n";
			try
			{
				RegUtils.ImportSetupData(new MemoryStream(Encoding.UTF8.GetBytes(data)), root);
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(root + @"Modules\{A}"))
				{
					Assert.Equal("Shell", key.GetValue(null));
					Assert.Equal(17, key.GetValue("LoadBehavior"));
					Assert.Equal(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/x\\y \"q\"", key.GetValue("Path"));
				}
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(@"Software\CoreTestsSetup", false);
			}
		}

		// A module the user chose to skip is not loaded (no error dialog), /reset clears the flag.
		[Fact]
		public void SkippedModuleIsNotLoadedUntilReset()
		{
			Guid id = Guid.NewGuid();
			string userKey = Root + @"Modules\" + id.ToString("B");
			try
			{
				// The entry names an assembly and class that don't exist, so with the Skip flag
				// set LoadModule is expected to give null.
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Root + @"Modules\" + id.ToString("B")))
				{
					key.SetValue("Assembly", "NoSuchAssembly");
					key.SetValue("Class", "NoSuchModule");
				}
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(userKey))
					key.SetValue("Skip", "True");
				ModuleManager modules = app.Invoke(() => new ModuleManager());
				Assert.Null(app.Invoke(() => modules.LoadModule(id)));
				// The reset writes "False" into the user key rather than deleting the value, as
				// the check below expects.
				app.Invoke(() => modules.ResetSkipFlags());
				app.Invoke(() => modules.Unload());
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(userKey))
					Assert.Equal("False", key.GetValue("Skip"));
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(Root + @"Modules\" + id.ToString("B"), false);
				Registry.CurrentUser.DeleteSubKeyTree(userKey, false);
			}
		}

		// An unexpected error writes the report file with the error and the product and shows
		// the report dialog.
		[Fact]
		public void UnexpectedErrorWritesReport()
		{
			// The report goes to this fixed name in the user's application data folder.
			string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), UnexpectedError.reportFileName);
			string dialog = null, clipped = "";
			app.Invoke(delegate
			{
				UnexpectedError error = new UnexpectedError(new InvalidOperationException("core test failure"), null, false, false, true);
				// Picks the last open form, records its type and every visible control whose
				// bottom edge falls past the client area, then closes the form so ShowReportForm
				// returns.
				ServiceManager.MarshalingControl.BeginInvoke(new MethodInvoker(delegate
				{
					Form form = Application.OpenForms[Application.OpenForms.Count - 1];
					dialog = form.GetType().Name;
					foreach (Control c in form.Controls)
						if (c.Visible && c.Bottom > form.ClientSize.Height)
							clipped += c.Name + " " + c.Bounds + " outside " + form.ClientSize + "; ";
					form.Close();
				}));
				error.ShowReportForm();
			});
			Assert.Equal("ErrorReportDialog", dialog);
			Assert.Equal("", clipped);
			string report = File.ReadAllText(file);
			Assert.Contains("core test failure", report);
			Assert.Contains(ServiceManager.Shell.ProductInfo.ProductName, report);
			// an in-memory assembly (no code base) and a report path that can't be written don't stop the report
			AppDomain.CurrentDomain.DefineDynamicAssembly(new System.Reflection.AssemblyName("core_dynamic"), System.Reflection.Emit.AssemblyBuilderAccess.Run);
			File.Delete(file);
			// A directory with the report file's name makes writing the report fail; it is removed
			// afterwards so later runs can write the file again.
			Directory.CreateDirectory(file);
			try
			{
				app.Invoke(() => new UnexpectedError(new InvalidOperationException("core test failure"), null, false, false, true));
			}
			finally
			{
				Directory.Delete(file);
			}
		}

		// The trial counts days from the recorded first start; a clock set back or a spoiled
		// record ends it.
		[Fact]
		public void TrialCountsDaysFromFirstStart()
		{
			IProductInfo info = ServiceManager.Shell.ProductInfo;
			// The per-user key whose InstallDate the trial is expected to read, built from the
			// company name and product folder name.
			string key = string.Format(@"HKEY_CURRENT_USER\Software\{0}\{1}", info.CompanyName, info.ProductFolderName);
			object saved = Registry.GetValue(key, "InstallDate", null);
			try
			{
				Registry.SetValue(key, "InstallDate", DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
				// Trial packs the trial length into the high 16 bits and the days left into the
				// low 16: a first start 10 days ago gives (30 << 16) | 20 = 1966100.
				Assert.Equal((30 << 16) | 20, info.Trial);
				// A start 3 days ahead, as with a clock set back, an unreadable date and one 40
				// days past all leave 0 days; only the low half is checked.
				Registry.SetValue(key, "InstallDate", DateTime.Today.AddDays(3).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
				Assert.Equal(0, info.Trial & 0xFFFF);
				Registry.SetValue(key, "InstallDate", "spoiled");
				Assert.Equal(0, info.Trial & 0xFFFF);
				Registry.SetValue(key, "InstallDate", DateTime.Today.AddDays(-40).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
				Assert.Equal(0, info.Trial & 0xFFFF);
			}
			finally
			{
				// With no earlier value, today's date is written, so the key is left holding a
				// fresh start.
				Registry.SetValue(key, "InstallDate", saved ?? DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
			}
		}

		// Help > About shows the product's name and addresses.
		[Fact]
		public void HelpAboutShowsProduct()
		{
			string caption = null;
			bool hasWebAddress = false;
			app.Invoke(delegate
			{
				// Expected to find the About form last in OpenForms, read its caption, look for a
				// control showing the web address, then close it.
				ServiceManager.MarshalingControl.BeginInvoke(new MethodInvoker(delegate
				{
					Form about = Application.OpenForms[Application.OpenForms.Count - 1];
					caption = about.Text;
					foreach (Control control in about.Controls)
						hasWebAddress |= control.Text == ServiceManager.Shell.ProductInfo.WebAddress;
					about.Close();
				}));
				ServiceManager.Commands.InvokeCommand("About", "QueryBuilder", null);
			});
			Assert.Equal(ServiceManager.Shell.ProductInfo.ProductName, caption);
			Assert.True(hasWebAddress);
		}

		// The splash shows the whole picture (no frame cuts off its last line) in a bitmap
		// format Mono can draw on the screen.
		[Fact]
		public void SplashShowsWholePicture()
		{
			app.Invoke(delegate
			{
				SplashForm.Show(ServiceManager.Shell.ProductInfo);
				try
				{
					Form splash = Application.OpenForms["SplashForm"];
					Image picture = ((PictureBox)splash.Controls[0]).Image;
					// Equal sizes leave no row of the picture outside the client area.
					Assert.Equal(picture.Size, splash.ClientSize);
					Assert.Equal(System.Drawing.Imaging.PixelFormat.Format32bppArgb, picture.PixelFormat);
				}
				finally
				{
					SplashForm.Hide();
				}
			});
		}

		// Paths given to the export and formatting wizards: each wrong path gives its own answer.
		[Fact]
		public void ValidatePathTellsWhatIsWrong()
		{
			// GetTempFileName creates an empty file, giving a path that exists for the
			// FileMustNotExist cases.
			string existing = Path.GetTempFileName();
			try
			{
				// The folder no_dir_core is never created, so the directory part of this path is
				// wrong.
				string path = Path.Combine(Path.GetTempPath(), "no_dir_core", "a.txt");
				Assert.Equal(ValidatePathResult.InvalidDirectoryName, FileUtils.ValidatePath(ref path, null, ValidatePathOptions.AcceptFileName));
				path = Path.Combine(Path.GetTempPath(), "a?b.txt");
				Assert.Equal(ValidatePathResult.InvalidFilename, FileUtils.ValidatePath(ref path, null, ValidatePathOptions.AcceptFileName));
				path = Path.Combine(Path.GetTempPath(), "missing_core.txt");
				Assert.Equal(ValidatePathResult.FileNotExists, FileUtils.ValidatePath(ref path, null, ValidatePathOptions.None));
				path = existing;
				// With FileMustNotExist an existing file raises a question answered from
				// app.Answer: false gives Declined, true AcceptedWithQuestion.
				app.Answer = false;
				Assert.Equal(ValidatePathResult.Declined, app.Invoke(() => FileUtils.ValidatePath(ref path, null, ValidatePathOptions.FileMustNotExist)));
				app.Answer = true;
				Assert.Equal(ValidatePathResult.AcceptedWithQuestion, app.Invoke(() => FileUtils.ValidatePath(ref path, null, ValidatePathOptions.FileMustNotExist)));
			}
			finally
			{
				app.Answer = true;
				File.Delete(existing);
			}
		}

		// Help > Feedback hands the feedback address to the system's opener (xdg-open on Unix).
		[Fact]
		public void FeedbackGoesToTheOpener()
		{
			string dir = Path.Combine(Path.GetTempPath(), "core_opener_" + Guid.NewGuid().ToString("N"));
			string record = Path.Combine(dir, "arg");
			string path = Environment.GetEnvironmentVariable("PATH");
			Directory.CreateDirectory(dir);
			// The script writes its first argument to a .tmp file and renames it, so the record
			// appears only when complete.
			File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + record + ".tmp && mv " + record + ".tmp " + record + "\n");
			try
			{
				System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
				// Putting the folder first in PATH makes this script the opener found; PATH is
				// process-wide, so the finally block restores it.
				Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
				app.Invoke(() => ServiceManager.Commands.InvokeCommand("Feedback", "QueryBuilder", null));
				for (int i = 0; i < 50 && !File.Exists(record); i++)
					System.Threading.Thread.Sleep(100);
				Assert.Empty(app.Errors);
				Assert.Equal(ServiceManager.Shell.ProductInfo.Feedback, File.ReadAllText(record).Trim());
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
				Directory.Delete(dir, true);
			}
		}

		// Message boxes carry the product's title.
		[Fact]
		public void MessageBoxesCarryTheProductTitle()
		{
			Assert.Equal(ServiceManager.Shell.ProductInfo.ProductName, app.Invoke(() => new MessageService().DefaultCaption));
		}
	}
}
