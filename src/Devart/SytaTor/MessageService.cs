/*
 * Shows modal message boxes and yes/no questions. The public overloads fill in the caption, icon
 * and button set, then call the enum-based Show. That method picks a static array of localized
 * button texts, calls the index-based Show, and maps the returned index back to a DialogResult.
 * The index-based Show picks a fallback owner, puts the window service in modal mode and shows the
 * dialog. Afterwards it restores the modal state and keyboard focus. Custom messages skip the enum
 * step and pass their own texts and indexes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.Utils;
using JallaRel.Common;

namespace Devart.SytaTor
{
    public class MessageService : IMessageService
    {
        /// <summary>
        /// Button caption sets are built once when the type is initialized. The order within each
        /// array is the index order that the second switch in the enum-based Show maps back to
        /// DialogResult values.
        /// </summary>
        private static string[] _abortRetryIgnore = new string[] { GlossaryRes.AbortButton, GlossaryRes.RetryButton, GlossaryRes.IgnoreButton };
        private static string[] _okOnly = new string[] { GlossaryRes.OkButton };
        private static string[] _okCancel = new string[] { GlossaryRes.OkButton, GlossaryRes.CancelButton };
        private static string[] _retryCancel = new string[] { GlossaryRes.RetryButton, GlossaryRes.CancelButton };
        private static string[] _yesNo = new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton };
        private static string[] _yesNoCancel = new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.CancelButton };

        /// <summary>
        /// Used whenever a caller gives no caption, and by the index-based Show when a caption is
        /// null or empty; it starts as Application.SafeTopLevelCaptionFormat.
        /// </summary>
        private string _defaultCaption;

        #region Constructors

        public MessageService()
        {
            _defaultCaption = Application.SafeTopLevelCaptionFormat;
        }

        #endregion

        public string DefaultCaption
        {
            get
            {
                return _defaultCaption;
            }
            set
            {
                _defaultCaption = value;
            }
        }

        public bool AskQuestion(IWin32Window owner, string question)
        {
            return AskQuestion(owner, question, _defaultCaption);
        }

        public bool AskQuestion(IWin32Window owner, string question, string caption)
        {
            // Returns true only when index 0, Yes, comes back; No, Escape via the cancel index, or
            // any unmatched result gives false.
            return Show(owner, question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// The caption comes before the format here. A call with exactly three strings and no args
        /// binds to the (question, caption) overload instead, because C# prefers the overload that
        /// needs no params expansion.
        /// </summary>
        public bool AskQuestion(IWin32Window owner, string caption, string format, params object[] args)
        {
            return AskQuestion(owner, string.Format(format, args), caption);
        }

        public bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args)
        {
            return AskQuestion(owner, _defaultCaption, format, args);
        }

        /// <summary>
        /// Passes an empty help keyword. The returned int is whatever the custom dialog reports,
        /// which the enum-based Show treats as an index into buttonTexts.
        /// </summary>
        public int ShowCustomMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon)
        {
            return ShowCustomMessage(owner, message, caption, string.Empty,
                                     buttonTexts, defaultButton, cancelButton, icon);
        }

        public int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon)
        {
            // The size is measured after the message is rewrapped to fit the screen width; see
            // GetMaxDialogSize.
            Size maxSize = GetMaxDialogSize(message);

            return Show(owner, message, caption, defaultButton, cancelButton, icon, buttonTexts, helpKeyword, maxSize);
        }

        public void ShowError(IWin32Window owner, Exception ex)
        {
            // An OperationAbortedException produces no dialog at all; any other exception shows
            // only its Message.
            if (!(ex is OperationAbortedException))
                ShowError(owner, ex.Message);
        }

        public void ShowError(IWin32Window owner, string message)
        {
            Show(owner, message, _defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowError(IWin32Window owner, string format, params object[] args)
        {
            ShowError(owner, string.Format(format, args));
        }

        public void ShowMessage(IWin32Window owner, string message)
        {
            ShowMessage(owner, message, _defaultCaption);
        }

        public void ShowMessage(IWin32Window owner, string message, string caption)
        {
            Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Same caption-first parameter order and overload binding as the formatted AskQuestion.
        /// </summary>
        public void ShowMessage(IWin32Window owner, string caption, string format, params object[] args)
        {
            ShowMessage(owner, string.Format(format, args), caption);
        }

        public void ShowMessageFormatted(IWin32Window owner, string format, params object[] args)
        {
            ShowMessage(owner, _defaultCaption, format, args);
        }

        public void ShowWarning(IWin32Window owner, string message)
        {
            Show(owner, message, _defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void ShowWarning(IWin32Window owner, string format, params object[] args)
        {
            ShowWarning(owner, string.Format(format, args));
        }
        
        /// <summary>
        /// Maps a standard MessageBoxButtons value to a text array and default/cancel indexes,
        /// shows the custom dialog, then converts the returned index to a DialogResult. Unsupported
        /// values throw NotSupportedException before anything is shown.
        /// </summary>
        private DialogResult Show(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {

            Size maxSize = GetMaxDialogSize(message);
            string[] buttonTexts = _okOnly;

            int defaultIndex = -1;
            int cancelIndex = -1;
            switch (buttons)
            {
                // No default or cancel index is given here, so both stay -1.
                case MessageBoxButtons.AbortRetryIgnore:
                    buttonTexts = _abortRetryIgnore;
                    break;
                case MessageBoxButtons.OK:
                    buttonTexts = _okOnly;
                    // The single OK button is used as both the default and the cancel index.
                    defaultIndex = 0;
                    cancelIndex = 0;
                    break;
                case MessageBoxButtons.OKCancel:
                    buttonTexts = _okCancel;
                    defaultIndex = 0;
                    cancelIndex = 1;
                    break;
                case MessageBoxButtons.RetryCancel:
                    buttonTexts = _retryCancel;
                    defaultIndex = 0;
                    cancelIndex = 1;
                    break;
                case MessageBoxButtons.YesNo:
                    buttonTexts = _yesNo;
                    defaultIndex = 0;
                    cancelIndex = 1;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    // Only Cancel gets an index here; the default index stays -1.
                    buttonTexts = _yesNoCancel;
                    cancelIndex = 2;
                    break;
                default:
                    throw new NotSupportedException(buttons.ToString());
            }

            int i = Show(owner, message, caption, defaultIndex, cancelIndex, icon,
                         buttonTexts, "", maxSize);

            // Positions mirror the arrays above; for example, YesNo with i == 1 gives No.
            switch (buttons)
            {
                    case MessageBoxButtons.AbortRetryIgnore:
                        if (i == 0) return DialogResult.Abort;
                        if (i == 1) return DialogResult.Retry;
                        if (i == 2) return DialogResult.Ignore;
                        break;
                    case MessageBoxButtons.OK:
                        if (i == 0) return DialogResult.OK;
                        break;
                    case MessageBoxButtons.OKCancel:
                        if (i == 0) return DialogResult.OK;
                        if (i == 1) return DialogResult.Cancel;
                        break;
                    case MessageBoxButtons.RetryCancel:
                        if (i == 0) return DialogResult.Retry;
                        if (i == 1) return DialogResult.Cancel;
                        break;
                    case MessageBoxButtons.YesNo:
                        if (i == 0) return DialogResult.Yes;
                        if (i == 1) return DialogResult.No;
                        break;
                    case MessageBoxButtons.YesNoCancel:
                        if (i == 0) return DialogResult.Yes;
                        if (i == 1) return DialogResult.No;
                        if (i == 2) return DialogResult.Cancel;
                        break;
            }

            // Any index not matched above, such as -1, falls through to OK.
            return DialogResult.OK;
        }

        /// <summary>
        /// Brackets the dialog: fixes up the owner, saves focus and enters modal mode. The finally
        /// block then leaves modal mode and restores focus, even when the dialog throws.
        /// </summary>
        private int Show(IWin32Window owner, string message, string caption,
            int defaultButtonIndex, int cancelButtonIndex, MessageBoxIcon icon,
            string[] buttonTexts, string helpKeyword, Size maxDialogSize)
        {
            int result = -1;

            // A null owner, or one without a window handle, is replaced by the window service's
            // dialog owner when that service exists.
            if ((owner == null || owner.Handle == IntPtr.Zero) && ServiceManager.Windows != null)
                owner = ServiceManager.Windows.DialogOwner;

            // Remembered so focus can be handed back after the dialog closes; if nothing has
            // focus, the owner's handle is used instead.
            IntPtr controlWithFocus = UnsafeNativeMethods.GetFocus();
            if (controlWithFocus == IntPtr.Zero && owner != null)
                controlWithFocus = owner.Handle;

            if (ServiceManager.Windows != null)
                ServiceManager.Windows.EnterModalMode(IntPtr.Zero);
            try
            {
                if (caption == null || caption == string.Empty)
                    caption = _defaultCaption;

                if (buttonTexts == null)
                    result = (int)MessageBox.Show(owner, message, caption, (MessageBoxButtons)defaultButtonIndex, icon);
                else
                    result = CustomMessageBox.Show(owner, message, caption, helpKeyword, buttonTexts, defaultButtonIndex, cancelButtonIndex, icon,
                                maxDialogSize);
            }
            finally
            {
                if (ServiceManager.Windows != null)
                    ServiceManager.Windows.LeaveModalMode();
                UnsafeNativeMethods.SetFocus(controlWithFocus);
            }

            return result;
        }

        /// <summary>
        /// Characters per line are the screen width divided by an average character width measured
        /// over five letters. For a 1920-pixel screen and an "ABCDE" width of 40 pixels, that is
        /// 1920 / 8 = 240. The message goes through MiscUtils.RebuildMessage with that count, is
        /// measured again, and gets one extra pixel of width.
        /// </summary>
        private Size GetMaxDialogSize(string message)
        {
			int maxWidth = CustomMessageBox.GetScreenWidth();

            Size areaSize = CustomMessageBox.GetStringSize(message);
                
            int nCharsInsideOfLine = maxWidth / (CustomMessageBox.GetStringSize("ABCDE").Width / 5);
            message = Devart.SytaTor.Utils.MiscUtils.RebuildMessage(message, nCharsInsideOfLine);
            areaSize = CustomMessageBox.GetStringSize(message);
            areaSize.Width += 1;

            return areaSize;
        }
    }
}
