#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	public enum ShowRestklasseModes
	{
		Hide,
		/// <summary>
		/// Sets where the remainder class appears relative to the regular classes.
		/// </summary>
		ShowAfter,
		ShowBefore,
	}
}
