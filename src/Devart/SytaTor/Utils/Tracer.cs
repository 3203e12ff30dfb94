using System;
using System.Collections;
using System.Diagnostics;

namespace Devart.SytaTor.Utils
{
	/// <summary>
	/// Writes diagnostic lines (exceptions, notes, timings) to the trace listeners.
	/// </summary>
	public static class Tracer
	{
		private static Hashtable probes = new Hashtable();
		private static int lastProbe;

		/// <summary>
		/// Starts timing a named block; returns the id for Leave.
		/// </summary>
		public static int Enter(string name)
		{
			lock (probes)
			{
				probes[++lastProbe] = new object[] { name, MiscUtils.StartTiming() };
				return lastProbe;
			}
		}

		public static void Leave(int probeId)
		{
			object[] probe;
			lock (probes)
			{
				probe = (object[])probes[probeId];
				probes.Remove(probeId);
			}
			if (probe != null)
				WriteInfoLine(string.Format("{0}: {1:F3} s", probe[0], MiscUtils.FinishTiming((long)probe[1])));
		}

		public static void WriteInfoLine(string text)
		{
			Trace.WriteLine(text);
		}

		public static void WriteException(Exception e)
		{
			if (e != null)
				Trace.WriteLine(e.ToString());
		}

		public static void Close()
		{
			Trace.Flush();
		}
	}
}
