namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	/// <summary>
	/// A report whose pages show the elements of a map (<see cref="IterationArea"/>) one after
	/// the other.
	/// </summary>
	public interface IMapBasedReport : IReport
	{
		/// <summary>The map whose elements the pages show.</summary>
		GeographicArea IterationArea { get; }

		/// <summary>How the surroundings of the current element are shown.</summary>
		SimpleReportUmgebungOptions UseInseldarstellung { get; }

		SimpleReportScaleOptions ScaleOptions { get; }

		bool ZoomAfterInselChange { get; }

		bool ClipNoncartographicChilds { get; }

		bool ClipAbweichendeInseldarstellungen { get; }

		/// <summary>Whether the element with the given index gets a page.</summary>
		bool ContainsElement(uint index);
	}
}
