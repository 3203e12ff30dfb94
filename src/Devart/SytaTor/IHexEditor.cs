using System.Drawing;

namespace Devart.SytaTor
{
	/// <summary>
	/// The editor of the LOB viewer: a hex dump of bytes, plain text or rich text.
	/// </summary>
	public interface IHexEditor
	{
		bool ReadOnly { get; set; }
		bool HexMode { get; set; }
		bool RtfMode { get; set; }
		bool Modified { get; set; }
		bool PasteTextOnly { get; set; }
		bool IsEmpty { get; }
		string Text { get; set; }
		string Rtf { get; set; }
		Point Position { get; }
		bool CanCut { get; }
		bool CanCopy { get; }
		bool CanPaste { get; }

		void SetData(object data);
		void UpdateFocus();
		void SaveFile(string name);
		void Cut();
		void Copy();
		void Paste();
	}
}
