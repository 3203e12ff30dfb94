/*
 * Repository items for editing large-object values in grid cells. RepositoryItemLobEdit has two
 * flags, ForceIconic and DisplayIcon, defaulting to false and true. It returns as its default LOB
 * data the ILobData held by its EditorClassInfo, which must be a LobEditorClassInfo or the cast
 * throws. LobEditorClassInfo creates a Lob whose constructor flag is true only when the registered
 * editor type is BlobEditor. RepositoryItemBlobEdit hides the text box, names itself BlobEdit and
 * takes its class info from LobEditInfo.BlobInfo.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Data.SqlTypes;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using System.Windows.Forms;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using JallaRel.Data;
using DevExpress.XtraEditors;

namespace Devart.SytaTor
{
    /// <summary>
    /// Represents a LOB Editor
    /// </summary>
    public class RepositoryItemLobEdit : RepositoryItemBaseLobEdit
    {
        protected bool forceIconic = false;

        public override object DefaultLobData
        {
            get { return ((LobEditorClassInfo)EditorClassInfo).LobData; }
        }

        public bool ForceIconic
        {
            get { return forceIconic; }
            set { forceIconic = value; }
        }

        public bool DisplayIcon
        {
            get { return displayIcon; }
            set { displayIcon = value; }
        }

        protected bool displayIcon = true;
    }

    public class LobEditorClassInfo : EditorClassInfo
    {
        private ILobData lobData;

        public LobEditorClassInfo( string name, Type editorType,
            Type repositoryType, Type viewInfoType, BaseEditPainter painter,
            bool designTimeVisible, Image image )
            : base( name, editorType, repositoryType, viewInfoType, painter,
            designTimeVisible, image )
        {
            lobData = new Lob((editorType == typeof(BlobEditor)));
        }

        public ILobData LobData
        {
            get { return lobData; }
            set { lobData = value; }
        }
    }

    /// <summary>
    /// Represents a BLOB Editor
    /// </summary>
    public class RepositoryItemBlobEdit : RepositoryItemLobEdit
    {
        public RepositoryItemBlobEdit()
        {
            TextEditStyle = TextEditStyles.HideTextEditor;
        }

        public override string EditorTypeName
        {
            get { return "BlobEdit"; }
        }

        protected override EditorClassInfo EditorClassInfo
        {
            get { return LobEditInfo.BlobInfo; }
        }

    #region GetDisplayText
        public override string GetDisplayText(object editValue)
        {
            // Both flags must be set to get the single space; for example, ForceIconic true with
            // DisplayIcon false falls through, so a non-null value shows an empty string and a
            // null value shows NullText.
            if (ForceIconic && DisplayIcon)
                return " ";

            if (IsNullValue(editValue))
                return NullText;
            else
                return string.Empty;
        }
    #endregion
    }
}
