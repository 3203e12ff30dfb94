using System.Collections;
using System.Windows.Forms;
using Devart.SytaTor.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace Devart.SytaTor
{
	/// <summary>
	/// Grid of the data views. It holds the editors columns get by data type (large binary, long
	/// string, date and time) and shows value errors next to the open cell editor.
	/// </summary>
	public class DataGridControl : CustomGridControl
	{
		private readonly RepositoryItemBlobEdit binaryEdit = new RepositoryItemBlobEdit();
		private readonly RepositoryItemClobEdit longStringEdit = new RepositoryItemClobEdit();
		private readonly RepositoryItemDateTimeEdit dateEdit = new RepositoryItemDateTimeEdit();
		private readonly RepositoryItemTimeSpanEdit timeEdit = new RepositoryItemTimeSpanEdit();
		private readonly ErrorProvider errorProvider = new ErrorProvider();

		public DataGridControl()
		{
			RepositoryItems.AddRange(new RepositoryItem[] { binaryEdit, longStringEdit, dateEdit, timeEdit });
		}

		public RepositoryItem BinaryEdit
		{
			get { return binaryEdit; }
		}

		public RepositoryItem LongStringEdit
		{
			get { return longStringEdit; }
		}

		public RepositoryItem DateEdit
		{
			get { return dateEdit; }
		}

		public RepositoryItem TimeEdit
		{
			get { return timeEdit; }
		}

		/// <summary>
		/// Adds an editor supplied by a data column to the grid's editors.
		/// </summary>
		public void RegisterEditor(RepositoryItem editor)
		{
			if (!((IList)RepositoryItems).Contains(editor))
				RepositoryItems.Add(editor);
		}

		/// <summary>
		/// Marks the open cell editor with the error; false when no editor is open.
		/// </summary>
		public bool ShowEditorError(string errorText)
		{
			ColumnView view = FocusedView as ColumnView;
			if (view == null || view.ActiveEditor == null)
				return false;
			Control editor = view.ActiveEditor;
			errorProvider.SetError(editor, errorText);
			// The mark goes with the editor.
			editor.ParentChanged += delegate { errorProvider.SetError(editor, string.Empty); };
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				binaryEdit.Dispose();
				longStringEdit.Dispose();
				dateEdit.Dispose();
				timeEdit.Dispose();
				errorProvider.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
