using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using Devart.SytaTor.CodeTemplates;
using VelneNo.Syntax;

namespace Devart.SytaTor
{
	/// <summary>
	/// The language service of SQL documents. Its sources give the editor the code templates of the
	/// document's provider; nothing parses or colors the text.
	/// </summary>
	public class SqlLanguageService : ILanguageService, ISyntaxSchema
	{
		private ICodeFormatter formatter;

		public ICodeFormatter Formatter
		{
			get
			{
				if (formatter == null)
					formatter = CreateFormatter();
				return formatter;
			}
		}

		public ISyntaxSchema SyntaxSchema
		{
			get { return this; }
		}

		public ISource CreateSource()
		{
			return new SqlSource(this);
		}

		public ICodeFormatter CreateFormatter()
		{
			return new SqlFormatter();
		}

		public bool GetIsSignifier(char c, int state, int style)
		{
			return false;
		}
	}

	internal class SqlSource : ISource, IDisposable
	{
		private ILanguageService languageService;
		private SyntaxParser lexer = new SyntaxParser();

		public SqlSource(ILanguageService languageService)
		{
			this.languageService = languageService;
		}

		public ILanguageService LanguageService
		{
			get { return languageService; }
		}

		public object Lexer
		{
			get { return lexer; }
		}

		public string Moniker
		{
			get { return Editor != null && Editor.Document != null ? Editor.Document.Moniker : null; }
		}

		public bool IsDirty { get; set; }
		public ITextEditor Editor { get; set; }

		public ICodeNavigationBarProvider CodeNavigationBarProvider
		{
			get { return null; }
		}

		public IEnumerable Contours
		{
			get { return new IOutlineNode[0]; }
		}

		public void Parse(ParseRequest request)
		{
			IsDirty = false;
		}

		/// <summary>
		/// The templates whose shortcut is the word (or words) before the position, which then moves
		/// to the start of the shortcut; all templates of the provider when no word is before it.
		/// </summary>
		public IList<ICodeTemplate> GetCodeTemplates(ref Point startPosition)
		{
			ICodeTemplateManager manager = ServiceManager.GetService(typeof(ICodeTemplateManager)) as ICodeTemplateManager;
			IConnectable document = Editor != null ? Editor.Document as IConnectable : null;
			if (manager == null || document == null)
				return null;
			string line = Editor.GetLine(startPosition.Y).Substring(0, startPosition.X);
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			List<ICodeTemplate> templates = new List<ICodeTemplate>();
			if (words.Length == 0)
			{
				CodeTemplateHierarchy hierarchy = manager[document.Provider] as CodeTemplateHierarchy;
				if (hierarchy != null)
					AddTemplates(hierarchy.RootTemplateCollection, templates);
				return templates.Count > 0 ? templates : null;
			}
			int matchCount;
			object found = manager.FindTemplateByShortcut(document.Provider, words, out matchCount);
			if (found is ICodeTemplate)
				templates.Add((ICodeTemplate)found);
			else if (found is IList)
				foreach (ICodeTemplate template in (IList)found)
					templates.Add(template);
			if (templates.Count == 0)
				return null;
			int start = line.Length;
			for (int i = 0; i < matchCount; i++)
				start = line.LastIndexOf(words[words.Length - 1 - i], start - 1, StringComparison.Ordinal);
			startPosition.X = start;
			return templates;
		}

		public string GetText(Point position, TextAction action, out TextSpan span)
		{
			span = null;
			return null;
		}

		public void Dispose()
		{
			Editor = null;
		}

		private static void AddTemplates(IList nodes, List<ICodeTemplate> templates)
		{
			foreach (object node in nodes)
			{
				if (node is CodeTemplateNode)
					templates.Add(((CodeTemplateNode)node).Template);
				else if (node is IList)
					AddTemplates((IList)node, templates);
			}
		}
	}

	/// <summary>
	/// Starts each main clause of a statement on a line of its own, with its keywords in upper case;
	/// quoted text and comments are kept as they are.
	/// </summary>
	internal class SqlFormatter : ICodeFormatter
	{
		private static readonly Regex Tokens = new Regex(@"'(?:[^']|'')*'|""(?:[^""]|"""")*""|`[^`]*`|--[^\n]*|/\*.*?\*/|\b(?<clause>select|from|where|group\s+by|order\s+by|having|limit|union(?:\s+all)?|insert\s+into|values|update|set|delete\s+from|(?:inner\s+|left\s+|right\s+|cross\s+)?join)\b",
			RegexOptions.IgnoreCase | RegexOptions.Singleline);

		public string FormatText(string text)
		{
			string result = Tokens.Replace(text, delegate(Match match)
			{
				if (!match.Groups["clause"].Success)
					return match.Value;
				return Environment.NewLine + Regex.Replace(match.Value.ToUpperInvariant(), @"\s+", " ");
			});
			return Regex.Replace(result, @"[ \t]*(\r?\n)[ \t]*", "$1").Trim();
		}

		/// <summary>
		/// Formats the statement from the position up to the caret (or its first ';') as FormatText
		/// does, in one undo step; the line break and indent before the caret stay.
		/// </summary>
		public void FormatStatement(ITextEditor editor, Point position)
		{
			Point caret = editor.CaretPosition;
			if (caret.Y < position.Y || caret.Y == position.Y && caret.X <= position.X)
				return;
			string text = editor.GetText(Rectangle.FromLTRB(position.X, position.Y, caret.X, caret.Y));
			int semicolon = text.IndexOf(';');
			string statement = (semicolon < 0 ? text : text.Substring(0, semicolon + 1)).TrimEnd();
			string formatted = FormatText(statement);
			if (formatted == statement)
				return;
			string[] lines = statement.Split('\n');
			editor.ReplaceText(position, new Point((lines.Length == 1 ? position.X : 0) + lines[lines.Length - 1].Length, position.Y + lines.Length - 1), formatted);
			editor.CaretPosition = new Point(caret.X, caret.Y + formatted.Split('\n').Length - lines.Length);
		}
	}
}
