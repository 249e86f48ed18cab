using System;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	/// <summary>
	/// Arguments for <see cref="ILegendDescriptionSource.GetLegendDescription"/>: what the
	/// description must contain and whether a cached description may be returned.
	/// </summary>
	public class LegendDescriptionArgs : EventArgs
	{
		public LegendDescriptionArgs(LegendDescriptionRequirements requirements, bool allowUseCache = true)
		{
			Requirements = requirements;
			AllowUseCache = allowUseCache;
		}

		public LegendDescriptionRequirements Requirements { get; private set; }

		public bool AllowUseCache { get; private set; }
	}
}
