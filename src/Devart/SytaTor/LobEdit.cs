/*
 * Defines the table-cell editors for large binary and large text values. Each shows an icon in
 * place of content that is not text or is too long, and both can open an editing dialog. One
 * shared LobEditInfo, built once, holds the class info for each kind, with its name, editor,
 * repository item, view info, painter and image. The editors, repository items and painters work
 * through those infos. The painters draw the image centred in the cell when the display text is
 * empty. GetDisplayText returns that empty text for long strings or forced iconic items. The
 * ellipsis button or F2 opens the LOB form, and the value is written back only if it was accepted
 * and changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace Devart.SytaTor
{
    /// <summary>
	/// Describes LobEdit editor
	/// </summary>
	public class LobEditInfo
	{
	    /// <summary>
	    /// Indicates the minimum length of the string that should be considered a "long" one
	    /// </summary>
	    public const int MinClobLength = 200;

        /// <summary>
        /// Created by the static constructor, so both class infos exist before the first BlobInfo
        /// or ClobInfo read.
        /// </summary>
        private static readonly LobEditInfo instance;

        private EditorClassInfo blobEditorClassInfo;
        private EditorClassInfo clobEditorClassInfo;

		private LobEditInfo()
		{
			Image lobImage = ServiceManager.Images.GetImage(1014);
			blobEditorClassInfo = new LobEditorClassInfo("BlobEdit", typeof(BlobEditor), typeof(RepositoryItemBlobEdit),
				typeof(BlobEditViewInfo), new LobEditPainter(lobImage), false, lobImage);

			lobImage = ServiceManager.Images.GetImage(1013);
			clobEditorClassInfo = new LobEditorClassInfo("ClobEdit", typeof(ClobEditor), typeof(RepositoryItemClobEdit),
				typeof(ClobEditViewInfo), new ClobEditPainter(lobImage), false, lobImage);
		}

		static LobEditInfo()
		{
			instance = new LobEditInfo();
		}

		internal static RepositoryItemBlobEdit BlobEditItem
		{
			get { return new RepositoryItemBlobEdit(); }
		}

		internal static RepositoryItemClobEdit ClobEditItem
		{
			get { return new RepositoryItemClobEdit(); }
		}

		public static EditorClassInfo BlobInfo
		{
			get { return instance.blobEditorClassInfo; }
		}

		public static EditorClassInfo ClobInfo
		{
			get { return instance.clobEditorClassInfo; }
		}

        /// <summary>
        /// Determines whether the specified <c>EditValue</c> should be displayed as a "long" string
        /// </summary>
        /// <param name="editValue"><c>EditValue</c> of LobEdit</param>
        /// <returns>True, if <c>editValue</c> should be treated as a "long" string, else False</returns>
        public static bool IsLongString(object editValue)
        {
            if (editValue == null)
                return false;
            // Values that are not strings, such as byte arrays, are never long.
            string s = editValue as string;
            if (s == null)
                return false;
            return IsLongString((s).Length);
        }

		/// <summary>
		/// Determines whether the specified length is the length of a "long" string
		/// </summary>
		/// <param name="length">The length</param>
		/// <returns>True, if the string with <c>length</c> length should be considered a "long" string, else - False</returns>
		public static bool IsLongString(int length)
		{
			// A string is long only above 4000 characters: a length of 4000 gives false, 4001
			// gives true.
			return length > 4000;
		}
	}

	/// <summary>
	/// Describes the RepositoryItemClobEdit
	/// </summary>
	public class RepositoryItemClobEdit : RepositoryItemLobEdit
	{
		public override BaseEdit CreateEditor()
		{
			// Carries this item's forceIconic setting over to the properties of the newly created
			// editor.
			ButtonEdit edit = (base.CreateEditor() as ButtonEdit);
			(edit.Properties as RepositoryItemClobEdit).ForceIconic = forceIconic;
			return edit;
		}

		public override string EditorTypeName
		{
			get { return "ClobEdit"; }
		}

        /// <summary>
        /// Gets a text editor style for the current LobEdit control
        /// </summary>
        public override TextEditStyles TextEditStyle
        {
			get
			{
				// Long values or forced iconic mode hide the text box, leaving the painter's icon.
				if ((OwnerEdit != null && LobEditInfo.IsLongString(OwnerEdit.EditValue)) || forceIconic)
					return TextEditStyles.HideTextEditor;
				return base.TextEditStyle;
			}
        }

        /// <summary>
		/// Get whether the specified editValue is NullValue or DBNull.
		/// You need to use this method for correct behavior in cell to cell editing mode.
        /// </summary>
		/// <param name="editValue">The specified editValue.</param>
		/// <returns>Whether the editValue is NullValue or DBNull.</returns>
        public bool PublishedIsNullValue(object editValue)
        {
            return IsNullValue(editValue);
        }

		public virtual bool HasEmptyString(object editValue)
		{
			// True for a non-null value whose text is empty, e.g. "".
			return !IsNullValue(editValue) && editValue.ToString().Length == 0;
		}

		public override string GetDisplayText(object editValue)
		{
			if (IsNullValue(editValue))
				return NullText;

			// An empty result makes LobEditPainter draw the icon in place of text.
			if (ForceIconic && DisplayIcon)
				return string.Empty;

			// Strings are used as they are; other values use the base formatting.
			string result = editValue is string ? (string)editValue : base.GetDisplayText(editValue);
			if (LobEditInfo.IsLongString(result) && DisplayIcon)
				return string.Empty;

			return result;
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get { return LobEditInfo.ClobInfo; }
		}
	}

    public class BlobEditViewInfo : ButtonEditViewInfo
    {
		public BlobEditViewInfo(RepositoryItem item) : base(item)
        {
        }

        protected override string GetDisplayText()
        {
			return Item.GetDisplayText(EditValue);
        }
    }

	public class ClobEditViewInfo : ButtonEditViewInfo
	{
		public ClobEditViewInfo(RepositoryItem item)
			: base(item)
		{
		}

		protected override string GetDisplayText()
		{
			return Item.GetDisplayText(EditValue);
		}

		public virtual bool HasLongText
		{
			// Measures the display text, not the raw value, so it follows whatever GetDisplayText
			// returns.
			get { return LobEditInfo.IsLongString(Item.GetDisplayText(EditValue)); }
		}
	}

    /// <summary>
    /// Describes the LobEdit control
    /// </summary>
    public class LobEdit: ButtonEdit
    {
        /// <summary>
        /// Gets the properties of the control
        /// </summary>
		public new RepositoryItemLobEdit Properties
        {
			get { return base.Properties as RepositoryItemLobEdit; }
        }


        /// <summary>
        /// Shows the editor form
        /// </summary>
        public void ShowEditorForm()
        {
			// The LOB data comes from this editor's class info and is loaded with the current
			// value before the form opens.
			ILobData lobData = ((LobEditorClassInfo)EditorClassInfo).LobData;
			lobData.Initialize(EditValue);
			LobEditorForm lobForm = new LobEditorForm();
			// The value is written back only on OK with a reported change. Cancel, or an exception
			// swallowed by ShowLob, leaves it untouched.
			if (lobForm.ShowLob(lobData) == DialogResult.OK && lobData.Modified)
			{
				IsModified = true;
				EditValue = lobData.Value;
			}
			lobForm.Dispose();
			GC.Collect();
        }

		protected override void OnClickButton(DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs buttonInfo)
		{
			base.OnClickButton(buttonInfo);

			// Only the ellipsis button opens the form; other buttons get the base behaviour alone.
			if (buttonInfo.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)
				ShowEditorForm();
		}

		protected override void OnKeyDown(KeyEventArgs e)
        {
			if (e.KeyCode == Keys.F2)
			{
				ShowEditorForm();
				// The key is marked handled before the base handler sees it.
				e.Handled = true;
			}
			base.OnKeyDown(e);
        }
    }

	public class LobEditPainter : DevExpress.XtraEditors.Drawing.ButtonEditPainter
	{
		protected Image image = null;

		public LobEditPainter(Image img)
		{
			image = img;
		}

		protected virtual bool NeedDrawIcon(DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo vi)
		{
			RepositoryItemLobEdit lobEdit = vi.Item as RepositoryItemLobEdit;
			// The icon replaces text only when the display text is null or empty and the item
			// allows icons.
			return String.IsNullOrEmpty(vi.Item.GetDisplayText(vi.EditValue)) && lobEdit.DisplayIcon;
		}

		protected override void DrawContent(DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs info)
		{
			base.DrawContent(info);
			DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo vi = info.ViewInfo as DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo;
			if (NeedDrawIcon(vi))
				DrawLobIcon(image, info);
		}

		public static void DrawLobIcon(Image image, DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs info)
		{
			DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo vi = info.ViewInfo as DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo;
			// Null, DBNull or a missing image draws nothing.
			if (vi.EditValue != null && vi.EditValue != DBNull.Value && image != null)
			{
				//get bounds
				Rectangle bounds = vi.Bounds; //draw full area

				int iconWidth = image.Width;
				int iconHeight = image.Height;

				// When printing, the cell bounds and icon size are converted from pixels to
				// document units, rounding halves up.
				if (info.Paint is DevExpress.Utils.Paint.XPrintPaint)
				{
					RectangleF boundsf = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					boundsf = DevExpress.XtraPrinting.GraphicsUnitConverter.PixelToDoc(boundsf);
					bounds.X = (int)(boundsf.X + 0.5f);
					bounds.Y = (int)(boundsf.Y + 0.5f);
					bounds.Width = (int)(boundsf.Right - boundsf.Left + 0.5f);
					bounds.Height = (int)(boundsf.Bottom - boundsf.Top + 0.5f);

					boundsf.Location = PointF.Empty;
					boundsf.Size = new SizeF(iconWidth, iconHeight);
					boundsf = DevExpress.XtraPrinting.GraphicsUnitConverter.PixelToDoc(boundsf);
					iconWidth = (int)(boundsf.Width + 0.5f);
					iconHeight = (int)(boundsf.Height + 0.5f);
				}

				// Centres the icon. For example, a width of 100 with a 16-pixel icon gives x =
				// bounds.X + 42.
				int x = bounds.X + (bounds.Width - iconWidth) / 2;
				int y = bounds.Y + (bounds.Height - iconHeight) / 2;

				info.Graphics.DrawImageUnscaled(image, x, y);
			}
		}
	}


	public class ClobEditPainter : LobEditPainter
	{
		public ClobEditPainter(Image img) : base(img)
		{
		}

		protected override bool NeedDrawIcon(DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo vi)
		{
			// An empty, non-null string draws no icon, so the cell stays blank.
			return base.NeedDrawIcon(vi) && !((RepositoryItemClobEdit)vi.Item).HasEmptyString(vi.EditValue);
		}
	}

	public class ReadOnlyLobEditPainter : DevExpress.XtraEditors.Drawing.TextEditPainter
	{
		Image image = null;

		public ReadOnlyLobEditPainter(Image img)
		{
			image = img;
		}

		protected override void DrawContent(DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs info)
		{
			base.DrawContent(info);
			// Draws the icon over the text whenever the value is not null, with no display-text
			// check.
			LobEditPainter.DrawLobIcon(image, info);
		}
	}
}

internal class BlobEditor : Devart.SytaTor.LobEdit
{
	protected override EditorClassInfo EditorClassInfo
	{
		get { return Devart.SytaTor.LobEditInfo.BlobInfo; }
	}
}

internal class ClobEditor : Devart.SytaTor.LobEdit
{
	protected override EditorClassInfo EditorClassInfo
	{
		get { return Devart.SytaTor.LobEditInfo.ClobInfo; }
	}

	protected override void UpdateMaskBoxDisplayText()
	{
		// A null value leaves the mask box empty, bypassing the base display text.
		if (((Devart.SytaTor.RepositoryItemClobEdit)Properties).PublishedIsNullValue(EditValue))
		{
			MaskBox.SetEditValue(null, string.Empty, true);
			return;
		}
		base.UpdateMaskBoxDisplayText();
	}
}
