/*
 * Lazily builds one shared repository of 16×16 images from strip entries in the registry. The
 * first Repository call creates the repository and then fills it. Each subkey under the shell's
 * Resources\Images key must be named by a non-negative strip id and holds that strip's assembly,
 * resource name and transparent color. A failure while reading or parsing an entry is caught and
 * that strip is skipped, so the repository may end up partly filled or empty.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal class ImageRegistryLoader
{
	#region public methods

	public static IImageRepository Repository()
	{
		if (_instance == null)
			Initialize();
		return _instance;
	}

	#endregion

	#region static methods
	
	private static void Initialize()
	{
		_instance = new ImageRepository(new Size(16, 16));
		LoadImageStrips();
	}
	
	private static void LoadImageStrips()
	{
		RegistryKey imagesKey = null;
		Exception ex = null;

		try
		{
			imagesKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Resources\Images\", false);
		}
		catch(Exception exc)
		{
			ex = exc;
		}

		if (imagesKey == null)
			return;

		string[] stripIds = null;
		try
		{
			stripIds = imagesKey.GetSubKeyNames();
		}
		catch (Exception exc)
		{
			ex = exc;
		}

		try
		{

		if (stripIds != null)
		foreach (string stripId in stripIds)
		{
			RegistryKey stripKey = null;
			try
			{
				stripKey = imagesKey.OpenSubKey(stripId, false);
			}
			catch(Exception exc)
			{
				ex = exc;
			}
            
			if (stripKey == null)
				continue;

			try
			{
				int id = -1;

				try
				{
					id = int.Parse(stripId);
					if (id < 0)
						throw new ArgumentException("invalid strip id");
				}
				catch (Exception exc)
				{
					ex = exc;
					// Leaving through continue still runs the finally below, so the strip key is
					// closed.
					continue;
				}

				try
				{

				string resourceAssembly = stripKey.GetValue("ResourceAssembly", "") as string;
				string resourceName = stripKey.GetValue("ResourceName", "") as string;
				Color transparentColor = Color.Fuchsia;
				// Three numbers may be separated by commas, dots, semicolons or spaces, so
				// "255;0;255" gives Color.FromArgb(255, 0, 255). Anything else, including the
				// default "Fuchsia", goes to ColorDataConvertor.
				string transparentColorString = stripKey.GetValue("TransparentColor", "Fuchsia") as string;
				string[] color = transparentColorString.Split(',');
				if (color.Length != 3)
				{
					color = transparentColorString.Split('.');
					if (color.Length != 3)
					{
						color = transparentColorString.Split(';');
						if (color.Length != 3)
						{
							color = transparentColorString.Split(' ');
						}
					}
				}
				
				if (color.Length == 3)
					transparentColor = Color.FromArgb(int.Parse(color[0].Trim()), int.Parse(color[1].Trim()), int.Parse(color[2].Trim()));
				else
					transparentColor = (Color)new ColorDataConvertor().ConvertFrom(transparentColorString);

				_instance.AddImageStrip(resourceAssembly, resourceName, id, transparentColor);
				}
				catch (Exception exc)
				{
					ex = exc;
					continue;
				}
			}
			finally
			{
				stripKey.Close();
			}
		}
		}
		finally
		{
			imagesKey.Close();
		}
	}

	#endregion
	
	#region static data
	
	private static ImageRepository _instance = null;
	
	#endregion
}
