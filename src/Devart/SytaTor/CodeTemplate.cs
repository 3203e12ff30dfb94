using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using VelneNo.Syntax;

namespace Devart.SytaTor
{
	public interface ICodeTemplate : ICodeSnippet
	{
		string Title { get; }
		bool IsValid { get; }
		void Load(bool forceValidation);
	}

	public interface ICodeTemplateHierarchy
	{
		/// <summary>
		/// The template (or list of templates) whose shortcut words match the keywords.
		/// </summary>
		object FindSnippetByShortcut(IList<string> keywords, out int matchCount);
	}

	[Guid("5D2C8E4A-7B1F-4C93-A6E0-3F9B8D12C7A5")]
	public interface ICodeTemplateManager
	{
		ICodeTemplateHierarchy this[Guid provider] { get; }
		ICodeTemplate CreateTemplate(string filePath);
		object FindTemplateByShortcut(Guid provider, IList<string> keywords, out int matchCount);
	}

	/// <summary>
	/// A code template read from a .snippet file (the code snippet XML format: Header with Title,
	/// Shortcut, Description, Author, HelpUrl and SnippetTypes; Snippet with Declarations of
	/// literals and the Code).
	/// </summary>
	public class CodeTemplate : ICodeTemplate
	{
		private bool loaded;
		private bool isValid;
		private CodeSnippetDeclarations declarations = new CodeSnippetDeclarations();

		public CodeTemplate(string path)
		{
			Path = path;
		}

		public string Path { get; set; }
		public string Title { get; set; }
		public string Shortcut { get; set; }
		public string Description { get; set; }
		public string Author { get; set; }
		public string HelpUrl { get; set; }
		public string Format { get; set; }
		/// <summary>
		/// The snippet types, comma separated.
		/// </summary>
		public string CodeTypes { get; set; }
		public string Code { get; set; }

		public CodeSnippetDeclarations Declarations
		{
			get { return declarations; }
		}

		public bool IsValid
		{
			get { return isValid; }
		}

		/// <summary>
		/// Reads the file once, or again with forceValidation; an unreadable file makes the
		/// template invalid.
		/// </summary>
		public void Load(bool forceValidation)
		{
			if (loaded && !forceValidation)
				return;
			loaded = true;
			isValid = false;
			if (string.IsNullOrEmpty(Path) || !File.Exists(Path))
				return;
			try
			{
				XmlDocument document = new XmlDocument();
				document.Load(Path);
				XmlElement snippet = document.GetElementsByTagName("CodeSnippet")[0] as XmlElement;
				if (snippet == null)
					return;
				Format = snippet.GetAttribute("Format");
				Title = Read(snippet, "Title");
				Shortcut = Read(snippet, "Shortcut");
				Description = Read(snippet, "Description");
				Author = Read(snippet, "Author");
				HelpUrl = Read(snippet, "HelpUrl");
				List<string> types = new List<string>();
				foreach (XmlNode type in snippet.GetElementsByTagName("SnippetType"))
					types.Add(type.InnerText);
				CodeTypes = string.Join(",", types.ToArray());
				declarations.Clear();
				XmlNodeList literals = snippet.GetElementsByTagName("Literal");
				if (literals.Count > 0)
				{
					CodeSnippetDeclaration declaration = declarations.AddDeclaration();
					foreach (XmlElement element in literals)
					{
						CodeSnippetLiteral literal = new CodeSnippetLiteral();
						literal.ID = Read(element, "ID");
						literal.Default = Read(element, "Default");
						declaration.Literals.Add(literal);
					}
				}
				XmlNode code = snippet.GetElementsByTagName("Code")[0];
				if (code == null)
					return;
				Code = code.InnerText;
				isValid = true;
			}
			catch (XmlException)
			{
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		public override string ToString()
		{
			return Title;
		}

				private static string Read(XmlElement parent, string name)
		{
			XmlNode node = parent.GetElementsByTagName(name)[0];
			return node != null ? node.InnerText : string.Empty;
		}
	}
}
