/*
 * Event data for a request to replace OldKey with NewKey. Handlers can set Cancel, which the
 * constructor resets to false, and can give a ReasonForCancellation.
 */
using System;

namespace BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents
{
	public class KeyChangeRequestEventArgs : System.EventArgs
	{

		public object OldKey;
		public object NewKey;

		public KeyChangeRequestEventArgs(object oldKey, object newKey)
			: base()
		{
			OldKey = oldKey;
			NewKey = newKey;
			this.Cancel = false;
		}


		/// <summary>
		/// Backing field for Cancel; the property adds no logic around it.
		/// </summary>
		bool m_Cancel;
        /// <returns>
        /// <code>true</code> wenn der Vorgang abgebrochen/rückgängig gemacht werden soll, <code>false</code> andernfalls.
        /// </returns>
        public bool Cancel
		{
			get { return m_Cancel; }
			set { m_Cancel = value; }
		}


		public string ReasonForCancellation { get; set; }

	}
}
