using System;
using System.ComponentModel;

namespace BriveVik.Maps.Analysis.Layers
{
	/// <summary>
	/// We need an equivalent of Anchorstyle (which has all, but has annoying mutually defining values for left/right resp. top/bottom).
	/// </summary>
	[Flags]
	[DefaultValue(AnchorStylesExt.Default)]
	public enum AnchorStylesExt
	{
		/// <summary>
		/// Bottom is 2 and Top is 1, so the declaration order does not follow the bit values.
		/// </summary>
		None = 0,
		Bottom = 2,
		Top = 1,
		Right = 8,
		Left = 4,
		/// <summary>
		/// Default is its own bit, outside the four sides, so a value can be told apart from any
		/// combination of sides.
		/// </summary>
		Default = 64
	}
}
