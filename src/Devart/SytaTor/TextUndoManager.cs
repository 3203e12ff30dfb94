using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using VelneNo.Editor;
using VelneNo.Syntax;

namespace Devart.SytaTor
{
	/// <summary>
	/// Adapts the VelneNo text source's undo and redo lists to IUndoManager; only undo, redo,
	/// enumeration and descriptions are supported, the rest return E_NOTIMPL.
	/// </summary>
	public class TextUndoManager : IUndoManager
	{
		#region Members

		private const int S_OK = 0;
		private const int E_NOTIMPL = unchecked((int)0x80004001);
		private const int E_FAIL = unchecked((int)0x80004005);
		private const int E_UNEXPECTED = unchecked((int)0x8000FFFF);

		private bool _enable;
		private ITextSource _source; // TextSrc
		/// <summary>
		/// Stores the names of undoable actions in the current locale.
		/// </summary>
		private Hashtable _undoableActions;
		private CodeEditor _editorHandle;
		private List<IUndoUnit> _undoUnitsCache;
		private List<IUndoUnit> _redoUnitsCache;

		#endregion Members

		#region Constructor

		public TextUndoManager(IUndo textUndo)
		{
			_source = (ITextSource)textUndo;
			this._undoUnitsCache = new List<IUndoUnit>();
			this._redoUnitsCache = new List<IUndoUnit>();
			Object activeEdit = _source.ActiveEdit; // TextEdit
			_editorHandle = activeEdit as CodeEditor; // TextSrc - TextEdit dependancy...
			_enable = true;

			// Keys from both UndoOperation and UpdateReason map to the same texts because
			// GetActionName tries the reason first and falls back to the operation.
			_undoableActions = new Hashtable();
			_undoableActions[UndoOperation.Break] = TextSR.UndoActionBreak;
			_undoableActions[UndoOperation.Delete] = TextSR.UndoActionDelete;
			_undoableActions[UndoOperation.DeleteBlock] = TextSR.UndoActionDeleteBlock;
			_undoableActions[UndoOperation.Insert] = TextSR.UndoActionInsert;
			_undoableActions[UndoOperation.InsertBlock] = TextSR.UndoActionInsertBlock;
			_undoableActions[UndoOperation.UnBreak] = TextSR.UndoActionUnbreak;

			_undoableActions[UpdateReason.Break] = TextSR.UndoActionBreak;
			_undoableActions[UpdateReason.Delete] = TextSR.UndoActionDelete;
			_undoableActions[UpdateReason.DeleteBlock] = TextSR.UndoActionDeleteBlock;
			_undoableActions[UpdateReason.Insert] = TextSR.UndoActionInsert;
			_undoableActions[UpdateReason.InsertBlock] = TextSR.UndoActionInsertBlock;
			_undoableActions[UpdateReason.UnBreak] = TextSR.UndoActionUnbreak;
		}
		#endregion Constructor

		public int Open(IParentUndoUnit parentUndo)
		{
			return E_NOTIMPL;
		}

		public int Close(IParentUndoUnit parentUndo, bool fCommit)
		{
			return E_NOTIMPL;
		}

		public int Add(IUndoUnit undoUnit)
		{
			return E_NOTIMPL;
		}

		public int GetOpenParentState(out long state)
		{
			state = 0;
			return E_NOTIMPL;
		}

		public int DiscardFrom(IUndoUnit undoUnit)
		{
			return E_NOTIMPL;
		}

		public int UndoTo(IUndoUnit undoUnit)
		{
			if (!_enable)
				return E_UNEXPECTED;

			// A null unit means "the most recent step"; E_UNEXPECTED is returned when no step
			// qualifies.
			if (undoUnit == null)
				undoUnit = GetLastUndoUnit(_source.UndoList, UndoState.Undoable);

			if (undoUnit != null)
				return DoUndoUnit(undoUnit);
			else
				return E_UNEXPECTED;
		}

		public int RedoTo(IUndoUnit undoUnit)
		{
			if (!_enable)
				return E_UNEXPECTED;

			if (undoUnit == null)
				undoUnit = GetLastUndoUnit(_source.RedoList, UndoState.Redoable);

			if (undoUnit != null)
				return DoUndoUnit(undoUnit);
			else
				return E_UNEXPECTED;
		}

		public int EnumUndoable(out IEnumUndoUnit undoUnits)
		{
			undoUnits = null;
			if (!_enable)
				return E_UNEXPECTED;

			FillUnitsCache(_undoUnitsCache, _source.UndoList, UndoState.Undoable);
			undoUnits = new EnumUndoUnit(_undoUnitsCache);

			return S_OK;
		}

