/*
 * Dialog that shows a DataSet in a data view obtained from ServiceManager and docked to fill the
 * area above the Close button. Assigning the DataSet only stores it; the set is passed to the view
 * on the first activation, so it must be assigned before the form is first shown. On disposal, the
 * form also disposes the view when the view is disposable.
 */
#region Using

using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Devart.SytaTor;

#endregion

namespace Devart.SytaTor.Controls
{
	#region QueryResultsForm

	public class QueryResultsForm : SizeableDialog
	{
		#region Variables

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel pDataView;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button btClose;
		private IDataView dv;
		private DataSet set;
		private bool firstTime = true;

		#endregion

		#region Constructors and Destructors

		public QueryResultsForm()
		{ 
			useBarManager = true;
			// Set before InitializeComponent; the flags ask the base dialog to keep both the
			// form's position and its size.
			LayoutInfo = Devart.SytaTor.Utils.LayoutInfo.SaveFormPositions | Devart.SytaTor.Utils.LayoutInfo.SaveDialogSize;
			InitializeComponent();
			SetResNames();
			dv = ServiceManager.DataView.CreateDataView();
			((Control)dv).Parent = this.pDataView;
			((Control)dv).Dock = DockStyle.Fill;
		}

		#endregion

		#region Public

		public IDataView DataView
		{
			get { return dv; }
		}

		public DataSet DataSet
		{
			set { set = value; }
		}

		#endregion

		#region Protected

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			// Later activations leave the view alone, so assigning DataSet after the first
			// activation does not refresh it.
			if (firstTime)
			{
				firstTime = false;
				dv.ViewData(set);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (dv is IDisposable)
					((IDisposable)dv).Dispose();
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            panel1 = new System.Windows.Forms.Panel();
            btClose = new System.Windows.Forms.Button();
            pDataView = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(btClose);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(0, 323);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(492, 43);
            panel1.TabIndex = 0;
            // 
            // btClose
            // 
            btClose.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btClose.DialogResult = DialogResult.OK;
            btClose.FlatStyle = FlatStyle.System;
            btClose.Location = new System.Drawing.Point(407, 9);
            btClose.Name = "btClose";
            btClose.Size = new System.Drawing.Size(75, 24);
            btClose.TabIndex = 0;
            // 
            // pDataView
            // 
            pDataView.Dock = DockStyle.Fill;
            pDataView.Location = new System.Drawing.Point(0, 0);
            pDataView.Name = "pDataView";
            pDataView.Size = new System.Drawing.Size(492, 323);
            pDataView.TabIndex = 1;
            // 
            // QueryResultsForm
            // 
            this.AcceptButton = this.btClose;
            this.ClientSize = new System.Drawing.Size(492, 366);
            this.Controls.Add(pDataView);
            this.Controls.Add(panel1);
            this.MinimumSize = new System.Drawing.Size(200, 100);
            this.Name = "QueryResultsForm";
            panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region Private

		private void SetResNames()
		{
			this.Text = SytaTor.DocumentsRes.QueryResultsForm_Text;
			this.btClose.Text = SytaTor.DocumentsRes.QueryResultsForm_btCloseText;
		}
		#endregion
	}

	#endregion
}
