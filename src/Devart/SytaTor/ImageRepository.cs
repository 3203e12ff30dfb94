using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	/// <summary>
	/// Images of the UI by id: image id = strip id * 100 + position in the strip.
	/// </summary>
	[Guid("D2F4A6C8-0E1B-4D3F-9A5C-7E9B1D3F5A7C")]
	public interface IImageRepository
	{
		ImageList ImageList { get; }
		Image GetImage(int imageId);
		int GetImageIndex(int imageId);
		void AddImageStrip(string assemblyName, string resourceName, int stripId, Color transparentColor);
	}

	/// <summary>
	/// Image ids of the common images.
	/// </summary>
	public static class ImageType
	{
		public const int Cut = 1020;
		public const int Copy = 1021;
		public const int Paste = 1022;
		public const int Save = 1023;
		public const int Load = 1024;
		public const int DeleteRow = 1025;
		public const int DataType = 1026;
		public const int MemoText = 1027;
		public const int LobDataEditor = 1028;
		public const int DataGridImage = 1029;
		public const int AddAllBmp = 1030;
		public const int RemoveAllBmp = 1031;
		public const int LeftArrowBmp = 1032;
		public const int RightArrowBmp = 1033;
		public const int DownArrowBmp = 1034;
		public const int UpArrowBmp = 1035;
	}

	/// <summary>
	/// Image ids of the error list and editor markers.
	/// </summary>
	public static class ImageId
	{
		public const int Error = 1040;
		public const int Warning = 1041;
		public const int Info = 1042;
		public const int Copy = 1043;
		public const int Breakpoint = 1044;
		public const int DisabledBreakpoint = 1045;
		public const int SetBreakpoint = 1046;
		public const int DisabledSetBreakPoint = 1047;
		public const int CurrentStatement = 1048;
		public const int NextStatement = 1049;
	}

	/// <summary>
	/// Cuts registered image strips into images of one size and keeps the used ones in an
	/// image list.
	/// </summary>
	public class ImageRepository : IImageRepository
	{
		private const int ImagesPerStrip = 100;
		private Size imageSize;
		private Hashtable strips = new Hashtable();
		private Hashtable images = new Hashtable();
		private Hashtable indexes = new Hashtable();
		private ImageList imageList = new ImageList();

		public ImageRepository(Size imageSize)
		{
			this.imageSize = imageSize;
			imageList.ImageSize = imageSize;
			imageList.ColorDepth = ColorDepth.Depth32Bit;
		}

		public ImageList ImageList
		{
			get { return imageList; }
		}

		/// <summary>
		/// Loads the strip embedded in the assembly; the transparent color is made transparent.
		/// </summary>
		public void AddImageStrip(string assemblyName, string resourceName, int stripId, Color transparentColor)
		{
			Bitmap strip = MiscUtils.GetBitmap(Assembly.Load(assemblyName), resourceName);
			if (strip == null)
				throw new ArgumentException(string.Format("Image strip {0} not found in {1}.", resourceName, assemblyName));
			strip.MakeTransparent(transparentColor);
			strips[stripId] = strip;
		}

		/// <summary>
		/// The image of the id; null when no strip holds it.
		/// </summary>
		public Image GetImage(int imageId)
		{
			Image image = images[imageId] as Image;
			if (image != null)
				return image;
			Bitmap strip = strips[imageId / ImagesPerStrip] as Bitmap;
			int left = imageId % ImagesPerStrip * imageSize.Width;
			if (strip == null || imageId < 0 || left + imageSize.Width > strip.Width || imageSize.Height > strip.Height)
				return null;
			image = strip.Clone(new Rectangle(new Point(left, 0), imageSize), strip.PixelFormat);
			images[imageId] = image;
			return image;
		}

		/// <summary>
		/// The index of the image in ImageList; -1 when there is no such image.
		/// </summary>
		public int GetImageIndex(int imageId)
		{
			object index = indexes[imageId];
			if (index != null)
				return (int)index;
			Image image = GetImage(imageId);
			if (image == null)
				return -1;
			imageList.Images.Add(image);
			indexes[imageId] = imageList.Images.Count - 1;
			return imageList.Images.Count - 1;
		}
	}
}