		public int EnumRedoable(out IEnumUndoUnit redoUnits)
		{
			redoUnits = null;
			if (!_enable)
				return E_UNEXPECTED;

			FillUnitsCache(_redoUnitsCache, _source.RedoList, UndoState.Redoable);
			redoUnits = new EnumUndoUnit(_redoUnitsCache);
			return S_OK;
		}

		public int GetLastUndoDescription(out string undoDescription)
		{
			undoDescription = "";
			if (!_enable)
				return E_UNEXPECTED;

			TextUndoUnit lastUndoUnit = GetLastUndoUnit(_source.UndoList, UndoState.Undoable);
			if (lastUndoUnit != null)
			{
				undoDescription = lastUndoUnit.Name;
				return S_OK;
			}
			else
				return E_FAIL;
		}

		public int GetLastRedoDescription(out string redoDescription)
		{
			redoDescription = "";
			if (!_enable)
				return E_UNEXPECTED;

			TextUndoUnit lastUndoUnit = GetLastUndoUnit(_source.RedoList, UndoState.Redoable);
			if (lastUndoUnit != null)
			{
				redoDescription = lastUndoUnit.Name;
				return S_OK;
			}
			else
				return E_FAIL;
		}

		public int Enable(bool fEnable)
		{
			_enable = fEnable;
			return S_OK;
		}

		#region Private Methods

		private int DoUndoUnit(IUndoUnit undoUnit)
		{
			// The counter is raised around the whole step and lowered in finally, so it stays
			// balanced even when Do fails.
			if (_editorHandle != null)
				_editorHandle.IncUndoCounter();
			try
			{
				return undoUnit.Do(this);
			}
			finally
			{
				if (_editorHandle != null)
					_editorHandle.DecUndoCounter();
			}
		}

		/// <summary>
		/// Tests if undo is allowed and the list has any element.
		/// </summary>
		/// <param name="list">The list.</param>
		/// <returns>True - undo is allowed and the list has at least one item, False - otherwise.</returns>
		private bool IsListValid(IList list)
		{
			// A read-only editor or one without AllowUndo reports empty lists, so enumeration and
			// descriptions then find nothing.
			return ((((_source.UndoOptions & UndoOptions.AllowUndo) != 0) && !((IEdit)_source).ReadOnly && (list.Count > 0)));
		}

		private void FillUnitsCache(List<IUndoUnit> undoUnits, IList list, UndoState undoState)
		{
			// The cache is reused and cleared on each call, so an enumerator from an earlier call
			// sees the refilled contents.
			undoUnits.Clear();
			if (IsListValid(list))
			{
				// start scanning from top!
				int n = list.Count - 1;

				UndoData unit;
				UndoOperation undoOperation;
				UpdateReason updateReason;
				StringBuilder undoTextBuilder = new StringBuilder();
				while (n >= 0)
				{
					unit = GetUndoInfo((ArrayList)list, n, undoTextBuilder, out undoOperation, out updateReason);
					// A null result ends the scan early; units found so far are kept.
					if (unit == null)// if something's wrong in the list
						break;
					// add this UndoUnit to the specified list
					if (unit.Reason != UpdateReason.None)// if not an initial navigate
					{
						undoUnits.Add(new TextUndoUnit(unit, GetActionName(unit, undoTextBuilder, undoOperation, updateReason), _source, undoState));
						// The builder is reset only after it has named a unit, because GetUndoInfo
						// appends to it.
						undoTextBuilder.Length = 0;
					}
					// Continues below the first entry of the group just read, so each group yields
					// exactly one unit.
					n = list.IndexOf(unit) - 1;
				}
			}
		}

		private TextUndoUnit GetLastUndoUnit(IList list, UndoState undoState)
		{
			// start scanning from top!
			int n = list.Count - 1;

			UndoData unit;
			UndoOperation undoOperation;
			UpdateReason updateReason;
			StringBuilder undoTextBuilder = new StringBuilder();
			if (IsListValid(list))
			{
				while (n >= 0)
				{
					unit = GetUndoInfo((ArrayList)list, n, undoTextBuilder, out undoOperation, out updateReason);
					if (unit != null && unit.Reason != UpdateReason.None)
						return new TextUndoUnit(unit, GetActionName(unit, undoTextBuilder, undoOperation, updateReason), _source, undoState);

					if (unit == null) // if something's wrong in the list
						break;
					n = list.IndexOf(unit) - 1;
				}
			}
			return null;
		}

