using System;
using System.Collections.Generic;

namespace Devart.SytaTor
{
	/// <summary>
	/// A document's undo manager. The methods return 0 on success and an error code otherwise.
	/// </summary>
	public interface IUndoManager
	{
		int Open(IParentUndoUnit parentUndo);
		int Close(IParentUndoUnit parentUndo, bool fCommit);
		int Add(IUndoUnit undoUnit);
		int GetOpenParentState(out long state);
		int DiscardFrom(IUndoUnit undoUnit);
		int UndoTo(IUndoUnit undoUnit);
		int RedoTo(IUndoUnit undoUnit);
		int EnumUndoable(out IEnumUndoUnit undoUnits);
		int EnumRedoable(out IEnumUndoUnit redoUnits);
		int GetLastUndoDescription(out string undoDescription);
		int GetLastRedoDescription(out string redoDescription);
		int Enable(bool fEnable);
	}

	/// <summary>
	/// One step that can be undone or redone.
	/// </summary>
	public interface IUndoUnit
	{
		int Do(IUndoManager undoManager);
		int GetDescription(out string description);
	}

	public interface IParentUndoUnit : IUndoUnit
	{
	}

	public interface IEnumUndoUnit
	{
		/// <summary>
		/// Copies up to count units into units; returns 0 when all count were fetched.
		/// </summary>
		int Next(int count, IUndoUnit[] units, out int fetched);
	}

	public enum UndoState
	{
		Undoable,
		Redoable
	}

	/// <summary>
	/// Base of undo units that carry out their step in DoActionInternal.
	/// </summary>
	public abstract class CompoundUndoUnit : IParentUndoUnit
	{
		public virtual string Name
		{
			get { return string.Empty; }
		}

		public virtual int Do(IUndoManager undoManager)
		{
			DoActionInternal(undoManager);
			return 0;
		}

		public int GetDescription(out string description)
		{
			description = Name;
			return 0;
		}

		protected abstract void DoActionInternal(IUndoManager undoManager);
	}

	/// <summary>
	/// Enumerates a list of undo units from its start.
	/// </summary>
	public class EnumUndoUnit : IEnumUndoUnit
	{
		private IList<IUndoUnit> units;
		private int index;

		public EnumUndoUnit(IList<IUndoUnit> units)
		{
			this.units = units;
		}

		public int Next(int count, IUndoUnit[] units, out int fetched)
		{
			fetched = 0;
			while (fetched < count && index < this.units.Count)
				units[fetched++] = this.units[index++];
			return fetched == count ? 0 : 1;
		}
	}
}
