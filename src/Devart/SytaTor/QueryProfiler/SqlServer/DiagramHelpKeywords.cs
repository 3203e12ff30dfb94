/*
 * Registers the diagram help keywords with the shared help tables. One table maps keywords to
 * numeric ids and the other maps them to web page names. This runs from the static constructor and
 * is skipped when a shell exists and its IdeType is not the default.
 */
using Devart.Diagram;
using System.Collections;
using System.Drawing.Design;
using Devart.Shell.Common;
using Devart.Shell;

namespace Devart.SytaTor.QueryProfiler.SqlServer
{
	internal class DiagramHelpKeywords
	{
		public static readonly string PageOptionsKeyword = "Devart.SytaTor.Options.DatabaseDiagram.Page";
		public static readonly string PrintOptionsKeyword = "Devart.SytaTor.Options.DatabaseDiagram.Print";
		public static readonly string ExportDiagramKeyword = "Devart.SytaTor.ExportDiagram";
		public static readonly string VirtualRelationManagerKeyword = "Devart.SytaTor.DatabaseDiagram.VirtualRelationManager";
		public static readonly string DiagramOverviewKeyword = "Devart.SytaTor.Diagram.DiagramOverview";
		/// <summary>
		/// Runs once, before any static member of the class is first used.
		/// </summary>
		static DiagramHelpKeywords()
		{
			if ((ServiceManager.Shell != null) && (ServiceManager.Shell.IdeType != default(IdeType)))
				return;
			// The page and print option keywords get no numeric entry here. Only the web table
			// lists all five keywords.
			Hashtable keywordList = new Hashtable();
			keywordList.Add(DiagramHelpKeywords.ExportDiagramKeyword, 462);
			keywordList.Add(DiagramHelpKeywords.VirtualRelationManagerKeyword, 484);
			keywordList.Add(DiagramHelpKeywords.DiagramOverviewKeyword, 488);
			CommonHelpKeywords.AddKeywordTable(keywordList);
			AddWebKeywords();
		}
		private static void AddWebKeywords()
		{
			var webKeywordsTable = new System.Collections.Generic.Dictionary<string, string>();
			webKeywordsTable.Add(DiagramHelpKeywords.PageOptionsKeyword, "Page_Database_Diagram_Options_Dialog_Box");
			webKeywordsTable.Add(DiagramHelpKeywords.PrintOptionsKeyword, "Print_Database_Diagram_Options_Dialog_Box");
			// The export keyword maps to a marker holding its own keyword instead of a page name.
			webKeywordsTable.Add(DiagramHelpKeywords.ExportDiagramKeyword, "NoWebPageFound:keyword=Devart.SytaTor.ExportDiagram");
			webKeywordsTable.Add(DiagramHelpKeywords.VirtualRelationManagerKeyword, "Virtual_Relation_Manager_Window");
			webKeywordsTable.Add(DiagramHelpKeywords.DiagramOverviewKeyword, "Diagram_Overview_Window");

			CommonHelpKeywords.AddWebKeywordTable(webKeywordsTable);
		}
	}
}
