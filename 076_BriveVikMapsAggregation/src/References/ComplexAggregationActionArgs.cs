/*
 * Event data for a complex aggregation action; each instance gets a fresh Guid and starts with
 * ShouldInitFurtherObjects true, which only this assembly can change.
 */
using System;

namespace BriveVik.Maps.Aggregation.References
{
	public class ComplexAggregationActionArgs : EventArgs
	{
		public ComplexAggregationActionArgs()
				: base()
		{
			Id = System.Guid.NewGuid();
			ShouldInitFurtherObjects = true;
		}
		public string Description { get; set; }
		public Guid Id { get; internal set; }
		public ComplexAggregationActionTypes Type { get; set; }
		public bool IsOutermostAction { get; set; }
		public bool ShouldInitFurtherObjects { get; internal set; }
	}
}
