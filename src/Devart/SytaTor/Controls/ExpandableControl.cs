/*
 * A panel that shows a captioned group box and can fold it into a short strip. The button, the
 * caption or its mnemonic toggles the state: collapsing swaps the group box for a thin line and
 * shrinks Height to CollapsedHeight, and expanding restores the remembered height. Children added
 * through Controls after construction go into the group box, so they hide with it. Expand and
 * Collapse are raised after the state flips but before the height changes, so handlers still see
 * the old height.
 */
#region Using

using System;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor.Utils;

#endregion

namespace Devart.SytaTor.Controls
{
	#region ExpandableControl

	public class ExpandableControl : Panel
	{
		#region Variables

		private System.Windows.Forms.GroupBox gbGroupBox;
		private System.Windows.Forms.Button btButton;
		private System.Windows.Forms.Label lbLabel;
		private Devart.SytaTor.LineControl lbSplit;
		private System.Windows.Forms.Control parentControl;
		private System.ComponentModel.Container components = null;
		private int collapsedHeight = 20;
		private bool expanded = true;
		/// <summary>
		/// True only while the constructor runs, so the Controls.Add calls in InitializeComponent
		/// reach the panel itself rather than the group box.
		/// </summary>
		private bool constructor = false;
		private int expandedHeight;

		#endregion

		#region Constructors and Destructors

		public ExpandableControl()
		{
			constructor = true;
			InitializeComponent();
			WinUtils.FixFPU();
			btButton.Font = new System.Drawing.Font("Courier New", 12f);
			btButton.Text = "-";
			constructor = false;
		}

		/// <summary>
		/// Anchor None keeps the control from stretching with its container.
		/// </summary>
		public ExpandableControl(Control parentControl) : this()
		{
			this.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.parentControl = parentControl;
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

		public int CollapsedHeight
		{
			get { return collapsedHeight; }
			set { collapsedHeight = value; }
		}

		/// <summary>
		/// Hides Control.Parent: reading and writing it only touch the parentControl field, not the
		/// control's real container.
		/// </summary>
		public new Control Parent
		{
			get { return parentControl; }
			set { parentControl = value; }
		}

		public int ExpandedHeight 
		{
			get { return expandedHeight; }
		}

		public bool IsExpanded
		{
			get { return expanded; }
			set
			{
				// Setting the current value does nothing; the other value makes exactly one toggle
				// through DoExpand.
				if (expanded != value)
					DoExpand();
			}
		}

		public override string Text 
		{
			get { return lbLabel.Text; }
			set { lbLabel.Text = value; }
		}

		/// <summary>
		/// Hides Control.Size, so a size set through this property also resizes the group box and
		/// caption and becomes the height restored on expand; a Size set through a plain Control
		/// reference skips all of this.
		/// </summary>
		public new Size Size 
		{
			get { return base.Size; }
			set 
			{ 
				base.Size = value; 
				gbGroupBox.Size = value;
				lbLabel.Width = value.Width - 10;
				expandedHeight = value.Height;
			}
		}

		public new System.Windows.Forms.Control.ControlCollection Controls
		{
			get
			{
				if (!constructor)
					return gbGroupBox.Controls;
				else
					return base.Controls;
			}
		}

		#endregion

		#region Event triggers

		public event EventHandler Expand;
		public event EventHandler Collapse;

		#endregion

		#region Protected

		protected override void OnResize( EventArgs e )
		{
			base.OnResize( e );
			gbGroupBox.Width = this.Width;
			lbSplit.Width = gbGroupBox.Width - 10;
		}

		/// <summary>
		/// Typing the caption's mnemonic character toggles the panel just as a click does.
		/// </summary>
		protected override bool ProcessMnemonic(char charCode)
		{
			if (IsMnemonic(charCode, this.lbLabel.Text))
			{
				DoExpand();
				return true;
			}
			return base.ProcessMnemonic(charCode);
		}

		#endregion

		#region Private

		private void DoExpand()
		{
			if (expanded)
				expandedHeight = Height;

			gbGroupBox.Visible = !expanded;
			lbSplit.Visible = expanded;

			WinUtils.FixFPU();
			if (expanded)
			{
				btButton.Text = "+";
				btButton.Font = new System.Drawing.Font("Courier New", 9.4f);
			}
			else
			{
				btButton.Text = "-";
				btButton.Font = new System.Drawing.Font("Courier New", 12f);
			}
			expanded = !expanded;

			if (expanded)
				OnExpand();
			else
				OnCollapse();
		
			// Height is recorded just before collapsing so that an expand can return to it; for
			// example, a panel expanded at 150 with CollapsedHeight 20 goes to 20 and then back to
			// 150.
			if (!expanded)
			{
				expandedHeight = Height;
				Height = collapsedHeight;
			}
			else
				Height = expandedHeight;
		}

		#endregion

		#region Basic event triggers

		private void OnExpand()
		{
			if (Expand != null)
				Expand(this, EventArgs.Empty);
		}

		private void OnCollapse()
		{
			if (Collapse != null)
				Collapse(this, EventArgs.Empty);
		}
		#endregion

		#region Event handlers

		private void btButton_Click(object sender, System.EventArgs e)
		{
			DoExpand();
		}

		private void lbLabel_Click(object sender, System.EventArgs e)
		{
			DoExpand();		
			btButton.Focus();
		}

        #endregion

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            lbSplit = new Devart.SytaTor.LineControl();
            gbGroupBox = new System.Windows.Forms.GroupBox();
            btButton = new System.Windows.Forms.Button();
            lbLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbSplit
            // 
            lbSplit.Location = new System.Drawing.Point(5, 6);
            lbSplit.Name = "lbSplit";
            lbSplit.Size = new System.Drawing.Size(140, 2);
            lbSplit.Visible = false;
            // 
            // gbGroupBox
            // 
            gbGroupBox.FlatStyle = FlatStyle.System;
            gbGroupBox.Location = new System.Drawing.Point(0, 0);
            gbGroupBox.Name = "gbGroupBox";
            gbGroupBox.Size = new System.Drawing.Size(150, 150);
            gbGroupBox.TabIndex = 2;
            gbGroupBox.TabStop = false;
            // 
            // btButton
            // 
            btButton.FlatStyle = FlatStyle.System;
            btButton.Location = new System.Drawing.Point(0, 0);
            btButton.Name = "btButton";
            btButton.Size = new System.Drawing.Size(16, 16);
            btButton.TabIndex = 1;
            btButton.Click += new System.EventHandler(this.btButton_Click);
            // 
            // lbLabel
            // 
            lbLabel.AutoSize = true;
            lbLabel.FlatStyle = FlatStyle.System;
            lbLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            lbLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lbLabel.Location = new System.Drawing.Point(16, 1);
            lbLabel.Name = "lbLabel";
            lbLabel.Size = new System.Drawing.Size(26, 16);
            lbLabel.TabIndex = 0;
            lbLabel.Click += new System.EventHandler(this.lbLabel_Click);
            lbLabel.DoubleClick += new System.EventHandler(this.lbLabel_Click);
            // 
            // ExpandableControl
            // 
            this.Controls.Add(lbLabel);
            this.Controls.Add(btButton);
            this.Controls.Add(gbGroupBox);
            this.Controls.Add(lbSplit);
            Size = new System.Drawing.Size(150, 150);
            this.ResumeLayout(false);
        }
		#endregion
	}
	#endregion
}
