using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	public enum ParseRequest
	{
		Optimized,
		Continue
	}

	/// <summary>
	/// What a text is asked about in ISource.GetText.
	/// </summary>
	public enum TextAction
	{
		InfoTip
	}

	/// <summary>
	/// A document's text as its language service sees it: parsing, templates, quick info and
	/// statement contours for an editor.
	/// </summary>
	public interface ISource
	{
		ILanguageService LanguageService { get; }
		object Lexer { get; }
		string Moniker { get; }
		bool IsDirty { get; set; }
		ITextEditor Editor { get; set; }
		ICodeNavigationBarProvider CodeNavigationBarProvider { get; }
		/// <summary>
		/// The outlines of the statements to draw around.
		/// </summary>
		IEnumerable Contours { get; }
		void Parse(ParseRequest request);
		IList<ICodeTemplate> GetCodeTemplates(ref Point startPosition);
		string GetText(Point position, TextAction action, out TextSpan span);
	}

	public interface ILanguageService
	{
		ICodeFormatter Formatter { get; }
		ISyntaxSchema SyntaxSchema { get; }
		ISource CreateSource();
		ICodeFormatter CreateFormatter();
	}

	public interface ICodeFormatter
	{
		string FormatText(string text);
		void FormatStatement(ITextEditor editor, Point position);
	}

	public interface ISyntaxSchema
	{
		bool GetIsSignifier(char c, int state, int style);
	}

	public interface IOutlineNode
	{
		TextSpan Range { get; }
	}

	/// <summary>
	/// Fills the object and member lists of the navigation bar.
	/// </summary>
	public interface ICodeNavigationBarProvider : IDisposable
	{
		ImageList ImageList { get; }
		IDeclarationList GetItems(int level);
		int GetSelectedIndex(int level);
		string FormatItemText(int level, IDeclaration declaration);
		void Synchronize(Point position);
		event EventHandler SynchRequired;
	}

	public interface IDeclaration
	{
		int ImageIndex { get; }
		IDeclarationScope Scope { get; }
	}

	public interface IDeclarationScope
	{
		IDeclarationScope RootScope { get; }
		void Navigate(IDeclaration declaration);
	}

	public interface IDeclarationList : IEnumerable
	{
	}

	public interface IDebugDocument
	{
		bool Debuggable { get; }
	}

	/// <summary>
	/// The syntax tree of an SQL parser.
	/// </summary>
	public class SqlSyntaxTree
	{
		/// <summary>
		/// Parse only the changed statements.
		/// </summary>
		public bool PartialParsing;
	}

	/// <summary>
	/// Completion arguments that carry the templates offered for a shortcut.
	/// </summary>
	public class CustomCompletionArgs : VelneNo.Editor.CodeCompletionArgs
	{
		public IList<ICodeTemplate> Templates;
	}
}