		/// <summary>
		/// Translates an ActionId for TextSrc._undoableActions.
		/// </summary>
		/// <param name="unit">TextSrc updatecount.</param>
		/// <param name="undoTextBuilder">StringBuilder containing undo text.</param>
		/// <param name="undoOperation">Reference to undooperation.</param>
		/// <param name="updateReason">Reference to updatereason.</param>
		/// <returns>Name of the action.</returns>
		private string GetActionName(UndoData unit, StringBuilder undoTextBuilder, UndoOperation undoOperation, UpdateReason updateReason)
		{
			// Compound groups carry their own caption in DataText, which replaces the generated
			// name.
			if (unit.CompoundGroupId > 0)
				return unit.DataText;
			string actionName;
			if (_undoableActions.ContainsKey(updateReason))
				actionName = (string)_undoableActions[updateReason];
			else if (_undoableActions.ContainsKey(undoOperation))
				actionName = (string)_undoableActions[undoOperation];
			else
				actionName = string.Empty;
			// Produces for example Insert "abc" when typed text was gathered, otherwise only the
			// action name.
			return undoTextBuilder.Length > 0 ?
				string.Format("{0} \"{1}\"", actionName, undoTextBuilder.ToString()) : actionName;
		}

		/// <summary>
		/// Represents extended Undo information.
		/// </summary>
		/// <param name="list"> Undo stack or redo stack.</param>
		/// <param name="index"> Starting position in the undo stack.</param>
		/// <param name="undoText">String containing text, deleted/inserted/moved in the Undo stack.</param>
		/// <param name="undoOperation">Out parameter, the type of the last operation in the Undo stack.</param>
		/// <param name="updateReason">Out parameter, the reason of the last update in the Undo stack.</param>
		/// <returns>Data stored in the Undo stack.</returns>
		private UndoData GetUndoInfo(ArrayList list, int index, StringBuilder undoText, out UndoOperation undoOperation, out UpdateReason updateReason)
		{
			VelneNo.Editor.UndoOptions undoOptions = _source.UndoOptions;
			UndoData unit = (UndoData)list[index];
			UpdateReason lastReason = unit.Reason;
			bool undoBlock = (unit.Operation == UndoOperation.UndoBlock);
			int compoundGroupId = unit.CompoundGroupId;
			bool userStep = ((unit.UndoFlag & UndoFlags.UserStep) != 0);
			int counter;
			bool singleUndo;
			UndoOperation lastOper;

			int i = index + 1;

			undoOperation = unit.Operation;
			updateReason = unit.Reason;

			// go down till the bottom of the stack
			while (i > 0)
			{
				unit = (UndoData)list[i - 1];

				counter = unit.UpdateCount;

				// A change of reason or compound group ends the step only at an entry whose
				// UpdateCount is zero.
				if ((lastReason != unit.Reason) || (compoundGroupId != unit.CompoundGroupId))
				{
					if (counter == 0)
					{
						unit = (UndoData)list[i];
						break;
					}
				}

				// if transaction was interrupted then move to the next transaction.
				if (((unit.UndoFlag & UndoFlags.UserStep) != 0) != userStep)
				{
					unit = (UndoData)list[i];
					break;
				}

				singleUndo = ((unit.UndoFlag & UndoFlags.SingleUndo) != 0);

				// proceed to next iteration
				lastOper = unit.Operation;
				// An UndoBlock entry stops the walk unless the step itself began with UndoBlock.
				if (lastOper == UndoOperation.UndoBlock && undoBlock == false)
				{
					unit = (UndoData)list[i];
					break;
				}
				i--;

				// in some kind of Undo manager unit.Operation is unused, so we remember last oper
				if (unit.Operation != UndoOperation.Navigate && unit.Operation != UndoOperation.NavigateEx)
					undoOperation = unit.Operation;
				if (unit.Reason != UpdateReason.None && unit.Reason != UpdateReason.Other)
					updateReason = unit.Reason;

				if (unit.CompoundGroupId == 0)
				{
					// Deleted text is appended and inserted text prepended, so both read in typing
					// order when walked downward.
					if (unit.Operation == UndoOperation.Delete)
						undoText.Append((string)unit.Data);
					else if (unit.Operation == UndoOperation.Insert)
						undoText.Insert(0, unit.DataText);
				}

				// SingleUndo entries close the step when grouping is off and the count is zero or
				// below, or for line breaks when SingleBreakUndo is set.
				if (singleUndo &&
					((((undoOptions & UndoOptions.GroupUndo) == 0) && (counter <= 0))
					|| (((undoOptions & UndoOptions.SingleBreakUndo) != 0) && (lastReason == UpdateReason.Break || lastReason == UpdateReason.UnBreak))))
					break;
			}
			return unit;
		}
		#endregion Private methods
	}
}
