/*
 * Two event data types wrap a district deletion. The before-args let handlers veto it by setting
 * Cancel, which starts false. The after-args report the outcome through Failed. Both carry the key
 * and a PropertyBag.
 */
using System;

using BriveVik.Common.Collections;

namespace BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents
{
	public class BeforeDeleteDistrictEventArgs : System.EventArgs
	{
		public object Key;

		public BeforeDeleteDistrictEventArgs (object key, PropertyBag extendedProperties)
		{
			Key = key;
			this.Cancel = false;
			this.ExtendedProperties = extendedProperties;
		}

		public bool Cancel { get; set; }

		public string ReasonForCancellation { get; set; }

		public PropertyBag ExtendedProperties { get; private set; }

	}

	public class AfterDeleteDistrictEventArgs : System.EventArgs
	{
		public object Key;


		public AfterDeleteDistrictEventArgs(object key, bool failed, PropertyBag extendedProperties)
		{
			Key = key;
			this.Failed = failed;
			this.ExtendedProperties = extendedProperties;
		}
		/// <summary>
		/// Failed and ExtendedProperties are set only by the constructor, so handlers can read but
		/// not change them.
		/// </summary>
		public bool Failed { get; private set; }

		public PropertyBag ExtendedProperties { get; private set; }
	}
}
