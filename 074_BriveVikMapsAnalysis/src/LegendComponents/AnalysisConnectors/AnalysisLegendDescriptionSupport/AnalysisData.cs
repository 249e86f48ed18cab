/*
 * Wraps any non-generic sequence as analysis data and carries the statistics availability, type
 * converter and description that the caller supplies. Count and the generic enumerator treat every
 * element as object, and Count walks the whole sequence each time it is read.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.AnalysisLegendDescriptionSupport
{
	public class AnalysisData : IAnalyisData
	{
		public AnalysisData(System.Collections.IEnumerable enm, StatisticsAvailability statisticsAvailability)
		{
			// A null sequence is rejected here because Count and both enumerators dereference Data
			// without checking it.
			if (enm == null)
			{
				throw new System.ArgumentNullException();
			}

			this.Data = enm;
			StatisticsAvailability = statisticsAvailability;
		}

		public IEnumerable Data { get; private set; }
		public StatisticsAvailability StatisticsAvailability { get;set; }
		public TypeConverter TypeConverter { get; set; }

		public string Description { get; set; }

		public int Count
		{
			get
			{
				return this.Data.Cast<object>().Count();
			}
		}

		public IEnumerator<object> GetEnumerator()
		{
			return this.Data.Cast<object>().GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.Data.GetEnumerator();
		}

	}
}
