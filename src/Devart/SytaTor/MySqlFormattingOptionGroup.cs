/*
 * Adds one boolean formatting option, NewLinesLimitInSelect, readable by name through GetValue,
 * and passes every other name to the base group.
 */
using System.ComponentModel;

namespace Devart.SytaTor
{
	public class MySqlFormattingOptionGroup : FormattingOptionGroup
	{
		public override object GetValue(string optionName)
		{
			string text = optionName;
			string signature = text;
			// Only this exact, case-sensitive name matches; null or any other name goes to the
			// base lookup.
			if (text != null && signature == "NewLinesLimitInSelect") {
				return NewLinesLimitInSelect;
			}
			return base.GetValue(optionName);
		}

		/// <summary>
		/// Both the initializer and DefaultValue give true.
		/// </summary>
		[Category("NewLines")]
		[System.ComponentModel.DefaultValue(true)]
		[Persistent]
		[StringResource(typeof(SR), "OptionNewLinesLimitInSelect")]
		[Group(typeof(SR), "OptionCategorySelectClauses[30]", 7)]
		public bool NewLinesLimitInSelect = true;
	}
}
