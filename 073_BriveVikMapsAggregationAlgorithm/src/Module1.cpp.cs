/*
 * Declares a two-byte native value type whose static box method hands both pointers to
 * Module1.bep.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[StructLayout(LayoutKind.Sequential, Size = 2)]
[MiscellaneousBits(64)]
[NativeCppClass]
[DebugInfoInPDB]
internal struct CEbenenID
{
	[SpecialName]
	public static unsafe void box(CEbenenID* a, CEbenenID* b)
	{
		// Both pointers pass through unchanged and in the same order.
		Module1.bep(a, b);
	}
}
