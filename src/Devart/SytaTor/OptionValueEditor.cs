/*
 * A modal dialog that asks for a positive integer option value. The constructor needs a boxed int,
 * or it throws ArgumentException, and a caption; it copies them into the editable combo box,
 * preset with 10 to 10000, and the label. For a Russian interface it also widens the form. OK
 * parses the combo text: a value below 1 or text that does not parse is reported through
 * ServiceManager.HandleException and the dialog stays open. A valid value is stored in Result and
 * closes the dialog with OK. Cancel closes it without a handler, so Result stays null.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor; 
using Devart.SytaTor.Controls; 
using Devart.SytaTor.Utils;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Drawing;

using System;
using JallaRel.Data; 
using System.ComponentModel;


namespace Devart.SytaTor
{
    public class OptionValueEditor : SizeableDialog
    {
        private Button btCancel;
        private Button btOk;
        private Label lbCaption;
        private ComboBox cbOptionValue;
        private object result;

        private System.ComponentModel.Container components;

        public OptionValueEditor(object data, string caption)
        {
            InitializeComponent();
            // This must run after InitializeComponent, because it writes to the buttons it
            // creates.
            LocalizeForm();

            if (data is int) {
                cbOptionValue.Text = data.ToString();
                lbCaption.Text = caption;
            } else {
                throw new ArgumentException();
            }
            HelpKeyword = CommonHelpKeywords.OptionValueEditor;

            if (ServiceManager.Shell.ProductInfo.Language == LanguageType.Russian) {
                this.SuspendLayout();
                // The label auto-sizes to its caption, so the form becomes the caption width plus
                // 20 pixels, and the combo box takes the label's size.
                this.Size = new Size(lbCaption.Size.Width + 20, this.Size.Height);
                cbOptionValue.Size = lbCaption.Size;
                btCancel.Left = btCancel.Left + 50;
                btOk.Left = btOk.Left + 50;
                this.ResumeLayout();
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Gets user input data
        /// </summary>
        public object Result
        {
            get { return result; }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btCancel = new System.Windows.Forms.Button();
            this.btOk = new System.Windows.Forms.Button();
            this.lbCaption = new System.Windows.Forms.Label();
            this.cbOptionValue = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCancel.Location = new System.Drawing.Point(156, 56);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 25);
            this.btCancel.TabIndex = 3;
            // 
            // btOk
            // 
            this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOk.Location = new System.Drawing.Point(71, 56);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(75, 25);
            this.btOk.TabIndex = 2;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // lbCaption
            // 
            this.lbCaption.AutoSize = true;
            this.lbCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbCaption.Location = new System.Drawing.Point(8, 8);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new System.Drawing.Size(133, 16);
            this.lbCaption.TabIndex = 0;
            // 
            // cbOptionValue
            // 
            this.cbOptionValue.Items.AddRange(new object[] {
																"10",
																"100",
																"1000",
																"10000"});
            this.cbOptionValue.Location = new System.Drawing.Point(8, 24);
            this.cbOptionValue.Name = "cbOptionValue";
            this.cbOptionValue.Size = new System.Drawing.Size(224, 21);
            this.cbOptionValue.TabIndex = 1;
            // 
            // OptionValueEditor
            // 
            this.AcceptButton = this.btOk;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(240, 86);
            this.Controls.Add(this.cbOptionValue);
            this.Controls.Add(this.lbCaption);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.btCancel);
            this.ActiveControl = this.cbOptionValue;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Name = "OptionValueEditor";
            this.ResumeLayout(false);

        }
        #endregion

        #region Support methods
        void LocalizeForm()
        {
            btCancel.Text = CommonRes.OptionValueEditor_btCancelText;
            btOk.Text = CommonRes.OptionValueEditor_btOkText;
            Text = CommonRes.OptionValueEditor_Text;
        }
        #endregion //Support methods

        #region Events
        void btOk_Click(object sender, EventArgs e)
        {
            try {
                // Empty or non-numeric text throws FormatException, and text beyond the int range
                // throws OverflowException; the catch below reports both as the same invalid-value
                // error.
                int optionValue = Convert.ToInt32(cbOptionValue.Text);
                if (optionValue < 1)
                    throw new DbToolsException(ErrorsRes.InvalidValue);
                result = optionValue;
                DialogResult = DialogResult.OK;
            } catch (Exception ex) {
                ServiceManager.HandleException(this, new DbToolsException(ErrorsRes.InvalidValue, ex));
            }
        }
        #endregion //Events
    } 
}
