/*
 * Label that raises LinkClicked after each mouse release over it, once the base mouse-up handling
 * has run. The constructor sets only the normal link color, so the focused and pressed colors stay
 * the default empty Color until assigned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.App.StartPage
{
	public class CustomLinkLabel : CustomLabel
	{
		private Color _linkColor;
		private Color _focusedLinkColor;
		private Color _pressedLinkColor;
		private EventHandler _linkClicked;

		public CustomLinkLabel()
		{
			LinkColor = Color.FromArgb(82, 127, 189);
		}

		/// <summary>
		/// Link label normal color
		/// </summary>
		public Color LinkColor
		{
			get
			{
				return _linkColor;
			}
			set
			{
				_linkColor = value;
			}
		}

		/// <summary>
		/// Link focused color
		/// </summary>
		public Color FocusedLinkColor
		{
			get
			{
				return _focusedLinkColor;
			}
			set
			{
				_focusedLinkColor = value;
			}
		}

		/// <summary>
		/// Link pressed color
		/// </summary>
		public Color PressedLinkColor
		{
			get
			{
				return _pressedLinkColor;
			}
			set
			{
				_pressedLinkColor = value;
			}
		}


		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Fires on every mouse-up, whichever button was released; the null check skips raising
			// when nobody has subscribed.
			if (_linkClicked != null)
				_linkClicked(this, EventArgs.Empty);
		}

		/// <summary>
		/// Adding and removing under a lock on the instance keeps subscriptions made at the same
		/// moment from dropping each other's handlers.
		/// </summary>
		public event EventHandler LinkClicked
		{
			add
			{
				lock (this)
					_linkClicked += value;
			}
			remove
			{
				lock (this)
					_linkClicked -= value;
			}
		}

	}
}
