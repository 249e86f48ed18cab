using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors
{
	/// <summary>
	/// Allows layers that support edited FileDataObjects (so they're no longer simple GraphicsPaths, but complex MapObjects) to visualize these instances in the legend, as well.
	/// </summary>
	public interface IMapObjectLegendEntryProvider
	{
		/// <summary>
		/// Returns all relevant entries for a given edited element from the list of entries provided. 
		/// </summary>
		/// <param name="mow">The windowless component that's to be filtered (likely <see cref="BriveVik.Classify.EditedFeature"/> objects).</param>
		/// <param name="entries">The entries to filter (as they are usually supplied by a classification).</param>
		/// <returns>An IEnumerable<ILegendListEntry> of the entries supported by the layer.</returns>
		IEnumerable<ILegendListEntry> GetMatchingEntriesForElement(IWindowlessComponent mow, IEnumerable<ILegendListEntry> entries);
	}
}
