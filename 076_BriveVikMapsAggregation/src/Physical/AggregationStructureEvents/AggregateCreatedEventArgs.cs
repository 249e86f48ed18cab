/*
 * Event data holding an aggregate key, which handlers may veto by setting Cancel and giving a
 * ReasonForCancellation.
 */
using System;


namespace BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents
{
	public class AggregateCreatedEventArgs : EventArgs
	{

		public object Key;

		public bool Cancel { get; set; }
		public string ReasonForCancellation { get; set; }

		public AggregateCreatedEventArgs()
			: base()
		{
		}
	}
}
