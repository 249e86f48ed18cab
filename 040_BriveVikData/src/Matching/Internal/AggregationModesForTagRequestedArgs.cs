using System;
using System.Collections.Generic;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Matching.Tags;

namespace BriveVik.Data.Matching.Internal
{
	/// <summary>
	/// Asks the owner which aggregation modes a tag may be combined with; the handler fills
	/// AggregationModes and DefaultAggregationMode.
	/// </summary>
	public class AggregationModesForTagRequestedArgs : EventArgs
	{
		public AggregationModesForTagRequestedArgs(Tag tag)
		{
			Tag = tag;
		}

		public Tag Tag { get; }

		/// <summary>
		/// The modes offered for the tag; null when the tag gets none.
		/// </summary>
		public IList<AggregationMode> AggregationModes { get; set; }

		public AggregationMode DefaultAggregationMode { get; set; }
	}
}
