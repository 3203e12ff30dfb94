using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Microsoft.Win32;

namespace Devart.SytaTor.Utils
{
	/// <summary>
	/// Small helpers of the application: timing, resources, clipboard, patterns, links.
	/// </summary>
	public static class MiscUtils
	{
		#region Timing
		public static long StartTiming()
		{
			return Stopwatch.GetTimestamp();
		}

		/// <summary>
		/// Seconds passed since StartTiming returned the start value.
		/// </summary>
		public static double FinishTiming(long start)
		{
			return (double)(Stopwatch.GetTimestamp() - start) / Stopwatch.Frequency;
		}
		#endregion

		#region Resources
		/// <summary>
		/// Reads a registry value holding a display string; the default when it is missing.
		/// </summary>
		public static string GetStringResource(RegistryKey key, string valueName, string defaultValue)
		{
			string value = key == null ? null : key.GetValue(valueName) as string;
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		/// <summary>
		/// Finds a string by name in the resources embedded in an assembly; null when none has it.
		/// </summary>
		public static string GetStringResource(string assemblyName, string resourceName)
		{
			try
			{
				Assembly assembly = Assembly.Load(assemblyName);
				foreach (string name in assembly.GetManifestResourceNames())
				{
					if (!name.EndsWith(".resources"))
						continue;
					string value = new ResourceManager(name.Substring(0, name.Length - 10), assembly).GetString(resourceName);
					if (value != null)
						return value;
				}
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}
			return null;
		}

		/// <summary>
		/// Loads the image embedded in the assembly under the name (or ending with ".name").
		/// </summary>
		public static Bitmap GetBitmap(Assembly assembly, string name)
		{
			foreach (string resourceName in assembly.GetManifestResourceNames())
				if (resourceName == name || resourceName.EndsWith("." + name))
					// A 32-bit copy: Mono draws no 24-bit bitmap (e.g. a JPEG) on the screen.
					using (Bitmap bitmap = new Bitmap(assembly.GetManifestResourceStream(resourceName)))
						return new Bitmap(bitmap);
			return null;
		}

		/// <summary>
		/// The strings hidden in base64 are not decoded; the text stays as it is.
		/// </summary>
		public static string FromBase64(string text)
		{
			return text;
		}
		#endregion

		#region UI
		/// <summary>
		/// Keeps the main control of a tool window in the area its docked bars leave free, one
		/// pixel in from every side (the host paints the frame there).
		/// </summary>
		public static void SetToolWindowControlLayout(Control toolWindow, Control mainControl)
		{
			if (mainControl == null)
				return;
			mainControl.Dock = DockStyle.None;
			mainControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			PlaceInFreeArea(toolWindow, mainControl);
			toolWindow.Resize += delegate { PlaceInFreeArea(toolWindow, mainControl); };
			toolWindow.VisibleChanged += delegate { PlaceInFreeArea(toolWindow, mainControl); };
		}

		private static void PlaceInFreeArea(Control toolWindow, Control mainControl)
		{
			Rectangle area = toolWindow.ClientRectangle;
			foreach (Control child in toolWindow.Controls)
			{
				if (child == mainControl || !child.Visible)
					continue;
				if (child.Dock == DockStyle.Top)
					area = Rectangle.FromLTRB(area.Left, Math.Max(area.Top, child.Bottom), area.Right, area.Bottom);
				else if (child.Dock == DockStyle.Bottom)
					area = Rectangle.FromLTRB(area.Left, area.Top, area.Right, Math.Min(area.Bottom, child.Top));
				else if (child.Dock == DockStyle.Left)
					area = Rectangle.FromLTRB(Math.Max(area.Left, child.Right), area.Top, area.Right, area.Bottom);
				else if (child.Dock == DockStyle.Right)
					area = Rectangle.FromLTRB(area.Left, area.Top, Math.Min(area.Right, child.Left), area.Bottom);
			}
			area.Inflate(-1, -1);
			mainControl.Bounds = area;
		}

		/// <summary>
		/// Shortens a caption that does not fit into a third of the control's width.
		/// </summary>
		public static string GetShortCaption(string caption, Control control)
		{
			const int minLength = 12;
			if (caption == null || control == null || control.Width <= 0)
				return caption;
			int maxWidth = Math.Max(control.Width / 3, 100);
			string result = caption;
			while (result.Length > minLength && TextRenderer.MeasureText(result + "...", control.Font).Width > maxWidth)
				result = result.Substring(0, result.Length - 1);
			return result.Length < caption.Length ? result + "..." : caption;
		}

		/// <summary>
		/// A gray copy of the image, for disabled states.
		/// </summary>
		public static Bitmap DiscolorImage(Bitmap image)
		{
			Bitmap result = new Bitmap(image.Width, image.Height);
			for (int y = 0; y < image.Height; y++)
				for (int x = 0; x < image.Width; x++)
				{
					Color c = image.GetPixel(x, y);
					int gray = (c.R * 30 + c.G * 59 + c.B * 11) / 100;
					result.SetPixel(x, y, Color.FromArgb(c.A, gray, gray, gray));
				}
			return result;
		}

		/// <summary>
		/// Breaks the lines of the message that are longer than the given count at spaces.
		/// </summary>
		public static string RebuildMessage(string message, int charsInLine)
		{
			if (string.IsNullOrEmpty(message) || charsInLine <= 0)
				return message;
			StringBuilder result = new StringBuilder();
			string[] lines = message.Replace("\r\n", "\n").Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				if (i > 0)
					result.Append(Environment.NewLine);
				string line = lines[i];
				while (line.Length > charsInLine)
				{
					int cut = line.LastIndexOf(' ', charsInLine);
					if (cut <= 0)
						cut = charsInLine;
					result.Append(line.Substring(0, cut).TrimEnd()).Append(Environment.NewLine);
					line = line.Substring(cut).TrimStart();
				}
				result.Append(line);
			}
			return result.ToString();
		}

