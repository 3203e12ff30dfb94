using System;
using VelneNo.Common;
using VelneNo.Editor;
using VelneNo.Syntax;

namespace Devart.SytaTor
{
	/// <summary>
	/// Undo unit that undoes or redoes the text source up to a given step.
	/// </summary>
	public class TextUndoUnit : CompoundUndoUnit
	{
		#region Members

		private const int S_OK = 0;
		private const int E_ABORT = unchecked((int)0x80004004);

		private UndoData _undoData;
		private string _name;
		private ITextSource _source; // this is TextSrc
		private UndoState _undoState;

		#endregion Members

		#region Constructor

		/// <summary>
		/// Creates new instance of UndoUnit.
		/// </summary>
		public TextUndoUnit(UndoData undoData, string name, ITextSource textSource, UndoState undoState)
		{
			this._undoData = undoData;
			this._name = name;
			this._source = textSource;
			this._undoState = undoState;
		}
		#endregion Constructor

		#region Overriden Methods

		/// <summary>
		/// Returns an HRESULT instead of throwing: any exception from undoing or redoing becomes
		/// E_ABORT, so callers must check the result rather than catch.
		/// </summary>
		public override int Do(IUndoManager undoManager)
		{
			try
			{
				DoActionInternal(undoManager);
				return S_OK;
			}
			catch
			{
				return E_ABORT;
			}
		}

		/// <summary>
		/// Steps the text source one action at a time until this unit's UndoData leaves its list;
		/// on an empty list nothing happens, and if the data is never found every step is undone or
		/// redone.
		/// </summary>
		protected override void DoActionInternal(IUndoManager undoManager)
		{
			if (_undoState == UndoState.Redoable)
			{
				// redo actions until the unit leaves the redo list
				while (_source.RedoList.Count > 0)
				{
					_source.Redo();
					if (_source.RedoList.IndexOf(_undoData) < 0)
						return;
				}
			}
			else
			{
				// undo actions until the unit leaves the undo list
				while (_source.UndoList.Count > 0)
				{
					_source.Undo();
					if (_source.UndoList.IndexOf(_undoData) < 0)
						break;
				}
			}
		}
		#endregion Overriden methods

		#region Public Properties

		/// <summary>
		/// The name of the undo unit.
		/// </summary>
		public override string Name
		{
			get
			{
				return _name;
			}
		}
		#endregion Public Properties
	}
}
