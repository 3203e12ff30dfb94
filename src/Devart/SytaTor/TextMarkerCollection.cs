/*
 * Keeps text markers grouped by line. Each element of the inner list is the list of markers on one
 * line, and these lists stay sorted by line so that a binary search on a line number finds them.
 * Public Add only vets a new marker and passes it to the editor context. The internal Add, Remove
 * and UpdateMarker change the lists. Events are raised with the editor control as sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Devart.SytaTor
{
	internal class TextMarkerCollection : CollectionBase, ITextMarkerCollection
	{
		#region Internal types

		/// <summary>
		/// Compares a per-line list (x) with a boxed line number (y) by the Top of the list's first
		/// marker, so no stored list may be empty.
		/// </summary>
		private class CollectionItemsComparer : IComparer
		{
			#region IComparer Members

			public int Compare(object x, object y)
			{
				TextMarker marker = (TextMarker)((IList)x)[0];
				int lineNumber = (int)y;
				return marker.TextSpan.Top - lineNumber;

			}
			#endregion IComparer Members
		}

		#endregion Internal types

		#region Members

		private CollectionItemsComparer _collectionComparer;
		private TextEditorControl _textEditor;
		private TextMarkerEventHandler _textMarkerAdded;
		private TextMarkerEventHandler _textMarkerAdding;
		private TextMarkerEventHandler _textMarkerChanged;
		private TextMarkerEventHandler _textMarkerDeleted;
		#endregion Members

		#region Constructor

		public TextMarkerCollection(TextEditorControl textEditor)
		{
			_textEditor = textEditor;
			_collectionComparer = new CollectionItemsComparer();
		}
		#endregion Constructor

		#region Internal Methods

		internal IList<ITextMarker> GetMarkers(int line)
		{
			int idx = InnerList.BinarySearch(line, _collectionComparer);
			if (idx < 0)
				return null;

			return (List<ITextMarker>)List[idx];
		}

		internal void Add(TextMarker textMarker)
		{
			AddToInternalList(textMarker, textMarker.TextSpan.Y);
		}

		internal void Remove(TextMarker textMarker)
		{
			// Repeated removal does nothing, because the marker is flagged invalid before it
			// leaves the lists.
			if (!textMarker.IsValid)
				return;
			textMarker.IsValid = false;
			RemoveCore(textMarker);
		}

		internal void UpdateMarker(TextMarker textMarker, int newLineNumber)
		{
			IList<ITextMarker> markers;
			// The old line is read from TextSpan.Y, which must still hold that line when this
			// runs. A marker that is not found under it is left where it is.
			if (textMarker.TextSpan.Y != newLineNumber && (markers = GetMarkers(textMarker.TextSpan.Y)) != null
				&& markers.Contains(textMarker))
			{
				RemoveCore(textMarker);
				AddToInternalList(textMarker, newLineNumber);
			}
		}

		internal int Count
		{
			get
			{
				// calculate total count
				int n = 0;
				// List.Count is the number of lines; this sums the markers on each line.
				foreach (IList<ITextMarker> line in List)
				{
					n += line.Count;
				}
				return n;
			}
		}
		#endregion Internal Methods

		#region Events Raising Methods

		internal void OnTextMarkerAdded(TextMarkerEventArgs e)
		{
			if (_textMarkerAdded != null)
				_textMarkerAdded(_textEditor, e);
		}

		internal bool OnTextMarkerAdding(TextMarkerEventArgs e)
		{
			if (_textMarkerAdding != null)
			{
				_textMarkerAdding(_textEditor, e);
				return true;
			}
			else
				// if client code do not handles TextMarkerAdding -
				// then we do not allow adding breakpoints
				return (e.TextMarker.MarkerType != TextMarkerType.Breakpoint);
		}

		internal void OnTextMarkerChanged(TextMarkerEventArgs e)
		{
			if (_textMarkerChanged != null)
				_textMarkerChanged(_textEditor, e);
		}

		internal void OnTextMarkerDeleted(TextMarkerEventArgs e)
		{
			if (_textMarkerDeleted != null)
				_textMarkerDeleted(_textEditor, e);
		}

		#endregion Events Raising Methods

		#region ITextMarkerCollection Members

		/// <summary>
		/// Takes a flat index across all lines, in line order. Example: lists of 2 and 3 markers
		/// with index 3: the loop stops on the second list with indexer 5, and 3 - (5 - 3) = 1
		/// picks its second marker. The index must be below Count.
		/// </summary>
		public ITextMarker this[int index]
		{
			get
			{
				// index to indicate m current position in the collection
				int indexer = 0;
				// m temporary storage
				IList<ITextMarker> objInt = null;
				// walking through all the markers to find breakpoint at index
				for (int i = 0; i < List.Count && index >= indexer; i++)
				{
					// put list of markers is m current list
					objInt = (IList<ITextMarker>)List[i];
					// adding items to indexer
					indexer += objInt.Count;
				}
				// return m desired breakpoint
				return objInt[index - (indexer - objInt.Count)];
			}
		}

		public ITextMarker Add(TextMarkerType markerType, System.Drawing.Rectangle textSpan)
		{
			TextMarker marker = new TextMarker(_textEditor.EditorContext, markerType, textSpan);
			try
			{
				// Breakpoints need a debugger. Reading it can throw DbToolsException, which shows
				// a status bar message and also returns null.
				if (markerType == TextMarkerType.Breakpoint && ServiceManager.Debugger == null)
					return null;
			}
			catch (DbToolsException)
			{
				ServiceManager.StatusBar.SetText(ErrorsRes.InvalidBreakpoint, SystemColors.HighlightText, SystemColors.Highlight);
				return null;
			}

			TextMarkerEventArgs args = new TextMarkerEventArgs(marker);
			// With no TextMarkerAdding handler, breakpoints are refused and other markers pass.
			// With a handler, it can still set Cancel.
			if (OnTextMarkerAdding(args))
			{
				if (args.Cancel)
					return null;
				// The marker goes to the editor context here; this method does not store it in the
				// lists itself.
				_textEditor.EditorContext.InternalCreateMarker(marker);
				return marker;
			}
			else
			{
				return null;
			}
		}
		public event TextMarkerEventHandler TextMarkerAdded
		{
			add
			{
				_textMarkerAdded += value;
			}
			remove
			{
				_textMarkerAdded -= value;
			}
		}

		public event TextMarkerEventHandler TextMarkerAdding
		{
			add
			{
				_textMarkerAdding += value;
			}
			remove
			{
				_textMarkerAdding -= value;
			}
		}

		public event TextMarkerEventHandler TextMarkerChanged
		{
			add
			{
				_textMarkerChanged += value;
			}
			remove
			{
				_textMarkerChanged -= value;
			}
		}

		public event TextMarkerEventHandler TextMarkerDeleted
		{
			add
			{
				_textMarkerDeleted += value;
			}
			remove
			{
				_textMarkerDeleted -= value;
			}
		}
		#endregion ITextMarkerCollection Members

		#region Private methods

		private void AddToInternalList(TextMarker textMarker, int lineNumber)
		{
			int idx = InnerList.BinarySearch(lineNumber, _collectionComparer);
			if (idx >= 0)
			{
				((IList<ITextMarker>)List[idx]).Add(textMarker);
				return;
			}
			if (idx < 0)
			{
				// A miss returns the bitwise complement of the insertion point. For -3 this gives
				// 2, which keeps the lists sorted by line.
				idx = idx * -1 - 1;
				IList<ITextMarker> markers = new List<ITextMarker>();
				markers.Add(textMarker);
				if (idx >= List.Count)
					List.Add(markers);
				else
					List.Insert(idx, markers);
			}
		}

		private void RemoveCore(TextMarker textMarker)
		{
			IList<ITextMarker> line = GetMarkers(textMarker.TextSpan.Y);

			if (line != null && line.Contains(textMarker))
			{
				line.Remove(textMarker);
				// Dropping a line's list once it is empty keeps the comparer's read of element 0
				// valid.
				if (line.Count == 0)
					List.Remove(line);
			}
		}
		#endregion Private methods
	}
}
