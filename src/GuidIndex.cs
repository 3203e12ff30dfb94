/*
 * Pairs a Guid with an integer index in sequential field layout.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct GuidIndex
{
	public Guid Identifier;
	public int Index;

	public GuidIndex(Guid identifier, int index)
	{
		this.Identifier = identifier;
		this.Index = index;
	}
}
