using System;
using System.Collections;
using Devart.SytaTor;

	/// <summary>
	/// Defines a read-only collection of CommandBarControl objects.
	/// </summary>
	internal class BarControlList : System.Collections.CollectionBase, ICommandBarControlCollection
	{
		/// <summary>
		/// Returns the command bar control that resides at the specified index.
		/// </summary>
		/// <param name="index">Zero-based collection index.</param>
		/// <value>A command bar control.</value>
		/// <remarks>
		/// Returns null when the index does not fall within the valid range (0 to Count - 1).
		/// </remarks>
		public ICommandBarControl this[int index] {
			get { return index < 0 || index >= List.Count ? null : (ICommandBarControl)List[index]; }
		}

		#region Internal

		/// <summary>
		/// Inserts after controls with an equal Position, so equal positions keep their insertion
		/// order. Example: positions 1,2,2,5 plus a new 2 gives index 3.
		/// </summary>
		internal void InsertSorted(ICommandBarControl control) {
      int i = 0;
      while(i < List.Count && control.Position >= this[i].Position)
        i++;
      List.Insert(i, control);
		}

		internal void RemoveItem(ICommandBarControl control) {
			List.Remove(control);
		}

		internal int IndexOfItem(ICommandBarControl control) {
			return this.List.IndexOf(control);
		}

		#endregion
	}
