using System;
using System.ComponentModel;

namespace BriveVik.Data.Common.Indexing
{
	/// <summary>
	/// Grund einer Invalidierung eines Index: die Listenänderung, die sie ausgelöst hat, oder keine.
	/// </summary>
	public class IndexInvalidationArgs : EventArgs
	{
		/// <summary>
		/// Invalidierung ohne bekannten Grund.
		/// </summary>
		public static new readonly IndexInvalidationArgs Empty = new IndexInvalidationArgs(null);

		public IndexInvalidationArgs(ListChangedEventArgs reason)
		{
			Reason = reason;
		}

		/// <summary>
		/// Die auslösende Listenänderung; null, wenn der Index ganz neu aufgebaut werden muss.
		/// </summary>
		public ListChangedEventArgs Reason { get; }
	}
}
