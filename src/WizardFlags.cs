/*
 * Combinable bit flags. None is zero, meaning that no flag is set.
 */
using System;

[Flags]
internal enum WizardFlags
{
	None = 0,
	Flag1 = 1,
	Flag8 = 8,
	Flag16 = 16,
}
