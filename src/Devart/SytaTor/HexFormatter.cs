using System;
using System.Text;

namespace Devart.SytaTor
{
	/// <summary>
	/// Lays bytes out as a hex dump: per row an address, the bytes in hex (in column groups) and
	/// the bytes as characters. Row layout widths are in characters; a row ends with a line break.
	/// </summary>
	public class HexFormatter : IDisposable
	{
		private string formattedText = string.Empty;
		private bool formatDone;
		private bool stopped;

		public event EventHandler DataFormatDone;
		public event EventHandler PageFormatDone;

		public byte AddressWidth
		{
			get { return 8; }
		}

		public byte SpacesAfterAddress
		{
			get { return 2; }
		}

		public byte RowBytesCount
		{
			get { return 16; }
		}

		public byte ColumnBytesCount
		{
			get { return 8; }
		}

		public byte SpacesBetweenBytes
		{
			get { return 1; }
		}

		public byte SpacesBetweenHexCols
		{
			get { return 2; }
		}

		/// <summary>
		/// The hex digits and gaps of a row, including the gap before the character part.
		/// </summary>
		public byte HexPartWidth
		{
			get
			{
				int groups = RowBytesCount / ColumnBytesCount;
				return (byte)(RowBytesCount * 2 + (RowBytesCount - groups) * SpacesBetweenBytes + (groups - 1) * SpacesBetweenHexCols + SpacesAfterAddress);
			}
		}

		/// <summary>
		/// The character part with the line break that ends the row.
		/// </summary>
		public byte TxtPartWidth
		{
			get { return (byte)(RowBytesCount + Environment.NewLine.Length); }
		}

		public byte RowWidth
		{
			get { return (byte)(AddressWidth + SpacesAfterAddress + HexPartWidth + TxtPartWidth); }
		}

		public bool FormatDone
		{
			get { return formatDone; }
		}

		public string FormattedText
		{
			get { return formattedText; }
		}

		/// <summary>
		/// Formats the data; the first screen is announced by PageFormatDone, the whole dump by
		/// DataFormatDone. StopFormatting, also from a handler, ends the run.
		/// </summary>
		public void Format(byte[] data)
		{
			stopped = false;
			formatDone = false;
			formattedText = string.Empty;
			if (data == null)
				data = new byte[0];
			const int PageRows = 64;
			StringBuilder sb = new StringBuilder((data.Length / RowBytesCount + 1) * RowWidth);
			for (int row = 0; row * RowBytesCount < data.Length && !stopped; row++)
			{
				AppendRow(sb, data, row * RowBytesCount);
				if (row + 1 == PageRows && PageFormatDone != null)
				{
					formattedText = sb.ToString();
					PageFormatDone(this, EventArgs.Empty);
				}
			}
			if (stopped)
				return;
			formattedText = sb.ToString();
			formatDone = true;
			if (DataFormatDone != null)
				DataFormatDone(this, EventArgs.Empty);
		}

		public void StopFormatting()
		{
			stopped = true;
		}

		public void Dispose()
		{
			StopFormatting();
			formattedText = string.Empty;
		}

		private void AppendRow(StringBuilder sb, byte[] data, int offset)
		{
			sb.Append(offset.ToString("X8")).Append(' ', SpacesAfterAddress);
			for (int i = 0; i < RowBytesCount; i++)
			{
				if (offset + i < data.Length)
					sb.Append(data[offset + i].ToString("X2"));
				else
					sb.Append(' ', 2);
				if (i == RowBytesCount - 1)
					sb.Append(' ', SpacesAfterAddress);
				else
					sb.Append(' ', (i + 1) % ColumnBytesCount == 0 ? SpacesBetweenHexCols : SpacesBetweenBytes);
			}
			for (int i = 0; i < RowBytesCount && offset + i < data.Length; i++)
			{
				byte b = data[offset + i];
				sb.Append(b >= 0x20 && b < 0x7F ? (char)b : '.');
			}
			sb.Append(Environment.NewLine);
		}
	}
}
