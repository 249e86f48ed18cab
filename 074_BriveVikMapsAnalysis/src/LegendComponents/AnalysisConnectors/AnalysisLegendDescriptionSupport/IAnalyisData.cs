using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.AnalysisLegendDescriptionSupport
{
#pragma warning disable 1591

	public interface IAnalyisData : IEnumerable<object>, IEnumerable
	{
		TypeConverter TypeConverter { get; }
		/// <summary>
		/// Human-readable summary of where the data came from, for display only.
		/// </summary>
		string Description { get; } // e.g. "Datamatrix field 'FieldName'", i.e. a cumulative description of what the data has been picked from
		int Count { get; }
		/// <summary>
		/// Tells whether statistics over the data are complete, partial or unavailable.
		/// </summary>
		StatisticsAvailability StatisticsAvailability { get; }
	}
}