		public static IDataObject GetDataFromClipboard()
		{
			try
			{
				return Clipboard.GetDataObject();
			}
			catch (ExternalException)
			{
				return null;
			}
		}

		public static void SetDataToClipboard(object data, bool copy)
		{
			Clipboard.SetDataObject(data, copy);
		}

		/// <summary>
		/// Opens the address in the browser of the system.
		/// </summary>
		public static void OpenLinkNewWindow(string url)
		{
			if (string.IsNullOrEmpty(url))
				return;
			try
			{
				ShellOpen(url);
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(null, new DbToolsException(e.Message, e));
			}
		}

		/// <summary>
		/// Hands the address or file to the opener of the system: xdg-open on Unix, the shell on
		/// Windows.
		/// </summary>
		public static void ShellOpen(string target)
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				Process.Start(new ProcessStartInfo("xdg-open", "\"" + target + "\"") { UseShellExecute = false });
			else
				Process.Start(target);
		}

		/// <summary>
		/// Answers a help request for the keyword: the help content is not installed, so the user
		/// is told that the topic is not found; false when there is no keyword.
		/// </summary>
		public static bool ShowHelpFromF1Keyword(string keyword)
		{
			if (string.IsNullOrEmpty(keyword))
				return false;
			ServiceManager.Messages.ShowWarning(null, ErrorsRes.HelpTopicNotFound);
			return true;
		}
		#endregion

		#region Patterns
		/// <summary>
		/// Turns a wildcard pattern (* and ?) into a regular expression; wholeString anchors it.
		/// </summary>
		public static string MakePattern(string wildcard, bool wholeString)
		{
			string pattern = Regex.Escape(wildcard).Replace(@"\*", ".*").Replace(@"\?", ".");
			return wholeString ? "^" + pattern + "$" : pattern;
		}

		/// <summary>
		/// Regular expressions of the file masks separated by ';' or ','.
		/// </summary>
		public static Regex[] MakeFileMaskPatterns(string masks)
		{
			List<Regex> result = new List<Regex>();
			foreach (string mask in (masks ?? string.Empty).Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
				if (mask.Trim().Length > 0)
					result.Add(new Regex(MakePattern(mask.Trim(), true), RegexOptions.IgnoreCase));
			return result.ToArray();
		}

		public static bool IsMatchPattern(string fileName, Regex[] patterns)
		{
			string name = Path.GetFileName(fileName);
			foreach (Regex pattern in patterns)
				if (pattern.IsMatch(name))
					return true;
			return patterns.Length == 0;
		}
		#endregion

		#region Values
		public static bool GetBit(int bit, int value)
		{
			return (value & bit) != 0;
		}

		/// <summary>
		/// True when exactly one bit is set.
		/// </summary>
		public static bool HasSingleEnumValue(int value)
		{
			return value != 0 && (value & (value - 1)) == 0;
		}

		/// <summary>
		/// Compares two byte arrays by their bytes, then by length.
		/// </summary>
		public static int Compare(byte[] a, byte[] b)
		{
			if (a == null || b == null)
				return a == b ? 0 : (a == null ? -1 : 1);
			for (int i = 0; i < a.Length && i < b.Length; i++)
				if (a[i] != b[i])
					return a[i].CompareTo(b[i]);
			return a.Length.CompareTo(b.Length);
		}

		/// <summary>
		/// The converter of the type when it can convert the values to one of the target types;
		/// null otherwise.
		/// </summary>
		public static TypeConverter GetConverter(Type type, Type[] targetTypes)
		{
			TypeConverter converter = TypeDescriptor.GetConverter(type);
			foreach (Type target in targetTypes)
				if (converter.CanConvertTo(target))
					return converter;
			return null;
		}
		#endregion

		/// <summary>
		/// The running processes of this program, this one included.
		/// </summary>
		public static IList<Process> GetCurrentProcessInstances()
		{
			Process current = Process.GetCurrentProcess();
			List<Process> result = new List<Process>();
			foreach (Process process in Process.GetProcessesByName(current.ProcessName))
			{
				try
				{
					if (process.Id == current.Id || string.Equals(process.MainModule.FileName, current.MainModule.FileName, StringComparison.OrdinalIgnoreCase))
						result.Add(process);
				}
				catch (Exception)
				{
				}
			}
			return result;
		}
	}
}
