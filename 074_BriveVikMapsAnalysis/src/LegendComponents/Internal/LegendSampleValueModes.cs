using System;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	[Flags]
	public enum LegendSampleValueModes
	{
		/// <summary>
		/// Manual is zero, so it cannot be tested with HasFlag; compare for equality instead.
		/// </summary>
		Manual =			0,
		/// <summary>
		/// Bits 0 to 3 select how sample values are chosen.
		/// </summary>
		Auto =				unchecked((int)1<<0),
		MinAvgMax =			unchecked((int)1<<1),
		Aequidistant =		unchecked((int)1<<2),
		Quadratisch =		unchecked((int)1<<3),
		/// <summary>
		/// Bits 12 and 13 select how sample values are shown, independently of the choice of
		/// values.
		/// </summary>
		ExactValues =		unchecked((int)1<<12),
		RoundedValues =		unchecked((int)1<<13),
		/// <summary>
		/// Standard for new legends: automatic, equidistant, rounded.
		/// </summary>
		LegendStandard =	Auto | Aequidistant | RoundedValues,
		/// <summary>
		/// Names for the older UsePseudoKlassVal flag: true gave values calculated from the
		/// classification (the standard), false the values the user entered.
		/// </summary>
		UseClassificationValues = LegendStandard,
		UsePseudoClassifiers = Manual,
	}
}
