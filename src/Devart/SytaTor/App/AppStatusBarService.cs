/*
 * Puts status text, the editor caret position and an operation's image into the main form's status
 * bar. The bar items are created lazily on the first call that needs them, because the main form
 * and its bar manager may not exist yet. Until then, every setter silently does nothing, and the
 * Animation getter returns null.
 */
using System;
using System.Drawing;

using DevExpress.XtraBars;

namespace Devart.SytaTor.App
{
	/// <summary>
	/// Shows texts, the caret position and an operation's picture in the main form's status bar.
	/// </summary>
	internal class AppStatusBarService : IStatusBarService
	{
		/// <summary>
		/// All five fields are either null together or set together by EnsureItems, so textItem
		/// alone tells whether the items exist.
		/// </summary>
		private BarStaticItem textItem;
		private BarStaticItem animationItem;
		private BarStaticItem lineItem;
		private BarStaticItem columnItem;
		private BarStaticItem charItem;

		/// <summary>
		/// Adds the items to the status bar once the main form exists; false before.
		/// </summary>
		private bool EnsureItems()
		{
			if (textItem != null)
				return true;
			// The main form is looked up only if it is already loaded, so an early call never
			// forces the service to be created.
			if (!ServiceManager.IsServiceLoaded(typeof(IMainForm)))
				return false;
			BarManager manager = ((IMainForm)ServiceManager.GetService(typeof(IMainForm))).BarManager as BarManager;
			if (manager == null || manager.StatusBar == null)
				return false;
			// The item order here is the order on the bar: the text item springs to fill the free
			// width, and the other four take only the width of their content.
			textItem = AddItem(manager, BarStaticItemSize.Spring);
			animationItem = AddItem(manager, BarStaticItemSize.Content);
			lineItem = AddItem(manager, BarStaticItemSize.Content);
			columnItem = AddItem(manager, BarStaticItemSize.Content);
			charItem = AddItem(manager, BarStaticItemSize.Content);
			manager.StatusBar.Visible = true;
			return true;
		}

		private static BarStaticItem AddItem(BarManager manager, BarStaticItemSize size)
		{
			BarStaticItem item = new BarStaticItem();
			item.AutoSize = size;
			manager.Items.Add(item);
			manager.StatusBar.ItemLinks.Add(item);
			return item;
		}

		#region IStatusBarService Members
		public void SetText(string text)
		{
			if (EnsureItems())
				textItem.Caption = text;
		}

		public void SetText(string text, Color foreColor, Color backColor)
		{
			SetText(text);
		}

		public void SetLineColumnChar(int line, int column, int character)
		{
			if (!EnsureItems())
				return;
			lineItem.Caption = string.Format(SR.StatusBarLine, line);
			columnItem.Caption = string.Format(SR.StatusBarColumn, column);
			charItem.Caption = string.Format(SR.StatusBarChar, character);
		}

		public Image Animation
		{
			// EnsureItems is not called here, so reading the image before any setter has run
			// yields null.
			get { return animationItem == null ? null : animationItem.Glyph; }
			set
			{
				if (EnsureItems())
					animationItem.Glyph = value;
			}
		}
		#endregion
	}
}
