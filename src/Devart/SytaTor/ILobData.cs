using System;
using DevExpress.XtraGrid.Columns;

namespace Devart.SytaTor
{
	/// <summary>
	/// Kinds of content a large value can be read or written as.
	/// </summary>
	public enum LobFormat
	{
		NotSet,
		Binary,
		PlainText,
		RtfText,
		Image
	}

	/// <summary>
	/// Gives the large-value data for a grid column that has no LOB editor, or null when the column
	/// cannot be shown as one; value receives the cell value to show.
	/// </summary>
	public delegate ILobData LobColumnProcessHandler(GridColumn column, ref object value);

	/// <summary>
	/// A large value (BLOB or CLOB) being viewed or edited: its raw value, size, detected format and
	/// conversions to the other formats.
	/// </summary>
	public interface ILobData : IDisposable
	{
		event EventHandler ValueChanged;

		object Value { get; set; }
		bool Binary { get; }
		bool Modified { get; }
		long Size { get; }
		LobFormat DetectedFormat { get; }

		void Initialize(object value);
		object GetFormattedValue(LobFormat format);
		void Load(string fileName, LobFormat format);
		void Save(string fileName, LobFormat format);
	}
}
