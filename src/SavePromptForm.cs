using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;

/// <summary>
/// An entry of the save prompt: a document, project or header text, indented under its project.
/// </summary>
internal sealed class SaveItem
{
	public object Item;
	public bool Indent;

	public SaveItem(object item, bool indent)
	{
		Item = item;
		Indent = indent;
	}

	public override string ToString()
	{
		return (Indent ? "    " : string.Empty) + Item;
	}
}

/// <summary>
/// Asks which of the changed documents to save: Yes saves the selected ones, No none, Cancel
/// stops the operation.
/// </summary>
internal sealed class SavePromptForm : Form
{
	private CheckedListBox list = new CheckedListBox();
	private Button btCancel;
	private bool allowSelectItems = true;

	public SavePromptForm()
	{
		Text = ServiceManager.Shell.ApplicationName;
		FormBorderStyle = FormBorderStyle.FixedDialog;
		StartPosition = FormStartPosition.CenterParent;
		MinimizeBox = MaximizeBox = ShowInTaskbar = false;
		ClientSize = new Size(400, 260);
		Label prompt = new Label();
		prompt.Text = CommonRes.SavePromptForm_lbPromptText;
		prompt.SetBounds(8, 8, 384, 20);
		list.SetBounds(8, 30, 384, 186);
		list.CheckOnClick = true;
		list.ItemCheck += new ItemCheckEventHandler(OnItemCheck);
		Controls.Add(prompt);
		Controls.Add(list);
		AcceptButton = AddButton(CommonRes.SavePromptForm_btYesText, DialogResult.Yes, 152);
		AddButton(CommonRes.SavePromptForm_btNoText, DialogResult.No, 232);
		btCancel = AddButton(CommonRes.SavePromptForm_btCancelText, DialogResult.Cancel, 312);
		CancelButton = btCancel;
	}

	private Button AddButton(string text, DialogResult result, int left)
	{
		Button button = new Button();
		button.Text = text;
		button.DialogResult = result;
		button.SetBounds(left, 226, 75, 23);
		Controls.Add(button);
		return button;
	}

	/// <summary>
	/// When false the check marks stay as added.
	/// </summary>
	public bool AllowSelectItems
	{
		get { return allowSelectItems; }
		set { allowSelectItems = value; }
	}

	public bool ShowCancelButton
	{
		get { return btCancel.Visible; }
		set
		{
			btCancel.Visible = value;
			ControlBox = value;
		}
	}

	public void AddItem(object item, bool indent, bool selected)
	{
		bool allow = allowSelectItems;
		allowSelectItems = true;
		list.Items.Add(new SaveItem(item, indent), selected);
		allowSelectItems = allow;
	}

	public IList GetSelectedItems()
	{
		return new ArrayList(list.CheckedItems);
	}

	private void OnItemCheck(object sender, ItemCheckEventArgs e)
	{
		if (!allowSelectItems)
			e.NewValue = e.CurrentValue;
	}
}
