using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Devart.SytaTor
{
	/// <summary>
	/// Reads and writes the values of the UI cache; integers are little-endian, strings UTF-8
	/// with a length prefix, images PNG with a length prefix (-1 for none).
	/// </summary>
	public static class StreamHelper
	{
		public static void WriteInt(Stream stream, int value)
		{
			stream.Write(BitConverter.GetBytes(value), 0, 4);
		}

		public static int ReadInt(Stream stream)
		{
			return BitConverter.ToInt32(ReadBytes(stream, 4), 0);
		}

		public static void WriteShort(Stream stream, int value)
		{
			stream.Write(BitConverter.GetBytes((short)value), 0, 2);
		}

		public static int ReadShort(Stream stream)
		{
			return BitConverter.ToInt16(ReadBytes(stream, 2), 0);
		}

		public static void WriteBool(Stream stream, bool value)
		{
			stream.WriteByte(value ? (byte)1 : (byte)0);
		}

		public static bool ReadBool(Stream stream)
		{
			return ReadBytes(stream, 1)[0] != 0;
		}

		public static void WriteGuid(Stream stream, Guid value)
		{
			stream.Write(value.ToByteArray(), 0, 16);
		}

		public static Guid ReadGuid(Stream stream)
		{
			return new Guid(ReadBytes(stream, 16));
		}

		/// <summary>
		/// A null string is written with length -1 and read back as null.
		/// </summary>
		public static void WriteString(Stream stream, string value)
		{
			if (value == null)
			{
				WriteInt(stream, -1);
				return;
			}
			byte[] data = Encoding.UTF8.GetBytes(value);
			WriteInt(stream, data.Length);
			stream.Write(data, 0, data.Length);
		}

		public static string ReadString(Stream stream)
		{
			int length = ReadInt(stream);
			return length < 0 ? null : Encoding.UTF8.GetString(ReadBytes(stream, length));
		}

		public static void WriteImage(Stream stream, Image image)
		{
			if (image == null)
			{
				WriteInt(stream, -1);
				return;
			}
			using (MemoryStream data = new MemoryStream())
			{
				image.Save(data, ImageFormat.Png);
				WriteInt(stream, (int)data.Length);
				data.WriteTo(stream);
			}
		}

		public static Image ReadImage(Stream stream)
		{
			int length = ReadInt(stream);
			if (length < 0)
				return null;
			// The bitmap is copied, so it does not keep the stream it was read from.
			using (MemoryStream data = new MemoryStream(ReadBytes(stream, length)))
			using (Image image = Image.FromStream(data))
				return new Bitmap(image);
		}

		private static byte[] ReadBytes(Stream stream, int count)
		{
			byte[] data = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(data, read, count - read);
				if (n <= 0)
					throw new EndOfStreamException();
				read += n;
			}
			return data;
		}
	}
}
