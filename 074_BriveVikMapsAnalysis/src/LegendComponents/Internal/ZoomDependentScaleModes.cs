namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	public enum ZoomDependentScaleModes
	{
		UseCurrentSize,
		/// <summary>
		/// Normalized size ignores the current zoom; current size follows it.
		/// </summary>
		UseNormalizedSize,
		/// <summary>Sizes evaluated at the current scale (the same as UseCurrentSize).</summary>
		StaticSize = UseCurrentSize,
    }
}
