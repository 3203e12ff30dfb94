/*
 * Extends the editor selection so that a paste also hands the pasted text to AfterPaste
 * subscribers, and so that two exceptions from writing the clipboard do not escape. Paste lets the
 * base class paste first, then reads the data object from GetDataObject, preferring Unicode text
 * over plain text, and passes the string to OnPaste.
 */
using VelneNo.Editor;

namespace Devart.SytaTor
{
	public class CustomSelection : Selection
	{
		#region Private Variables
		private StringEventHandler _pasteEvent;
		#endregion Private Variables

		#region Constructors
		public CustomSelection()
			: base()
		{
		}

		public CustomSelection(ISyntaxEdit owner)
			: base(owner)
		{
		}
		#endregion Constructors


		#region VelneNo Selection members

		public override void Paste()
		{
			base.Paste();
			// Runs only after base.Paste has returned, which matches the "after" timing of
			// AfterPaste.
			Paste(GetDataObject());
		}

		#endregion VelneNo Selection members


		#region Public Methods
		public void Paste(System.Windows.Forms.IDataObject obj)
		{
			object o;
			o = (obj != null ? obj.GetData(System.Windows.Forms.DataFormats.UnicodeText) : null);
			// Plain text is tried only when no Unicode text is present; a null data object, or one
			// holding neither format, raises no event.
			if (o == null)
				if (obj != null)
					o = obj.GetData(System.Windows.Forms.DataFormats.Text);
			if (o != null)
				OnPaste(o.ToString());
		}
		#endregion
		#region Event Raising Methods
		/// <summary>
		/// Raises CustomSelection.Paste event
		/// </summary>
		/// <param name="text">Pasted text</param>
		protected virtual void OnPaste(string text)
		{
			if (_pasteEvent != null)
				_pasteEvent(this, new StringEventArgs(text));
		}
		#endregion

		#region Events implementation

		/// <summary>
		/// Occurs after text was pasted in text editor
		/// </summary>
		public event StringEventHandler AfterPaste
		{
			add
			{
				_pasteEvent += value;
			}
			remove
			{
				_pasteEvent -= value;
			}
		}
		#endregion
		#region VelneNo.Editor.Selection members

		protected override void WriteToClipboard()
		{
			try
			{
				// An ExternalException or ThreadStateException from the base clipboard write is
				// caught and dropped, so the calling copy or cut goes on with no error.
				base.WriteToClipboard();
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
			}
			catch (System.Threading.ThreadStateException)
			{
			}
		}
		#endregion

	}

}
