namespace Devart.SytaTor
{
	/// <summary>
	/// The strings of the TextSR resources.
	/// </summary>
	internal class TextSR
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("Devart.SytaTor.TextSR", typeof(TextSR).Assembly);
				return resourceMan;
			}
		}

		internal static string AutoCompletionAction { get { return ResourceManager.GetString("AutoCompletionAction"); } }
		internal static string ChangeCaseAction { get { return ResourceManager.GetString("ChangeCaseAction"); } }
		internal static string CommentBlockAction { get { return ResourceManager.GetString("CommentBlockAction"); } }
		internal static string DecreaseIndentAction { get { return ResourceManager.GetString("DecreaseIndentAction"); } }
		internal static string EnterValidValue { get { return ResourceManager.GetString("EnterValidValue"); } }
		internal static string FindReplaceControl_ChooseFolderHint { get { return ResourceManager.GetString("FindReplaceControl_ChooseFolderHint"); } }
		internal static string FindReplaceControl_PatternListFindHint { get { return ResourceManager.GetString("FindReplaceControl_PatternListFindHint"); } }
		internal static string FindReplaceControl_PatternListReplaceHint { get { return ResourceManager.GetString("FindReplaceControl_PatternListReplaceHint"); } }
		internal static string IncreaseIndentAction { get { return ResourceManager.GetString("IncreaseIndentAction"); } }
		internal static string UncommentBlockAction { get { return ResourceManager.GetString("UncommentBlockAction"); } }
		internal static string UndoActionBreak { get { return ResourceManager.GetString("UndoActionBreak"); } }
		internal static string UndoActionDelete { get { return ResourceManager.GetString("UndoActionDelete"); } }
		internal static string UndoActionDeleteBlock { get { return ResourceManager.GetString("UndoActionDeleteBlock"); } }
		internal static string UndoActionInsert { get { return ResourceManager.GetString("UndoActionInsert"); } }
		internal static string UndoActionInsertBlock { get { return ResourceManager.GetString("UndoActionInsertBlock"); } }
		internal static string UndoActionUnbreak { get { return ResourceManager.GetString("UndoActionUnbreak"); } }
	}
}
