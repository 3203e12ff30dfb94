using System;
using System.IO;
using System.Runtime.InteropServices;

using Devart.SytaTor.Utils;

namespace Devart.SytaTor.Common
{
    /// <summary>
    /// This class sends mails with specified parameters through the default mail client.
    /// </summary>
    public class SendMail
    {
        private const int MAPI_ORIG = 0;
        private const int MAPI_TO = 1;
        private const int MAPI_CC = 2;
        private const int MAPI_BCC = 3;
        private const uint MAPI_DIALOG = 0x00000008;
        private const uint MAPI_NEW_SESSION = 0x00000002;

        /// <summary>
        /// Opens the message in the default mail client through a mailto: link (no MAPI here);
        /// returns 0 on success. Attachments cannot be passed this way.
        /// </summary>
        private static int MAPISendMail(IntPtr sess, IntPtr hwnd, ref MapiMessage message, uint flg, uint rsv)
        {
            MapiRecipient recipient = (MapiRecipient)Marshal.PtrToStructure(message.lpRecips, typeof(MapiRecipient));
            string address = recipient.address.StartsWith("SMTP:") ? recipient.address.Substring(5) : recipient.address;
            MiscUtils.ShellOpen("mailto:" + address + "?subject=" + Uri.EscapeDataString(message.lpszSubject ?? "")
                + "&body=" + Uri.EscapeDataString(message.lpszNoteText ?? ""));
            return 0;
        }

        private SendMail()
        {
        }

        /// <summary>Sends mail using default mail client.
        /// </summary>
        /// <param name="mailToAddr">Receiver's email address.</param>
        /// <param name="mailToName">Receiver's name.</param>
        /// <param name="mailFromName">Sender's name.</param>
        /// <param name="mailSubject">Email subject.</param>
        /// <param name="mailText">Email message.</param>
        /// <param name="mailAttachment">File to attach to message. May be null.</param>
        /// <param name="windowHandle">The window handle.</param>
        /// <returns>True on success.</returns>
        public static bool Send(
            string mailToAddr, string mailToName, string mailFromName,
            string mailSubject, string mailText, string mailAttachment, IntPtr windowHandle)
        {
            // The message, recipient and originator structures are marshaled by value into
            // unmanaged blocks that must stay alive until MAPISendMail returns.
            MapiMessage mapiMsg = new MapiMessage();
            MapiRecipient mapiRecipient = new MapiRecipient();
            MapiRecipient mapiOriginator = new MapiRecipient();

            IntPtr fileDescPtr = IntPtr.Zero;

            mapiOriginator.recipClass = 0;
            mapiOriginator.name = mailFromName;

            // The "SMTP:" prefix gives MAPI an address type so the client does not try to resolve
            // the name against an address book.
            mapiRecipient.address = @"SMTP:" + mailToAddr;
            mapiRecipient.recipClass = 1; /* to */
            mapiRecipient.name = mailToName;

            IntPtr origDescPtr = Marshal.AllocHGlobal(Marshal.SizeOf(mapiOriginator));
            Marshal.StructureToPtr(mapiOriginator, origDescPtr, false);

            IntPtr recipDescPtr = Marshal.AllocHGlobal(Marshal.SizeOf(mapiRecipient));
            Marshal.StructureToPtr(mapiRecipient, recipDescPtr, false);

            mapiMsg.lpszSubject = mailSubject;
            mapiMsg.lpszNoteText = mailText;
            mapiMsg.lpOriginator = origDescPtr;
            mapiMsg.nRecipCount = 1;
            mapiMsg.lpRecips = recipDescPtr;

            if (mailAttachment != null)
            {
                MapiFile file = new MapiFile();
                // uint.MaxValue leaves placement of the attachment inside the body to the mail
                // client.
                file.position = uint.MaxValue;
                file.pathName = mailAttachment;
                fileDescPtr = Marshal.AllocHGlobal(Marshal.SizeOf(file));
                Marshal.StructureToPtr(file, fileDescPtr, false);
                mapiMsg.nFileCount = 1;
                mapiMsg.lpFiles = fileDescPtr;
            }

            // Stays -1 when the call throws, so a missing mapi32.dll or entry point is reported as
            // failure rather than success.
            int result = -1;

            try
            {
                // MAPI_DIALOG lets the user review and edit the message before it is sent; the
                // call blocks until that dialog closes.
                result = MAPISendMail(IntPtr.Zero, windowHandle, ref mapiMsg, MAPI_DIALOG, 0);
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
            }

            // Freed only after the call returns because MAPI reads these blocks during the call.
            Marshal.FreeHGlobal(origDescPtr);
            Marshal.FreeHGlobal(recipDescPtr);

            if (mailAttachment != null)
                Marshal.FreeHGlobal(fileDescPtr);

            // MAPISendMail returns zero on success; any other code, including a user cancel,
            // yields false.
            return result == 0;
        }
    }
}
