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

		// Further names the callers use for the values above.
		None = Hide,
		ShowNone = Hide,
		Hidden = Hide,
		Visible = ShowAfter,
		ShowAll = ShowAfter,
		Nein = Hide,
	}
}
