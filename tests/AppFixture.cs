using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.App;
using Devart.SytaTor.App.QueryBuilder;
using Xunit;

namespace QueryBuilder.Tests
{
	/// <summary>
	/// The program's framework brought up in-process as AppShell.Run does it (shell, services,
	/// UI cache, modules, main form with the default layout and the command handlers), without
	/// Application.Run: the UI runs on its own thread and tests reach it through Invoke.
	/// Errors handed to ServiceManager.HandleException are collected in Errors, messages in
	/// Messages (questions are answered by Answer), so nothing waits for a user.
	/// Use it with [Collection("App")] and a constructor parameter AppFixture.
	/// </summary>
	public sealed class AppFixture : IDisposable
	{
		private readonly Thread uiThread;
		private TestShell shell;
		private Exception startError;

		public readonly List<Exception> Errors = new List<Exception>();
		public readonly List<string> Messages = new List<string>();
		public bool Answer = true;

		public AppFixture()
		{
			ManualResetEvent ready = new ManualResetEvent(false);
			uiThread = new Thread(delegate()
			{
				try
				{
					shell = new TestShell(this);
					shell.Bring();
				}
				catch (Exception e)
				{
					startError = e;
				}
				ready.Set();
				if (startError == null)
					Application.Run();
			});
			uiThread.SetApartmentState(ApartmentState.STA);
			uiThread.IsBackground = true;
			uiThread.Start();
			ready.WaitOne();
			if (startError != null)
				throw new InvalidOperationException("The program did not start.", startError);
		}

		/// <summary>
		/// The main window (shown).
		/// </summary>
		public Form MainForm
		{
			get { return shell.MainForm; }
		}

		/// <summary>
		/// Runs the action on the UI thread; its exception is rethrown here.
		/// </summary>
		public void Invoke(Action action)
		{
			Exception error = null;
			ServiceManager.MarshalingControl.Invoke(new MethodInvoker(delegate
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					error = e;
				}
			}));
			if (error != null)
				throw new InvalidOperationException(error.Message, error);
		}

		public T Invoke<T>(Func<T> function)
		{
			T result = default(T);
			Invoke(delegate { result = function(); });
			return result;
		}

		/// <summary>
		/// Lets the UI thread process its pending messages (idle updates, posted calls).
		/// </summary>
		public void DoEvents()
		{
			Invoke(delegate { Application.DoEvents(); });
		}

		/// <summary>
		/// Closes the program; gives up after 10 s (a left-over modal prompt must not hang the run).
		/// </summary>
		public void Dispose()
		{
			IAsyncResult result = ServiceManager.MarshalingControl.BeginInvoke(new MethodInvoker(delegate
			{
				try
				{
					shell.MainForm.Close();
					shell.Dispose();
				}
				finally
				{
					Application.ExitThread();
				}
			}));
			result.AsyncWaitHandle.WaitOne(10000);
		}

		private sealed class TestShell : AppShell
		{
			private readonly AppFixture fixture;
			public Form MainForm;

			public TestShell(AppFixture fixture)
				: base(new QueryBuilderProductInfo())
			{
				this.fixture = fixture;
			}

			public void Bring()
			{
				ServiceManager.HandleExceptionDelegate = delegate(object sender, Exception e) { lock (fixture.Errors) fixture.Errors.Add(e); };
				ServiceManager.RegisterCreator(typeof(IMessageService).GUID, delegate { return new TestMessages(fixture); });
				ServiceManager.RegisterService(typeof(IMainForm).GUID, typeof(Shell).GUID);
				LoadUICache();
				InitializeCoreSettings();
				MainForm = (Form)ServiceManager.GetService(typeof(IMainForm));
				InitializeBaseServices();
				((ModuleManager)ServiceManager.Modules).LoadStartupModules();
				MainForm.CreateControl();
				AppLayoutManager.LoadDefaultLayout();
				RegisterCommandHandlers();
				MainForm.Show();
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Records the messages instead of showing them; questions get the fixture's Answer.
		/// </summary>
		private sealed class TestMessages : IMessageService
		{
			private readonly AppFixture fixture;

			public TestMessages(AppFixture fixture)
			{
				this.fixture = fixture;
			}

			private bool Record(string text)
			{
				lock (fixture.Messages)
					fixture.Messages.Add(text);
				return fixture.Answer;
			}

			private static string Format(string format, object[] args)
			{
				return args == null || args.Length == 0 ? format : string.Format(format, args);
			}

			public string DefaultCaption { get { return "Test"; } }
			public bool AskQuestion(IWin32Window owner, string question) { return Record(question); }
			public bool AskQuestion(IWin32Window owner, string question, string caption) { return Record(question); }
			public bool AskQuestion(IWin32Window owner, string caption, string format, params object[] args) { return Record(Format(format, args)); }
			public bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args) { return Record(Format(format, args)); }
			public int ShowCustomMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon) { Record(message); return defaultButton; }
			public int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon) { Record(message); return defaultButton; }
			public void ShowError(IWin32Window owner, Exception ex) { Record(ex.Message); }
			public void ShowError(IWin32Window owner, string message) { Record(message); }
			public void ShowError(IWin32Window owner, string format, params object[] args) { Record(Format(format, args)); }
			public void ShowMessage(IWin32Window owner, string message) { Record(message); }
			public void ShowMessage(IWin32Window owner, string message, string caption) { Record(message); }
			public void ShowMessage(IWin32Window owner, string caption, string format, params object[] args) { Record(Format(format, args)); }
			public void ShowMessageFormatted(IWin32Window owner, string format, params object[] args) { Record(Format(format, args)); }
			public void ShowWarning(IWin32Window owner, string message) { Record(message); }
			public void ShowWarning(IWin32Window owner, string format, params object[] args) { Record(Format(format, args)); }
		}
	}

	[CollectionDefinition("App")]
	public class AppCollection : ICollectionFixture<AppFixture>
	{
	}
}
