using System;
using System.Collections.Generic;

namespace Devart.SytaTor
{
	/// <summary>
	/// Creates the help contexts that editors and windows fill with their F1 keywords.
	/// </summary>
	public class HelpService : IHelpService
	{
		public IHelpContext CreateEmptyHelpContext()
		{
			return new HelpContext();
		}

		private class HelpContext : IHelpContext
		{
			private List<HelpKeyword> keywords = new List<HelpKeyword>();
			private List<IHelpContext> subContexts = new List<IHelpContext>();
			private bool isDirty;

			public IList<HelpKeyword> Keywords { get { return keywords; } }
			public IList<IHelpContext> SubContexts { get { return subContexts; } }
			public bool IsDirty { get { return isDirty; } set { isDirty = value; } }
		}
	}
}
