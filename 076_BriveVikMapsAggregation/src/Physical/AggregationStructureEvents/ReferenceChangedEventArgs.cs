/*
 * Extends PropertyChangedEventArgs with the old and new IReference, so a PropertyChanged handler
 * that casts the args sees both sides of the change.
 */
using System.ComponentModel;
using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents
{
	public class ReferenceChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
	{

		public ReferenceChangedEventArgs(string propertyName, IReference oldReference, IReference newReference)
			: base(propertyName)
		{
			this.OldReference = oldReference;
			this.NewReference = newReference;
		}

		public IReference OldReference { get; private set; }
		public IReference NewReference { get; private set; }
	}
}
