/*
 * Bit flags choosing what gets drawn: the object, its shadow, or every bit at once.
 */
using System;

namespace BriveVik.Maps.Analysis.Layers
{
	[Flags]
	public enum DrawObjectAspects : uint
	{
		DrawObject = unchecked((uint)1<<0),
		DrawShadow = unchecked((uint)1<<1),
		DrawAll = 0xFFFFFFFF,
	}
}
