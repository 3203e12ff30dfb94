/*
 * Edits a StringCollection inside the list dialog. The constructor copies the strings into the
 * list box; the text box and buttons then add, replace and delete entries there, and only the OK
 * button writes the list back by clearing and refilling the same collection. UpdateButtons
 * recomputes which edits are allowed after each change and, when asked, refuses text already in
 * the list. Enter presses Add while the text box has focus and OK while the list has focus.
 */
#region Using

using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;

using Devart.SytaTor.Utils;

#endregion

namespace Devart.SytaTor.Controls
{
	#region StringsEditorForm

	public class StringsEditorForm : ListEditorForm
	{
		#region Variables

		private System.Windows.Forms.TextBox edValue;
		private System.ComponentModel.Container components = null;
		private StringCollection strings;
		private bool checkUnique;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// The base constructor runs first, so this InitializeComponent only adds handlers and the
		/// text box to controls that already exist.
		/// </summary>
		public StringsEditorForm(StringCollection strings, bool checkUnique)
		{
			InitializeComponent();
			SetResNames();
			this.checkUnique = checkUnique;
			this.strings = strings;
			foreach(string s in strings)
				lbxValues.Items.Add(s);
			this.btReplace.Enabled = strings.Count > 0;
			this.btDelete.Enabled = this.btReplace.Enabled;
			if (strings.Count > 0)
				lbxValues.SelectedIndex = 0;
			else
				this.ActiveControl = edValue;

			// Overrides the Replace and Delete states set just above, applying the full rules.
			UpdateButtons();
			HelpKeyword = CommonHelpKeywords.StringsEditor;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#endregion

		#region Public

		public StringCollection Strings
		{
			get { return this.strings; }
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.edValue = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lbxValues
			// 
			this.lbxValues.Enter += new System.EventHandler(this.lbxValues_Enter);
			this.lbxValues.SelectedIndexChanged += new System.EventHandler(this.lbxValues_SelectedIndexChanged);
			// 
			// btAdd
			// 
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// edValue
			// 
			this.edValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.edValue.Location = new System.Drawing.Point(8, 168);
			this.edValue.Name = "edValue";
			this.edValue.Size = new System.Drawing.Size(296, 21);
			this.edValue.TabIndex = 1;
			this.edValue.Text = "";
			this.edValue.TextChanged += new System.EventHandler(this.edValue_TextChanged);
			this.edValue.Enter += new System.EventHandler(this.edValue_Enter);
			// 
			// btReplace
			// 
			this.btReplace.Click += new System.EventHandler(this.btReplace_Click);
			// 
			// btDelete
			// 
			this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
			// 
			// btOK
			// 
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// StringsEditorForm
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.edValue });
			this.Name = "StringsEditorForm";
			this.ResumeLayout(false);
		}
		#endregion

		#region Private

		private void UpdateButtons()
		{
			// Update delete button state
			string selValue = string.Empty;
			if (lbxValues.SelectedItem != null)
				selValue = (string)lbxValues.SelectedItem;

			this.btDelete.Enabled = (selValue != string.Empty);

			bool unique = true;
			if (checkUnique)
			{
				// The comparison is case-sensitive: with "Abc" listed, "abc" still counts as
				// unique.
				for (int i = 0; i < lbxValues.Items.Count; i++)
					if (string.Compare((string)lbxValues.Items[i],
						edValue.Text, false) == 0)
					{
						unique = false;
						break;
					}
			}

			// For example, with items "a" and "b" and "b" selected under checkUnique, the text "b"
			// disables both Add and Replace, while the text "c" enables both.
			this.btReplace.Enabled = (unique && (selValue != string.Empty) &&
				(edValue.Text != string.Empty) && (selValue != edValue.Text));
			this.btAdd.Enabled = (unique && (edValue.Text != string.Empty));
		}

		private void SetResNames()
		{
			this.Text = SytaTor.CommonRes.StringsEditorForm_Text;
		}
		#endregion

		#region Event handlers

		private void btOK_Click(object sender, System.EventArgs e)
		{
			// Cancel never runs this handler, so the caller's collection changes only when the
			// dialog is confirmed with OK.
			strings.Clear();
			foreach(object ob in lbxValues.Items)
				strings.Add((string)ob);
		}

		private void lbxValues_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (lbxValues.SelectedItem != null)
				edValue.Text = lbxValues.SelectedItem.ToString();
			else
				edValue.Text = string.Empty;
		}

		private void btAdd_Click(object sender, System.EventArgs e)
		{
			if (edValue.Text != string.Empty)
			{
				// Selecting the new item copies it into the text box through SelectedIndexChanged,
				// which is why the text is cleared afterwards.
				lbxValues.SelectedIndex = lbxValues.Items.Add(edValue.Text);
				edValue.Text = string.Empty;
				UpdateButtons();
				edValue.Select();
			}
		}

		private void btReplace_Click(object sender, System.EventArgs e)
		{
			if (lbxValues.SelectedIndex >= 0)
			{
				lbxValues.Items[lbxValues.SelectedIndex] = edValue.Text;
				UpdateButtons();
			}
		}

		private void btDelete_Click(object sender, System.EventArgs e)
		{
			if (lbxValues.SelectedIndex >= 0)
			{
				int index = lbxValues.SelectedIndex;
				lbxValues.Items.RemoveAt(index);
				// Keeps the same position selected, or the previous one after the last item is
				// removed; for example, deleting index 2 of 3 selects index 1, and emptying the
				// list leaves nothing selected.
				if (index >= lbxValues.Items.Count)
					index--;
				if (index >= 0)
					lbxValues.SelectedIndex = index;

				UpdateButtons();
			}
		}

		private void lbxValues_Enter(object sender, System.EventArgs e)
		{
			this.AcceptButton = btOK;
		}

		private void edValue_Enter(object sender, System.EventArgs e)
		{
			edValue.SelectAll();
			this.AcceptButton = btAdd;
		}

		private void edValue_TextChanged(object sender, System.EventArgs e)
		{
			UpdateButtons();
		}
		#endregion
	}

	#endregion
}
