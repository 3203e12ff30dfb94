/*
 * Size units ordered smallest first, B has value 0, each later one is one higher.
 */
namespace Devart.SytaTor.QueryProfiler.SqlServer
{
	internal enum SizeUnit
	{
		B,
		KiB,
		MiB,
		GiB,
		TiB,
		PiB,
		EiB,
		ZiB,
		YiB
	}
}
