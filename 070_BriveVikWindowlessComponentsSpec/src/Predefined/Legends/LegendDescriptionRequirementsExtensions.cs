namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	public static class LegendDescriptionRequirementsExtensions
	{
		/// <summary>
		/// True when everything <paramref name="requirements"/> asks for is part of
		/// <paramref name="available"/> (e.g. a cache built with more statistics serves fewer).
		/// </summary>
		public static bool IsIncludedBy(this LegendDescriptionRequirements requirements, LegendDescriptionRequirements available)
		{
			return (requirements & available) == requirements;
		}
	}
}
