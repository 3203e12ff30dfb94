using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace Devart.SytaTor
{
	/// <summary>
	/// A large value held as bytes (binary) or as a string (text). DBNull stands for no value.
	/// </summary>
	public class Lob : ILobData
	{
		private readonly bool binary;
		private object value = DBNull.Value;
		private bool modified;
		private LobFormat detectedFormat = LobFormat.NotSet;

		public event EventHandler ValueChanged;

		public Lob(bool binary)
		{
			this.binary = binary;
		}

		public bool Binary
		{
			get { return binary; }
		}

		public bool Modified
		{
			get { return modified; }
		}

		public LobFormat DetectedFormat
		{
			get { return detectedFormat; }
		}

		/// <summary>
		/// Bytes of a binary value, characters of a text value.
		/// </summary>
		public long Size
		{
			get
			{
				if (value is byte[])
					return ((byte[])value).Length;
				if (value is string)
					return ((string)value).Length;
				return 0;
			}
		}

		/// <summary>
		/// Setting a value marks the data modified; a text value given as bytes is decoded and a
		/// binary one given as text is encoded, so the kind of the value never changes.
		/// </summary>
		public object Value
		{
			get { return value; }
			set
			{
				SetValue(value);
				modified = true;
				if (ValueChanged != null)
					ValueChanged(this, EventArgs.Empty);
			}
		}

		public void Initialize(object value)
		{
			SetValue(value);
			modified = false;
		}

		public object GetFormattedValue(LobFormat format)
		{
			switch (format)
			{
				case LobFormat.Binary:
					return value is string ? Encoding.Default.GetBytes((string)value) : value as byte[];
				case LobFormat.PlainText:
				case LobFormat.RtfText:
					return value is byte[] ? Decode((byte[])value) : value as string;
				case LobFormat.Image:
					// A text value cannot be a picture; the cast throws InvalidCastException for it.
					return Image.FromStream(new MemoryStream((byte[])value));
			}
			return value;
		}

		public void Load(string fileName, LobFormat format)
		{
			byte[] data = File.ReadAllBytes(fileName);
			if (binary && format != LobFormat.PlainText && format != LobFormat.RtfText)
				Value = data;
			else
				Value = Decode(data);
		}

		public void Save(string fileName, LobFormat format)
		{
			if (format == LobFormat.PlainText || format == LobFormat.RtfText)
				File.WriteAllText(fileName, (string)GetFormattedValue(format) ?? string.Empty, Encoding.Default);
			else
				File.WriteAllBytes(fileName, (byte[])GetFormattedValue(LobFormat.Binary) ?? new byte[0]);
		}

		public void Dispose()
		{
			value = DBNull.Value;
			ValueChanged = null;
		}

		private void SetValue(object newValue)
		{
			if (newValue == null)
				newValue = DBNull.Value;
			else if (binary && newValue is string)
				newValue = Encoding.Default.GetBytes((string)newValue);
			else if (!binary && newValue is byte[])
				newValue = Decode((byte[])newValue);
			value = newValue;
			detectedFormat = LobFormatDetector.Detect(value);
		}

		private static string Decode(byte[] data)
		{
			using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.Default, true))
				return reader.ReadToEnd();
		}
	}

	/// <summary>
	/// Tells the format of a large value from its content.
	/// </summary>
	public static class LobFormatDetector
	{
		private static readonly byte[][] ImageSignatures = new byte[][]
		{
			new byte[] { 0x42, 0x4D },
			new byte[] { 0x47, 0x49, 0x46, 0x38 },
			new byte[] { 0xFF, 0xD8, 0xFF },
			new byte[] { 0x89, 0x50, 0x4E, 0x47 },
			new byte[] { 0x00, 0x00, 0x01, 0x00 }
		};

		public static bool IsImage(LobFormat format)
		{
			return format == LobFormat.Image;
		}

		/// <summary>
		/// Pictures by their file signature, RTF by its "{\rtf" start, text when no control
		/// characters other than tab and line breaks occur; otherwise binary. No value is NotSet.
		/// </summary>
		public static LobFormat Detect(object value)
		{
			string text = value as string;
			if (text != null)
				return text.StartsWith(@"{\rtf") ? LobFormat.RtfText : LobFormat.PlainText;
			byte[] data = value as byte[];
			if (data == null || data.Length == 0)
				return LobFormat.NotSet;
			foreach (byte[] signature in ImageSignatures)
				if (StartsWith(data, signature))
					return LobFormat.Image;
			if (StartsWith(data, Encoding.ASCII.GetBytes(@"{\rtf")))
				return LobFormat.RtfText;
			foreach (byte b in data)
				if (b < 0x20 && b != 9 && b != 10 && b != 13)
					return LobFormat.Binary;
			return LobFormat.PlainText;
		}

		private static bool StartsWith(byte[] data, byte[] prefix)
		{
			if (data.Length < prefix.Length)
				return false;
			for (int i = 0; i < prefix.Length; i++)
				if (data[i] != prefix[i])
					return false;
			return true;
		}
	}
}
