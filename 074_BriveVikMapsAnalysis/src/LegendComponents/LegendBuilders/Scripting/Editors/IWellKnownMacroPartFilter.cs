#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors
{
	/// <summary>
	/// Allows for finer grained control over the well known macro parts, to which an editor might apply, than would be possible with just <see cref="IConfigAvailabilityProvider.GetConfigAvailability(object)"/>, as this provides
	/// an <i>enum</i> giving a lot of contextual information.
	/// </summary>
	public interface IWellKnownMacroPartFilter
	{
		/// <summary>
		/// Determines, whether an instance of the filter as applied to a given locaction used for evaluation.
		/// </summary>
		/// <param name="wellKnownMacroParts">The location for which the filters decides.</param>
		/// <returns>True, if it remains applicable, false otherwise.</returns>
		bool IsApplicable(WellKnownMacroParts wellKnownMacroParts);
	}
}
