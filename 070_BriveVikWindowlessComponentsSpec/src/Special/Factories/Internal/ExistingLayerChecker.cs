/*
 * Tells whether a map already holds a layer backed by the same physical source as a given logical
 * layer. It checks every logical layer of the map with DuplicateLayerEqualityComparer.
 */
using System;
using System.Linq;

using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.WindowlessComponents.Special.Special.Factories.Internal
{
	class ExistingLayerChecker
	{
		public ExistingLayerChecker(GeographicArea map)
		{
			this.Map = map;
		}

		public GeographicArea Map { get; private set; }

		public bool IsLayerExisting(ILogicalLayer logicalLayer)
		{
			// Without a map, no layer counts as existing.
			if (Map == null)
			{
				return false;
			}
			IPhysicalLayer newPl = logicalLayer?.PhysicalLayer;
			var apls = Map.GetLogicalLayers().Select(_llExist => _llExist.PhysicalLayer);
			var existingPls = apls.Where(_pl => DuplicateLayerEqualityComparer.Instance.Equals(_pl, newPl)).ToArray();
			if (existingPls.Length != 0)
			{
				return true;
			}
			return false;
		}
	}
}
