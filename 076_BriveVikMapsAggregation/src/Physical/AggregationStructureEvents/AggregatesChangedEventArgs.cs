using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents
{
	public class AggregatesChangedEventArgs : System.EventArgs
	{
		/// <summary>
		/// Lets receivers tell single changes from changes made during, or at the end of, a batch.
		/// </summary>
		public enum SenderStates : int
		{
			Default = 0, InBatchMode = 1, BatchModeFinished = 2,
			// Ebenen werden umsortiert (z. B. eine Kopplung verschoben)
			ResortLayer = 3,
			// Die Änderung kommt aus der Organigramm-Baumansicht
			TREEVIEW = 4
		};

		/// <summary>
		/// Several reasons may be combined in one value.
		/// </summary>
		public enum Reasons : uint //Flags-enum, in jedem Fall aktuelles Sample beachten!
		{
			ReferenceChanged = 0x1,
			KeyChanged = 0x2,
			MetaDataChanged = 0x4,
			ReferenceMetadataChanged = 0x8,
			DistrictAdded = 0x10,
			DistrictRemoved = 0x20,
            BaseLayerChanged = 0x40,
			BatchModeEnd = 0x80,
			ReferenceReset = 0x100,
			PropertyStoreReplaced = 0x200,
			ReferenceReplaced = 0x400,
			RootLayerChanged = 0x800,

			/// <summary>
			/// Relayed covers the four top bits; HasReason(Relayed) is true only when all four are
			/// set.
			/// </summary>
			Relayed = 0xf0000000

		}

		private IEnumerable<object> m_changedAggregates;
		private IEnumerable<object> m_changedRootKeys;

		public SenderStates SenderState { get; internal set; }

		public Reasons Reason { get; internal set; }

		/// <summary>
		/// True only if every bit of r is set; e.g. Reason 0x3 contains KeyChanged (0x2) but not
		/// 0x6.
		/// </summary>
		public bool HasReason(Reasons r)
		{
			return (r & this.Reason) == r;
		}

		public IEnumerable<object> ChangedAggregates { get { return m_changedAggregates; } }

		public IEnumerable<object> ChangedRoots { get { return m_changedRootKeys; } }

        /// <returns>
        /// <code>true</code> wenn das Ereignis von einer physischen Kartenänderung durch einen AggregationsManager aktiv ausgelöst wurde, <code>false</code> andernfalls.
        /// </returns>
        public bool IsPhysicalMapChange { get; internal set; }

		/// <summary>
		/// The sequences are stored as given, neither copied nor checked for null.
		/// </summary>
		public AggregatesChangedEventArgs(IEnumerable<object> changedAggregates, IEnumerable<object> changedRootKeys,
			SenderStates senderState, Reasons reason, bool isPhysicalMapChange)
		{
			m_changedAggregates = changedAggregates;
			m_changedRootKeys = changedRootKeys;

			this.SenderState = senderState;
			this.Reason = reason;
            this.IsPhysicalMapChange = isPhysicalMapChange;
		}

	}
}
