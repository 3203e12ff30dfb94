/*
 * Renders XAML source into a bitmap tinted with one color. While the requested width is unchanged,
 * the last bitmap is reused.
 */
using System.Drawing;

namespace Devart.SytaTor.Diagramming
{
	public class XamlImageDiagram
	{
		private string xamlSource;
		private Image cachedImage;
		private int cachedWidth;
		private Color imageColor;
		public XamlImageDiagram(string xaml, Shell.SkinColors skinColor)
			: this(xaml, Shell.ServiceManager.VisualStyle.GetColor(skinColor))
		{
		}
		private bool adjustSkinColors = true;
		public XamlImageDiagram(string xaml, Color color)
		{
			imageColor = color;
			xamlSource = xaml;
		}
		public bool AdjustSkinColors
		{
			get
			{
				return adjustSkinColors;
			}
			set
			{
				adjustSkinColors = value;
			}
		}
		public Image GetImage(int width, int height)
		{
			// Only width is checked here. A later call with the same width but a new height
			// returns the earlier bitmap.
			if (width == cachedWidth && cachedImage != null)
				return cachedImage;
			cachedWidth = width;
			cachedImage = Shell.Common.XamlImage.Load(xamlSource, width, height, imageColor, Color.Transparent, 1, 1, AdjustSkinColors);
			return cachedImage;
		}
	}
}
