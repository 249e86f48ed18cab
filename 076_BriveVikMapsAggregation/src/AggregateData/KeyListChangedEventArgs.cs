/*
 * Carries a list change plus the key that changed, for handlers that track keys rather than
 * positions.
 */
using System.ComponentModel;

namespace BriveVik.Maps.Aggregation.AggregateData
{
	public class KeyListChangedEventArgs : ListChangedEventArgs
	{
		public object OldKey;
		public object NewKey;

		/// <summary>
		/// Only type and indices are copied; OldKey and NewKey stay null until the raiser assigns
		/// them.
		/// </summary>
		public KeyListChangedEventArgs(ListChangedEventArgs lcea) : base(lcea.ListChangedType, lcea.NewIndex, lcea.OldIndex)
		{
		}
	}
}
