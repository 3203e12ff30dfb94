/*
 * Carries the data for one wizard page: its caption, description, help keyword, page Type and id.
 */
namespace Devart.SytaTor.Wizards
{
	using System;
	
	
	
	
	/// <summary>
	/// As a struct with public fields, any copy read from a collection or property changes
	/// separately from the original.
	/// </summary>
	public struct WizardPageInfo
	{
		public string Caption;
		public string Description;
		public string HelpKeyword;
		public Type PageType;
		public string Id;
		
		public WizardPageInfo(string caption, string description, string helpKeyword, Type pageType, string id)
		{
			Caption = caption;
			Description = description;
			HelpKeyword = helpKeyword;
			PageType = pageType;
			Id = id;
		}
	}
}
