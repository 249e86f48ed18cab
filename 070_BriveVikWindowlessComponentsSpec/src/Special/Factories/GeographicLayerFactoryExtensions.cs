/*
 * Finds the geographic area that the factory's insert adds to a container by comparing the
 * container's areas before and after inserting an empty entry list.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.WindowlessComponents.Special.Special.Factories {
	public static class GeographicLayerFactoryExtensions {
		public static GeographicArea CreateEmptyGeographicArea(this GeographicLayerFactory factory, WindowlessContainer ce) {
			List<GeographicLayerFactory._WcEntry> components = new List<GeographicLayerFactory._WcEntry>();
			var before = LTComponentHelper.FindByType<GeographicArea>(ce, false);
			var geoAreaInserted = factory.Insert(components, ce);
			// Except keeps only areas not present before the insert.
			IEnumerable<GeographicArea> difference = LTComponentHelper.FindByType<GeographicArea>(ce, false).Except(before);
			// Yields null when no new area appeared.
			var geographicArea = difference.FirstOrDefault();
			return geographicArea;
		}
	}
}
