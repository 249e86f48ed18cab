
namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers
{
	/// <summary>
	/// A task value.
	/// Legt fest, ob bei der Iteration die gesamte Karte geliefert wird oder nicht.
	/// </summary>
	public enum IncludeWholeMapModes
	{
		DontInclude,
		/// <summary>
		/// Prepend puts the whole map in front of the iterated pages.
		/// </summary>
		Prepend,
		// Other names the callers use for the values above.
		AtFront = Prepend,
		IncludeWholeMap = Prepend,
		allways = Prepend,
		ForAllPages = DontInclude,
		never = DontInclude
	}
}
