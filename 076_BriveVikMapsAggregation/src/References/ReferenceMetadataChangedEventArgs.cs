/*
 * Event data about a metadata change to one reference pair, given by its from and to keys, with a
 * flags category whose only defined flag is a lock-state change. Handlers can set Cancel and a
 * reason; only this assembly constructs instances.
 */
using System;

namespace BriveVik.Maps.Aggregation.References
{
	public class ReferenceMetadataChangedEventArgs : EventArgs
	{
		[Flags]
		public enum ReferenceMetadataChangedCategories
		{
			None = 0,
			LockStateChanged = 0x04
		}

		private object m_keyFrom;
		private object m_keyTo;
		private ReferenceMetadataChangedCategories m_mcc;

		internal ReferenceMetadataChangedEventArgs(object keyFrom, object keyTo, ReferenceMetadataChangedCategories mcc)
		{
			m_keyFrom = keyFrom;
			m_keyTo = keyTo;
			m_mcc = mcc;
		}

		public object KeyFrom
		{
			get
			{
				return m_keyFrom;
			}
		}

		public object KeyTo
		{
			get
			{
				return m_keyTo;
			}
		}

		public ReferenceMetadataChangedCategories MetadataChangedCategory
		{
			get
			{
				return m_mcc;
			}
		}

		public bool Cancel { get; set; }
		public string ReasonForCancellation { get; set; }
	}

}
