namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
#pragma warning disable 1591

	/// <summary>
	/// This enum allows to refine non-linear graphic scale sizing behaviour.
	/// <seealso cref="INonlinearGraphicScaleDependentElement"/>
	/// <seealso cref="INonlinearGraphicScaleDependentSizeLogic"/>
	/// </summary>
	public enum NonlinearGraphicScaleSizingBehaviours
	{
		/// <summary>
		/// Non-linear sizing adapts the drawn elements' size only.
		/// </summary>
		FixedLocation = 0,
		/// <summary>
		/// Non-linear sizing adapts the drawn position and size of the element.
		/// </summary>
		ResizeLocation = 1,
		/// <summary>
		/// An alias, so it has the same value as ResizeLocation and both show the same name when
		/// converted to a string.
		/// </summary>
		Default = ResizeLocation,
	}
}
