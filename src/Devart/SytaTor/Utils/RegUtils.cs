using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Microsoft.Win32;

namespace Devart.SytaTor.Utils
{
	/// <summary>
	/// What of a form's place is kept between sessions, and how a dialog looks.
	/// </summary>
	[Flags]
	public enum LayoutInfo
	{
		None = 0,
		/// <summary>Position, size and maximized state (main windows).</summary>
		SIZE = 0x1,
		SaveFormPositions = 0x2,
		SaveDialogSize = 0x4,
		DrawBorders = 0x8,
		SizeGrip = 0x10,
		BottomClientSize = 0x20,
		BestSize = 0x40,
		SizeableDialog = 0x80,
		Tahoma8 = 0x100
	}

	/// <summary>
	/// Keeps the place of windows in the user's registry.
	/// </summary>
	public static class RegUtils
	{
		public delegate void RegistryInfoHandler(RegistryKey key);

		private const LayoutInfo PositionFlags = LayoutInfo.SIZE | LayoutInfo.SaveFormPositions;

		public static void LoadRegistryWindowInfo(string keyName, Form form, LayoutInfo info)
		{
			LoadRegistryWindowInfo(keyName, form, info, null);
		}

		/// <summary>
		/// Restores the size (and for positions, the location) saved for the form; a size saved
		/// under another scale is scaled back.
		/// </summary>
		public static void LoadRegistryWindowInfo(string keyName, Form form, LayoutInfo info, RegistryInfoHandler handler)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName, false))
			{
				if (key == null)
					return;
				try
				{
					// A best-size dialog computes its size after scaling, so its size is read as saved.
					bool scaled = (info & LayoutInfo.BestSize) == 0;
					float scaleX = scaled ? ReadFloat(key, "ScaleX") : 1, scaleY = scaled ? ReadFloat(key, "ScaleY") : 1;
					Rectangle bounds = new Rectangle((int)key.GetValue("Left", form.Left), (int)key.GetValue("Top", form.Top),
						(int)((int)key.GetValue("Width", form.Width) / scaleX), (int)((int)key.GetValue("Height", form.Height) / scaleY));
					Rectangle screen = Screen.GetWorkingArea(bounds);
					if ((info & PositionFlags) != 0 && screen.IntersectsWith(bounds))
					{
						form.StartPosition = FormStartPosition.Manual;
						form.Location = bounds.Location;
					}
					if (info != LayoutInfo.Tahoma8 && bounds.Width > 0 && bounds.Height > 0)
						form.Size = new Size(Math.Min(bounds.Width, screen.Width), Math.Min(bounds.Height, screen.Height));
					if ((info & LayoutInfo.SIZE) != 0 && (int)key.GetValue("Maximized", 0) != 0)
						form.WindowState = FormWindowState.Maximized;
					if (handler != null)
						handler(key);
				}
				catch (Exception e)
				{
					Tracer.WriteException(e);
				}
			}
		}

		public static void SaveRegistryWindowInfo(string keyName, Form form, LayoutInfo info)
		{
			SaveRegistryWindowInfo(keyName, form, info, 1, 1, null);
		}

		/// <summary>
		/// Saves the normal bounds of the form with the scale it was made for.
		/// </summary>
		public static void SaveRegistryWindowInfo(string keyName, Form form, LayoutInfo info, float scaleX, float scaleY, RegistryInfoHandler handler)
		{
			try
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
				{
					Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
					key.SetValue("Left", bounds.Left);
					key.SetValue("Top", bounds.Top);
					key.SetValue("Width", bounds.Width);
					key.SetValue("Height", bounds.Height);
					key.SetValue("ScaleX", scaleX.ToString(CultureInfo.InvariantCulture));
					key.SetValue("ScaleY", scaleY.ToString(CultureInfo.InvariantCulture));
					if ((info & LayoutInfo.SIZE) != 0)
						key.SetValue("Maximized", form.WindowState == FormWindowState.Maximized ? 1 : 0);
					if (handler != null)
						handler(key);
				}
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}
		}

		/// <summary>
		/// Writes the keys of a .reg-style text into HKLM under the root: "[relative key]" lines,
		/// then @="default", "name"="text" or "name"=dword:hex lines; %AppDir% in a text is the
		/// program's folder, ending in a separator.
		/// </summary>
		public static void ImportSetupData(Stream data, string root)
		{
			RegistryKey key = null;
			using (StreamReader reader = new StreamReader(data))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					line = line.Trim();
					if (line.StartsWith("["))
					{
						if (key != null)
							key.Close();
						key = Registry.LocalMachine.CreateSubKey(root + line.Substring(1, line.Length - 2));
					}
					else if (key != null && (line.StartsWith("@") || line.StartsWith("\"")))
					{
						int equals = line[0] == '@' ? 1 : line.IndexOf("\"=") + 1;
						string name = line[0] == '@' ? null : line.Substring(1, equals - 2);
						string value = line.Substring(equals + 1);
						if (value.StartsWith("dword:"))
							key.SetValue(name, Convert.ToInt32(value.Substring(6), 16));
						else
							key.SetValue(name, Regex.Replace(value.Substring(1, value.Length - 2), @"\\(.)", "$1").Replace("%AppDir%", AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar));
					}
				}
			}
			if (key != null)
				key.Close();
		}

		private static float ReadFloat(RegistryKey key, string name)
		{
			float value;
			if (!float.TryParse(key.GetValue(name, "1") as string, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value <= 0)
				value = 1;
			return value;
		}
	}
}
