/*
 * Wraps a tree control so that redrawing can be suspended across nested update blocks, and so that
 * automatic scaling is cut off right after the first bounds change during ScaleCore.
 */
using System;

using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;

using Crownwood.DotNetMagic.Controls;
using System.Diagnostics.CodeAnalysis;
using JallaRel.Common;
using System.Windows.Forms;

#pragma warning disable 1591
namespace Devart.SytaTor.Controls
{
	public class CustomTreeView : TreeControl
	{
		/// <summary>
		/// Nesting depth of BeginUpdate calls. Redraw is switched off only on the step from 0 to 1
		/// and back on only on the step from 1 to 0.
		/// </summary>
		private int _updating;
		private bool _block_size_changed;

		public CustomTreeView()
			: base()
		{
			InitializeComponent();
		}

		public void BeginUpdate()
		{
			if (_updating == 0)
			{
				UnsafeNativeMethods.SendMessage(Handle, UnsafeNativeMethods.WM_SETREDRAW, 0, 0);
			}
			_updating++;
		}

		public void EndUpdate()
		{
			// An unmatched EndUpdate is ignored, so the counter never goes negative.
			if (_updating <= 0)
			{
				return;
			}
			_updating--;
			if (_updating == 0)
			{
				UnsafeNativeMethods.SendMessage(Handle, UnsafeNativeMethods.WM_SETREDRAW, 1, 0);
				Refresh();
			}
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, System.Windows.Forms.BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, width, height, specified);

			// The base call has already applied the new bounds. The throw only stops
			// base.ScaleCore from doing anything after this point, and ScaleCore swallows it.
			if (_block_size_changed)
			{
				throw new NotSupportedException();
			}
		}

		protected override void ScaleCore(float dx, float dy)
		{
			_block_size_changed = true;
			try
			{
				base.ScaleCore(dx, dy);
			}
			catch (NotSupportedException)
			{
			}
			finally
			{
				_block_size_changed = false;
			}
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoEdit = false;
			this.AllowDrop = false;
			this.IgnoreEnsureDisplayedH = true;
			this.ImageIndex = -1;
			this.LabelEdit = false;
			this.Name = "CustomTreeView";
			this.SelectedImageIndex = -1;
			this.ResumeLayout(false);
		}
	}
}
#pragma warning restore 1591
