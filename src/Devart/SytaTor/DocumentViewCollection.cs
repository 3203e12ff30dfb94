/*
 * Stores document views in a list, looked up by position or by name.
 */
using System.Collections;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public class DocumentViewCollection : CollectionBase, IDocumentViewCollection
	{
		public IDocumentView this[int index]
		{
			get { return (IDocumentView)this.List[index]; }
		}

		public IDocumentView this[string name]
		{
			get
			{
				// A linear scan that returns the first view whose Name matches exactly, or null if
				// none does; Add accepts duplicate names, and later duplicates can never be found
				// this way.
				foreach(IDocumentView view in this.List)
				{
					if (view.Name == name)
						return view;
				}
				return null;
			}
		}
	
		public int Add(IDocumentView view)
		{
			return this.List.Add(view);
		}
	}
}
