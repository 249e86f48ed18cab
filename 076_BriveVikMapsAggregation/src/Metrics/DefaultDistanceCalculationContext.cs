/*
 * Holds the root geographic structure and optional hints that a distance calculation context
 * exposes. Both are fixed at construction, and Hints keeps its default when the one-argument
 * constructor is used.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Metrics {
	public class DefaultDistanceCalculationContext : IDistanceCalculationContext {
		public DefaultDistanceCalculationContext(IGeographicStructure rootLayer) {
			RootLayer = rootLayer;
		}

		public DefaultDistanceCalculationContext(IGeographicStructure rootLayer, DistanceCalculationContextHints hints)
			: this(rootLayer) {
			Hints = hints;
		}

		public IGeographicStructure RootLayer { get; private set; }
		public DistanceCalculationContextHints Hints { get; private set; }
	}
}
