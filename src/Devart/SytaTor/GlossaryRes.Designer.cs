namespace Devart.SytaTor
{
	/// <summary>
	/// The strings of the GlossaryRes resources.
	/// </summary>
	internal class GlossaryRes
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("Devart.SytaTor.GlossaryRes", typeof(GlossaryRes).Assembly);
				return resourceMan;
			}
		}

		internal static string AbortButton { get { return ResourceManager.GetString("AbortButton"); } }
		internal static string AddButton { get { return ResourceManager.GetString("AddButton"); } }
		internal static string Alpha { get { return ResourceManager.GetString("Alpha"); } }
		internal static string AnyFileFilter { get { return ResourceManager.GetString("AnyFileFilter"); } }
		internal static string Beta { get { return ResourceManager.GetString("Beta"); } }
		internal static string CancelButton { get { return ResourceManager.GetString("CancelButton"); } }
		internal static string CloseButton { get { return ResourceManager.GetString("CloseButton"); } }
		internal static string Column { get { return ResourceManager.GetString("Column"); } }
		internal static string Commit { get { return ResourceManager.GetString("Commit"); } }
		internal static string CreateButton { get { return ResourceManager.GetString("CreateButton"); } }
		internal static string Data { get { return ResourceManager.GetString("Data"); } }
		internal static string Debugging { get { return ResourceManager.GetString("Debugging"); } }
		internal static string Empty { get { return ResourceManager.GetString("Empty"); } }
		internal static string FinishBtnText { get { return ResourceManager.GetString("FinishBtnText"); } }
		internal static string GenericFileFilter { get { return ResourceManager.GetString("GenericFileFilter"); } }
		internal static string IgnoreAllErrors { get { return ResourceManager.GetString("IgnoreAllErrors"); } }
		internal static string IgnoreButton { get { return ResourceManager.GetString("IgnoreButton"); } }
		internal static string Layout { get { return ResourceManager.GetString("Layout"); } }
		internal static string LookInPlaceAllOpenDocuments { get { return ResourceManager.GetString("LookInPlaceAllOpenDocuments"); } }
		internal static string LookInPlaceCurrentDocument { get { return ResourceManager.GetString("LookInPlaceCurrentDocument"); } }
		internal static string LookInPlaceCurrentProject { get { return ResourceManager.GetString("LookInPlaceCurrentProject"); } }
		internal static string LookInPlaceCurrentWindow { get { return ResourceManager.GetString("LookInPlaceCurrentWindow"); } }
		internal static string LookInPlaceSelection { get { return ResourceManager.GetString("LookInPlaceSelection"); } }
		internal static string NoButton { get { return ResourceManager.GetString("NoButton"); } }
		internal static string NoToAllButton { get { return ResourceManager.GetString("NoToAllButton"); } }
		internal static string OkButton { get { return ResourceManager.GetString("OkButton"); } }
		internal static string OverwriteButton { get { return ResourceManager.GetString("OverwriteButton"); } }
		internal static string Plan { get { return ResourceManager.GetString("Plan"); } }
		internal static string Query { get { return ResourceManager.GetString("Query"); } }
		internal static string Ready { get { return ResourceManager.GetString("Ready"); } }
		internal static string RegularExpressions { get { return ResourceManager.GetString("RegularExpressions"); } }
		internal static string RetryButton { get { return ResourceManager.GetString("RetryButton"); } }
		internal static string Rollback { get { return ResourceManager.GetString("Rollback"); } }
		internal static string SaveAsButton { get { return ResourceManager.GetString("SaveAsButton"); } }
		internal static string Sql { get { return ResourceManager.GetString("Sql"); } }
		internal static string SqlFileFilter { get { return ResourceManager.GetString("SqlFileFilter"); } }
		internal static string Text { get { return ResourceManager.GetString("Text"); } }
		internal static string TextFileFilter { get { return ResourceManager.GetString("TextFileFilter"); } }
		internal static string Wildcards { get { return ResourceManager.GetString("Wildcards"); } }
		internal static string XmlFileFilter { get { return ResourceManager.GetString("XmlFileFilter"); } }
		internal static string YesButton { get { return ResourceManager.GetString("YesButton"); } }
		internal static string YesToAllButton { get { return ResourceManager.GetString("YesToAllButton"); } }
	}
}
