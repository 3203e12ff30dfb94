using System;
using System.Collections;

namespace Devart.SytaTor.Utils
{
	/// <summary>
	/// Orders objects by their ToString text, ignoring case.
	/// </summary>
	public class ObjectToStringComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			return string.Compare(Convert.ToString(x), Convert.ToString(y), StringComparison.CurrentCultureIgnoreCase);
		}
	}
}
