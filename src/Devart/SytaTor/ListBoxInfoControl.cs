/*
 * Selects a run of list items from the first item through a chosen index, and a label below states
 * how many undo or redo actions that run covers. Keyboard, hover, wheel and scrollbar handlers all
 * feed SetSelection, which selects the run and rewrites the label. prevTopIndex holds the last top
 * row so scrollbar events can tell direction. Enter or a left button release raises ItemClick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Devart.SytaTor
{
    public class ListBoxInfoControl : PanelControl
    {
        #region Fields

        /// <summary>
        /// Caps the rows counted by VisibleHeight and is the step for Page Up and Page Down.
        /// </summary>
        private const int VisibleItemCount = 12;

        private Label lbItemsInfo;
        private ListBoxControl lbxItems;
        private DevExpress.XtraEditors.ScrollBarBase m_scrollbar;
        /// <summary>
        /// Top row recorded after the last selection change; scrollbar_Scroll compares the new
        /// scroll value to it.
        /// </summary>
        private int prevTopIndex;

        /// <summary>
        /// Set by a wheel turn and cleared by the next scrollbar ValueChanged, so only wheel-driven
        /// value changes move the selection there.
        /// </summary>
        private bool ResetTopItemAfterScroll = false;

        private bool scrolledDown;
        private bool undo;

        private EventHandler itemClick;

        #endregion


        public ListBoxInfoControl()
        {
            InitializeComponent();

            m_scrollbar = (DevExpress.XtraEditors.ScrollBarBase)lbxItems.ViewInfo.GetVScrollBar();

            m_scrollbar.Scroll += scrollbar_Scroll;
            m_scrollbar.ValueChanged += scrollbar_ValueChanged;
        }

        #region Properties

        public DevExpress.XtraEditors.Controls.ListBoxItemCollection Items
        {
            get { return lbxItems.Items; }
        }

        public int SelectedIndex
        {
            // With the selection running from item 0 through the index, the selected count minus
            // one is that index; no selection gives -1.
            get { return lbxItems.SelectedIndices.Count - 1; }
            set { SetSelection(value); }
        }

        public int VisibleHeight
        {
            get
            {
                int count = lbxItems.Items.Count;
                if (count > VisibleItemCount)
                    count = VisibleItemCount;

                // With 20 items the count is capped at 12, giving 12 × 14 + 22 = 190 pixels with
                // the sizes set in InitializeComponent.
                return count*lbxItems.ItemHeight + lbItemsInfo.Height;
            }
        }

        public bool Undo
        {
            get { return undo; }
            set { undo = value; }
        }
        #endregion

        #region Events

        public event System.EventHandler ItemClick
        {
            add { itemClick += value; }
            remove { itemClick -= value; }
        }

        #endregion

        private void OnItemClick()
        {
            if (itemClick != null)
                itemClick(this, EventArgs.Empty);
        }

        private void SetSelection(int index)
        {
            // IndexFromPoint yields -1 off any item, so a negative index leaves selection and
            // label untouched.
            if (index < 0)
                return;

            lbxItems.BeginUpdate();
            lbxItems.SelectedIndex = index;
            // Every item up to the index is selected so the run stays unbroken. MultiSimple mode
            // keeps the earlier selections, so items after the index are cleared.
            for (int i = 0; i < lbxItems.ItemCount; i++)
            {
                lbxItems.SetSelected(i, i <= index);
            }
            lbxItems.EndUpdate();

            // Index 0 means one action and uses the singular text; index 4 formats the plural text
            // with 5.
            if (undo)
                lbItemsInfo.Text = index == 0 ? ShellSR.UndoSingleAction : string.Format(ShellSR.UndoActions, index + 1);
            else
                lbItemsInfo.Text = index == 0 ? ShellSR.RedoSingleAction : string.Format(ShellSR.RedoActions, index + 1);
        }


        private void InitializeComponent()
        {
            this.lbxItems = new DevExpress.XtraEditors.ListBoxControl();
            this.lbItemsInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbxItems
            // 
            this.lbxItems.Appearance.Options.UseFont = true;
            this.lbxItems.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.lbxItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbxItems.ItemHeight = 14;
            this.lbxItems.Name = "lbxItems";
            this.lbxItems.Location = new System.Drawing.Point(0, 0);
            this.lbxItems.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.lbxItems.LookAndFeel.UseDefaultLookAndFeel = false;
            this.lbxItems.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.lbxItems.ShowToolTips = false;
            this.lbxItems.Size = new System.Drawing.Size(167, 168);
            this.lbxItems.TabIndex = 0;
            this.lbxItems.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.Items_PreviewKeyDown);
            this.lbxItems.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Items_MouseMove);
            this.lbxItems.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Items_MouseDown);
            this.lbxItems.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Items_MouseUp);
            this.lbxItems.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.Items_MouseWheel);
            this.lbxItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Items_KeyDown);
            // 
            // lbItemsInfo
            // 
            this.lbItemsInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbItemsInfo.BackColor = System.Drawing.SystemColors.ControlLight;
            this.lbItemsInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lbItemsInfo.Name = "lbItemsInfo";
            this.lbItemsInfo.Size = new System.Drawing.Size(167, 22);
            this.lbItemsInfo.TabIndex = 1;
            this.lbItemsInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ListBoxInfoControl
            // 
            this.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.Controls.Add(this.lbxItems);
            this.Controls.Add(this.lbItemsInfo);
            this.ResumeLayout();
        }

        #region Events

        private void Items_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            lbxItems.Focus();
            int selIndex = lbxItems.SelectedIndex;
            // Each navigation key moves the index and falls into default, which clamps it to the
            // list: Page Up from index 3 gives -9, clamped to 0. Unlisted keys also reach default
            // and reapply the current run.
            switch (e.KeyData)
            {
                case Keys.Up:
                    selIndex--;
                    goto default;
                case Keys.Down:
                    selIndex++;
                    goto default;
                case Keys.Prior:
                    selIndex = selIndex - VisibleItemCount;
                    goto default;
                case Keys.Next:
                    selIndex = selIndex + VisibleItemCount;
                    goto default;
                case Keys.Home:
                    selIndex = 0;
                    goto default;
                case Keys.End:
                    selIndex = lbxItems.ItemCount - 1;
                    goto default;

                    default:
                    selIndex = Math.Max(0, Math.Min(lbxItems.ItemCount - 1, selIndex));
                    SetSelection(selIndex);
                    prevTopIndex = lbxItems.TopIndex;
                    break;

                case Keys.Return:
                    OnItemClick();
                    break;
            }
        }


        private void Items_MouseWheel(object sender, MouseEventArgs e)
        {
            ResetTopItemAfterScroll = true;
            scrolledDown = e.Delta > 0;
        }

        private void scrollbar_ValueChanged(object sender, EventArgs e)
        {
            if (!ResetTopItemAfterScroll)
                return;

            ResetTopItemAfterScroll = false;
            if (scrolledDown)
            {
                SetSelection(lbxItems.TopIndex);
            }
            else
            {
                // Rows that fit: 168 / 14 = 12 at the designer size, so with TopIndex 5 the run
                // ends at 5 + 12 - 1 = 16.
                double count = Convert.ToDouble(lbxItems.Height / lbxItems.ItemHeight);
                SetSelection(lbxItems.TopIndex + Convert.ToInt32(Math.Truncate(count)) - 1);
            }

            prevTopIndex = lbxItems.TopIndex;
        }

        private void scrollbar_Scroll(object sender, ScrollEventArgs e)
        {
            // A larger value selects through the last shown row, a smaller one through the new top
            // row; an unchanged value keeps the selection.
            if (e.NewValue > prevTopIndex)
            {
                double count = Convert.ToDouble(lbxItems.Height / lbxItems.ItemHeight);
                SetSelection(lbxItems.TopIndex + Convert.ToInt32(Math.Truncate(count)) - 1);
            }
            else
            {
                if (e.NewValue < prevTopIndex)
                    SetSelection(e.NewValue);
            }

            prevTopIndex = lbxItems.TopIndex;
        }

        private void Items_MouseMove(object sender, MouseEventArgs e)
        {
            lbxItems.Focus();
            SetSelection(lbxItems.IndexFromPoint(e.Location));
        }
        private void Items_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                OnItemClick();
        }

        private void Items_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                lbxItems.SetSelected(lbxItems.IndexFromPoint(e.Location), false);
        }

        private void Items_KeyDown(object sender, KeyEventArgs e)
        {
            // Every key is marked handled, leaving navigation to Items_PreviewKeyDown.
            e.Handled = true;
        }

        #endregion
    }
}
