/*
 * Two ints laid out in declaration order for interop.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct IntPair
{
	public int First;
	public int Second;

	public IntPair(int first, int second)
	{
		this.First = first;
		this.Second = second;
	}
}
