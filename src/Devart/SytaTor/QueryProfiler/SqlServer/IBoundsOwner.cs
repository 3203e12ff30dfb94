/*
 * Lets an object expose a rectangle that callers can both read and replace.
 */
using System.Drawing;

namespace Devart.SytaTor.QueryProfiler.SqlServer
{
	internal interface IBoundsOwner
	{
		Rectangle Bounds { get; set; }
	}
}
