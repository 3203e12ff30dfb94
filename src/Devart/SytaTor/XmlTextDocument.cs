/*
 * A text document for XML files that starts a new file with an XML declaration and lists the XML
 * save filter before the plain-text one.
 */
using System;
using System.Collections;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public class XmlTextDocument : TextDocument
	{
		public XmlTextDocument(string moniker, IHierarchy hierarchy, INode item, bool isNew)
			: base(moniker, hierarchy, item)
		{
			if (isNew)
			{
				((ITextEditor)Views["Text"].Control).Text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine;
				SetModified(false);
				IsNew = true;
			}
		}

		protected override string EditorType
		{
			get 
			{ 
				// The XML editor is used for any IDE type except "BDS", which gets the plain text
				// editor.
				if (ServiceManager.Shell.IdeType != "BDS")
					return "XmlEditor";
				return base.EditorType;			
			}
		}
				
		public override int ImageId
		{
			get { return 140; }
		}	
		
		public override void GetFormatList(IList formatList, ref int currentFormatIndex)
		{
			base.GetFormatList (formatList, ref currentFormatIndex);

			// The base call has already put the text filter at index 0, so this insert moves it to
			// index 1, and the XML filter becomes the current format.
			formatList.Insert(0, GlossaryRes.XmlFileFilter);
			currentFormatIndex = 0;
		}
	}
}
