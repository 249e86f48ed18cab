/*
 * Wraps an inner pseudo-physical layer so that logical layers coming out of it get persistence
 * controllers bound to the owning map. The map and the layer name are passed to the constructor.
 * GetLogicalLayers passes each inner logical layer through SetPersistanceSupport before yielding
 * it. SetPersistanceSupport recurses into compound layers and attaches a controller to every leaf
 * of the matching kind. The two subclasses pin the structure type and add handling for their own
 * layer kind. Identity is the pair of physical map and layer name.
 */
using System.Collections.Generic;
using BriveVik.Easymap.Aggregation.Kartenformat.Logical;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.Generic;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Kartenformat.Physical
{
   public class EMDynamicStructurePhysicalLayer<T> : IPhysicalLayer where T : class
   {
      EMAggregationStructurePhysicalMap m_map;
		GenericPseudoPhysicalLayer<T> m_innerPhysLayer;
		string m_layerName;

		public EMDynamicStructurePhysicalLayer(EMAggregationStructurePhysicalMap map, GenericPseudoPhysicalLayer<T> innerPhysLayer, string layerName)
		{
         m_map = map;
         m_innerPhysLayer = innerPhysLayer;
         m_layerName = layerName;
      }

		public T Struktur => m_innerPhysLayer.Structure;

		/// <summary>
		/// Compound layers are walked recursively, so nested leaves are reached at any depth.
		/// Layers that are neither compound nor AggregationBaseLayer are left untouched.
		/// </summary>
		protected virtual void SetPersistanceSupport(ILogicalLayer ll)
		{
			if (ll is ILogicalCompoundLayer lcol)
			{
				foreach (var l in lcol.Layers)
				{
					SetPersistanceSupport(l);
				}
			}
			else if (ll is AggregationBaseLayer ll_)
			{
				// The "Layer" setting is stripped from the map's connection string, so the
				// controller addresses the whole map and picks out the layer through LayerName
				// alone. The map is opened before the controller is attached.
				EMAggregationLayerPersistanceController ps = new EMAggregationLayerPersistanceController { ConnectionString = ConnectionStringBuilder.RemoveSetting(PhysicalMap.ConnectionString, "Layer"), LayerName = m_layerName };
				ps.ForceOpenPhysicalMap();
				ll_.PersistanceSupport = ps;
			}
		}

		/// <summary>
		/// The method is lazy: a controller is attached only when its layer is actually enumerated.
		/// Every new enumeration creates fresh controllers.
		/// </summary>
		public IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args)
		{
			foreach (var ll in m_innerPhysLayer.GetLogicalLayers(args))
			{
				SetPersistanceSupport(ll);
				yield return ll;
			}
		}

		public string ID => m_layerName;

		public string Name => m_innerPhysLayer.Name;

		public IPhysicalMap PhysicalMap => m_map;

		/// <summary>
		/// Two instances are equal only if they share an equal physical map and the same ID. If
		/// either map is null they are unequal, unless both references point to the same object.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;
			var pl = obj as EMDynamicStructurePhysicalLayer<T>;
			if (pl == null)
				return false;
			if (PhysicalMap == null || pl.PhysicalMap == null)
				return false;
			return PhysicalMap.Equals(pl.PhysicalMap) && Equals(ID, pl.ID);
		}
		public override int GetHashCode()
		{
			int h1 = PhysicalMap == null ? 0 : PhysicalMap.GetHashCode();
			int h2 = ID == null ? 0 : ID.GetHashCode();
			// The XOR combines the same two values that Equals compares, so equal layers always
			// hash alike.
			return h1 ^ h2;
		}
	}

	public class EMAggregationStructurePhysicalLayer : EMDynamicStructurePhysicalLayer<AggregationStructure>
	{
		public EMAggregationStructurePhysicalLayer(EMAggregationStructurePhysicalMap map, AggregationStructurePhysicalLayer innerPhysLayer, string layerName)
			: base(map, innerPhysLayer, layerName)
		{ }

		/// <summary>
		/// The base call runs first and handles recursion into compound layers. An
		/// AggregationBaseLayer passed in directly is then given a controller keyed by this layer's
		/// ID.
		/// </summary>
		protected override void SetPersistanceSupport(ILogicalLayer ll)
		{
			base.SetPersistanceSupport(ll);
			if (ll is AggregationBaseLayer ll_)
			{
				var ps = new EMAggregationLayerPersistanceController { ConnectionString = ConnectionStringBuilder.RemoveSetting(PhysicalMap.ConnectionString, "Layer"), LayerName = this.ID };
				ps.ForceOpenPhysicalMap();
				ll_.PersistanceSupport = ps;
			}
		}
	}

	public class EMPointStructurePhysicalLayer : EMDynamicStructurePhysicalLayer<BriveVik.Maps.Aggregation.Physical.PointStructures.PointStructureBase>
	{
		public EMPointStructurePhysicalLayer(EMAggregationStructurePhysicalMap map, BriveVik.Maps.Aggregation.Physical.PointStructures.PointStructurePhysicalLayer innerPhysLayer, string layerName)
		 : base(map, innerPhysLayer, layerName)
		{ }

		/// <summary>
		/// Point structure logical layers get their own controller type. It uses the same stripped
		/// connection string and the same layer ID as the aggregation controllers.
		/// </summary>
		protected override void SetPersistanceSupport(ILogicalLayer ll)
		{
			base.SetPersistanceSupport(ll);
			if (ll is BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalLayer ll_)
			{
				BriveVik.Easymap.Aggregation.Kartenformat.Logical.EMPointStructureLogicalLayerPersistanceController sps = new BriveVik.Easymap.Aggregation.Kartenformat.Logical.EMPointStructureLogicalLayerPersistanceController { ConnectionString = ConnectionStringBuilder.RemoveSetting(PhysicalMap.ConnectionString, "Layer"), LayerName = this.ID };
				sps.ForceOpenPhysicalMap();
				ll_.PersistanceSupport = sps;
			}
		}
	}
}
