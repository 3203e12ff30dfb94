/*
 * Structures that marshal a mail message, its recipients and its attached files in sequential
 * layout. Strings are passed as ANSI.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Common
{
	/// <summary>
	/// A mail message in the layout of the simple MAPI structure.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct MapiMessage
	{
		/// <summary>
		/// Fields must keep this exact order and these types, because marshalling maps them by
		/// position. The IntPtr fields point to unmanaged arrays whose lengths are held in the
		/// count fields.
		/// </summary>
		public int reserved;
		public string lpszSubject;
		public string lpszNoteText;
		public string lpszMessageType;
		public string lpszDateReceived;
		public string lpszConversationID;
		public int flags;
		public IntPtr lpOriginator;
		public int nRecipCount;
		public IntPtr lpRecips;
		public int nFileCount;
		public IntPtr lpFiles;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct MapiRecipient
	{
		public int reserved;
		public int recipClass;
		public string name;
		public string address;
		public int eIDSize;
		public IntPtr entryID;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct MapiFile
	{
		public int reserved;
		public int flags;
		public uint position;
		public string pathName;
		public string fileName;
		public IntPtr fileType;
	}
}
