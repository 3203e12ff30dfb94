using System;
using System.Xml;

namespace Devart.SytaTor.Utils
{
	public static class XmlHelper
	{
		/// <summary>
		/// Moves to the next element and checks it is the start (or, with endTag, the end) of the
		/// named element; throws XmlException otherwise.
		/// </summary>
		public static void CheckTag(XmlReader reader, string name, bool endTag)
		{
			reader.MoveToContent();
			XmlNodeType expected = endTag ? XmlNodeType.EndElement : XmlNodeType.Element;
			if (reader.NodeType != expected || reader.Name != name)
				throw new XmlException(string.Format("Element {0}{1} expected.", endTag ? "/" : string.Empty, name));
		}
	}
}
