/*
 * Presents one layer of a WMTS capabilities file as a physical layer of its parent map. It takes
 * ID, name, tile URL and predefined service name from the wrapped capabilities layer. Setters on
 * ID and Name are ignored. Browse entries for the layer reuse the parent map's file name, category
 * and update hook. This layer yields no logical layers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.OGC;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.TileSystem;
namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.PhysicalMap
{
	using LayerCollection = ArrayList;
	using LogicalLayerCollection = ArrayList;
	using System.Collections.Generic;/// <summary>
	/// Summary description for WmtsConfigFilePhysicalLayer.
	/// </summary>
	public class WmtsConfigFilePhysicalLayer : IPhysicalLayer
	{
		WmtsConfigFilePhysicalMap _pm;
		WmtsCapabilitiesDocumentLayer _layer;

		public WmtsConfigFilePhysicalLayer (WmtsConfigFilePhysicalMap pm, WmtsCapabilitiesDocumentLayer layer)
		{
			_pm = pm;
			_layer = layer;
		}

		/// <summary>
		/// Builds a layer-level entry from the map's file name and this ID, then takes the title as
		/// the description. Category text is set only when the map has one, and the map's
		/// UpdateBrowseResult hook runs last.
		/// </summary>
		internal BrowseResult GetBrowseResult ()
		{
			BrowseResult result = WmtsConfigFilePhysicalMap.GetBrowseResult (_pm.Filename, this.ID);
			result.description = this.Name;
			string category = _pm.Category;
			if (!String.IsNullOrEmpty (category))
				result.contentIdDescription = category;
			result.contentId = _pm.CategoryID;
			_pm.DoUpdateBrowseResult (result);
			return result;
		}

		public IEnumerable<ILogicalLayer> GetLogicalLayers (LogicalLayerSelection lls)
		{
			yield break;
		}

		#region IPhysicalLayer implementation
		public string ID
		{
			get
			{
				return _layer.ID;
			}
			set
			{}
		}

		public string Name
		{
			get
			{
				return _layer.Title;
			}
			set
			{}
		}

		public IPhysicalMap PhysicalMap
		{
			get
			{
				return _pm;
			}
		}
		#endregion
		#region own properties
		/// <summary>
		/// Looks the layer up again by ID in the parent map's document rather than returning the
		/// wrapped instance, so the parent's document must still be open.
		/// </summary>
		public WmtsCapabilitiesDocumentLayer WmtsCapabilitiesDocumentLayer
		{
			get
			{
				return _pm.GetLayer (ID);
			}
		}

		public string PredefinedServiceName
		{
			get
			{
				return _layer.PredefinedServiceName;
			}
		}

		public string TileURL
		{
			get
			{
				return _layer.TileUrl;
			}
		}
		#endregion

	}
}
