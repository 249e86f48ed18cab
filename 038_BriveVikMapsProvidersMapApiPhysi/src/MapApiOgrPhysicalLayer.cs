/*
 * OGR layer used by both map API physical maps. It takes its ID from the layer name and builds
 * logical layers with the owning map's MapApiConnectionString. It adjusts layer type, captions and
 * entity names from the usage and names encoded in its connection string.
 */
using System;

using BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.OGRWrapper;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.MapApi.Properties;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap
{
	public class MapApiOgrPhysicalLayer : OgrPhysicalLayer
	{
		protected internal MapApiOgrPhysicalLayer(OgrBasePhysicalMap physicalMap, string connectionString, Layer shpFile)
			: base(physicalMap, connectionString, shpFile)
		{

		}

		public override string ID => Layername;
		protected override ShpLogicalLayer.InitializationData CreateLayerInitializationData()
		{
            
			// Only the two map API physical maps are handled; any other owning map ends in
			// InvalidOperationException.
			if (PhysicalMap is MapApiGpkgPhysicalMap gpkgPhysicalMap)
			{
				return new ShpLogicalLayer.InitializationData(gpkgPhysicalMap.MapApiConnectionString, gpkgPhysicalMap.ServiceProvider);
			}
			if (PhysicalMap is MapApiOgcFeaturesPhysicalMap oapifPhysicalMap)
			{
				return new ShpLogicalLayer.InitializationData(oapifPhysicalMap.MapApiConnectionString, oapifPhysicalMap.ServiceProvider);
			}

			throw new InvalidOperationException();

		}
		protected override ShpLogicalLayer InternalCreateLogicalLayer(Type baseType, ShpLogicalLayer.InitializationData initializationData)
		{
			ShpLogicalLayer logicalLayer = null;
			var layerUsage = PhysicalMapHelper.GetUsage(this.ConnectionString);
			// Operative layers keep the requested type; the others get the type PhysicalMapHelper
			// maps from the base type and usage.
			if (PhysicalMapHelper.IsOperativeLayer(this))
			{
				logicalLayer = base.InternalCreateLogicalLayer(baseType, initializationData);
			}
			else
			{
				logicalLayer = base.InternalCreateLogicalLayer(PhysicalMapHelper.ToNonoperativeType(baseType, layerUsage), initializationData);
			}
			// Only topography layers keep a caption postfix.
			if (layerUsage != LayerUsage.Topography)
			{
				logicalLayer.LayerCaptionPostfix = null;
			}
			PhysicalMapHelper.SpecialInitializeLogicalLayer(logicalLayer);
			return logicalLayer;
		}

		/// <summary>
		/// Name and initial caption both prefer the caption derived from the connection string, and
		/// otherwise use the base initial caption.
		/// </summary>
		protected override string InternalGetName()
		{
			var defaultLayerCaption = PhysicalMapHelper.GetDefaultLayerCaption(ConnectionString);
			if (defaultLayerCaption != null)
			{
				return defaultLayerCaption;
			}
			return base.GetInitialLayerCaption();
		}
		protected override string GetInitialLayerCaption()
		{
			var defaultLayerCaption = PhysicalMapHelper.GetDefaultLayerCaption(ConnectionString);
			if (defaultLayerCaption != null)
			{
				return defaultLayerCaption;
			}
			return base.GetInitialLayerCaption();
		}
		// overridden to distinguish between border, label and other layers
		protected override string GetInitialEntityPluralName(string layerCaption)
		{
			string entityName = PhysicalMapHelper.GetEntityName(ConnectionString);
			if (entityName != null)
			{
				var layerUsage = PhysicalMapHelper.GetUsage(this.ConnectionString);
				// With entity name Rivers and usage Borders, the name is formatted through the
				// border caption resource. Usages other than borders and labels keep the plain
				// entity name.
				switch (layerUsage)
				{
					case LayerUsage.Borders:
						entityName = String.Format(Properties.Resources.FormatBorderCaption, entityName);
						break;
					case LayerUsage.Labels:
						entityName = String.Format(Properties.Resources.FormatLabelPointsCaption, entityName);
						break;
				}
				return entityName;
			}

			// If the connection string holds no entity name, the base naming is used.
			return base.GetInitialEntityPluralName( layerCaption);

		}
	}
}
