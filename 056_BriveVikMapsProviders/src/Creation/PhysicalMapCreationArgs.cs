/*
 * Carries one export run's settings into BasePhysicalMapCreator.Create, which passes them on to
 * each layer creator.
 */
using System;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventsHandling;
using BriveVik.Drawing;
using BriveVik.Projection;


namespace BriveVik.Maps.Providers.Creation {
	public  class PhysicalMapCreationArgs : EventArgs
	{
		public bool Cancelled { get; set; }

		public RectangleF VisibleArea { get; set; }

		public SpatialReference VisibleAreaCoordinateSystem { get; set; }

		/// <summary>
		/// Create hands this bag to BeforeExportLayers.
		/// </summary>
		public PropertyBag OverrideProviderSpecificProperties
		{
			get; set;

		}
	}
}
