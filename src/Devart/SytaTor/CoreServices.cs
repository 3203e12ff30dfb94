/*
 * Declares the service contracts offered to the rest of the program: globals by name, message
 * boxes, the wait cursor, the status bar, a browser, the debugger and help. Each service interface
 * carries a fixed Guid attribute. The help types form a tree, where an IHelpContext holds its
 * keywords and nested contexts, providers hand out their context, and IHelpService makes empty
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	[Guid("8B1E4C2A-9D3F-4A6B-B7E5-0C2D4F6A8B13")]
	public interface IGlobalsService
	{
		object this[string variableName] { get; set; }
	}

	[Guid("2A7F9C4E-6B1D-4E3A-9F08-5D3C1B7E2A46")]
	public interface IMessageService
	{
		string DefaultCaption { get; }
		bool AskQuestion(IWin32Window owner, string question);
		bool AskQuestion(IWin32Window owner, string question, string caption);
		/// <summary>
		/// In this overload the caption comes before the format string, unlike the three-argument
		/// form, where the second string is the question.
		/// </summary>
		bool AskQuestion(IWin32Window owner, string caption, string format, params object[] args);
		bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args);
		int ShowCustomMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon);
		int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon);
		void ShowError(IWin32Window owner, Exception ex);
		void ShowError(IWin32Window owner, string message);
		void ShowError(IWin32Window owner, string format, params object[] args);
		void ShowMessage(IWin32Window owner, string message);
		void ShowMessage(IWin32Window owner, string message, string caption);
		/// <summary>
		/// Here too the caption precedes the format string, as in the matching AskQuestion
		/// overload.
		/// </summary>
		void ShowMessage(IWin32Window owner, string caption, string format, params object[] args);
		void ShowMessageFormatted(IWin32Window owner, string format, params object[] args);
		void ShowWarning(IWin32Window owner, string message);
		void ShowWarning(IWin32Window owner, string format, params object[] args);
	}

	/// <summary>
	/// Shows the wait cursor; Start and Stop calls nest.
	/// </summary>
	[Guid("C4D2E6F8-1A3B-4C5D-8E7F-9A0B1C2D3E4F")]
	public interface IWaitService : IService
	{
		void Start();
		void Start(Cursor waitCursor);
		void Stop();
	}

	[Guid("7E5A3C1B-9F2D-4B8E-A6C4-2D0F8E6B4A19")]
	public interface IStatusBarService
	{
		void SetText(string text);
		void SetText(string text, Color foreColor, Color backColor);
		void SetLineColumnChar(int line, int column, int character);
		Image Animation { get; set; }
	}

	[Guid("9D4B2F6E-3C1A-4E8D-B5F7-1A3C5E7F9B2D")]
	public interface IWebBrowserService
	{
		void ShowBrowser();
		void Navigate(string url);
	}

	[Guid("4F6A8C0E-2B4D-4F6A-8C0E-3D5F7A9C1E3B")]
	public interface IDebuggerService
	{
		bool HasDebugSession { get; }
	}

	#region Help
	public enum HelpKeywordUsage
	{
		F1Keyword,
		Continued
	}

	/// <summary>
	/// Pairs a keyword string with its usage, both fixed at construction and read-only afterwards.
	/// </summary>
	public class HelpKeyword
	{
		private string keyword;
		private HelpKeywordUsage usage;

		public HelpKeyword(string keyword, HelpKeywordUsage usage)
		{
			this.keyword = keyword;
			this.usage = usage;
		}

		public string Keyword { get { return keyword; } }
		public HelpKeywordUsage Usage { get { return usage; } }
	}

	/// <summary>
	/// The help keywords of a place in the UI, with the contexts nested in it.
	/// </summary>
	public interface IHelpContext
	{
		IList<HelpKeyword> Keywords { get; }
		IList<IHelpContext> SubContexts { get; }
		bool IsDirty { get; set; }
	}

	public interface IHelpContextProvider
	{
		IHelpContext HelpContext { get; }
	}

	[Guid("6B8D0F2A-4C6E-4A8B-9D1F-5E7A9B1D3F5C")]
	public interface IHelpService
	{
		IHelpContext CreateEmptyHelpContext();
	}
	#endregion
}
