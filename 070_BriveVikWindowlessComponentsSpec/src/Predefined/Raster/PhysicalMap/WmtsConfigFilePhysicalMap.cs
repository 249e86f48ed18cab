/*
 * Represents a folder of .wmts capabilities files as a map provider. Browse scans a directory and
 * opens each file briefly in Info mode to build dataset and per-layer browse entries. Open parses
 * a connection string, loads the file named by DSN and can limit the visible layers to one ID.
 * Category, category ID and time stamp are read from service keywords, and projection and bounds
 * come from predefined services or the first tile matrix set. InitFromConnectionString uses a
 * temporary map to configure a raster layer, picking the tile matrix set that best fits a
 * preferred spatial reference.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Internal;
using BriveVik.Maps.Providers.Winforms;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.OGC;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.PhysicalMap
{
	using LayerCollection = ArrayList;
	using LogicalLayerCollection = ArrayList;
	using System.Collections.Generic;
	using System.Linq;/// <summary>
	/// Summary description for WmtsConfigFilePhysicalMap.
	/// </summary>
	public class WmtsConfigFilePhysicalMap : IPhysicalMap, IDisposable
	{
		/// <summary>
		/// Default content and category ID. Browse results that carry any other ID get the internet
		/// map category text as their time stamp.
		/// </summary>
		const int GEOLEVEL_WMTSCONFIG = 117;

		public string Name {get; set;} = DefaultName;

		WmtsCapabilitiesDocument _document;
		public WmtsConfigFilePhysicalMap () : base ()
		{}
		internal WmtsCapabilitiesDocument Document
		{
			get
			{
				return _document;
			}
		}

		/// <summary>
		/// Browses the given folder and raises this instance's BrowseResult event once for each
		/// dataset found.
		/// </summary>
		public ICollection Browse (string path, IBrowseContext browseContext)
		{
			ArrayList al = new ArrayList ();
			WmtsConfigFilePhysicalMap.Browse (path, browseContext, al, this.BrowseResult);
			return al;
		}

		private static string DefaultName = "WMTS_CONFIG_FILE";
		private static string DefaultExtension = "wmts";
		/// <summary>
		/// Creates the map through PhysicalMapFactory using DefaultName; the cast yields null if
		/// the factory returns another type, and callers treat null as a stop.
		/// </summary>
		public static WmtsConfigFilePhysicalMap CreateNewInstance ()
		{
			return PhysicalMapFactory.Create (DefaultName) as WmtsConfigFilePhysicalMap;
		}
		/// <summary>
		/// Defaults to true; in that mode Browse leaves out datasets whose browse result requires a
		/// license.
		/// </summary>
		public static bool IsDemoVersion
		{
			get;set;
		} = true;
		private static string BrowseFileFilter
		{
			get
			{
				return "*." + DefaultExtension;
			}
		}
		/// <summary>
		/// Scans only the top level of path for *.wmts files and opens each in Info mode. A file
		/// that fails to open or to build its results is logged and skipped, and its map is
		/// disposed in finally. For each file, al receives the dataset entry followed by one entry
		/// per physical layer, and the handler gets the dataset entry together with its layer list.
		/// If the factory returns null, the whole scan ends.
		/// </summary>
		public static void Browse (string path, IBrowseContext browseContext, ArrayList al, BrowseResultHandler result)
		{
			string[] files = Directory.GetFiles (path, BrowseFileFilter);
			List<string> filenames = new List<string> ();
			filenames.AddRange (files);
			foreach (string filename in filenames)
			{
				WmtsConfigFilePhysicalMap pm = null;
				try
				{
					pm = CreateNewInstance ();
					if (pm == null)
					{
						return;
					}
					pm.Filename = filename;
					string connectionString = "Provider=" + DefaultName + ";" + "DSN=" + filename;
					string olsConnectionString = connectionString + ";Mode=Info";
					try
					{
						pm.Open (olsConnectionString);
					}
					catch (Exception ex)
					{
						TraceHelper.TraceError (ex, true);
						continue;
					}
					BrowseResult br = pm.GetBrowseResult ();
					if (IsDemoVersion)
					{
						if (br.licenseRequired)
							continue;
					}

					al.Add (br);

					List<BrowseResult> brLayers = new List<BrowseResult> ();

					foreach (WmtsConfigFilePhysicalLayer wmtsPLayer in pm.PhysicalLayers)
					{
						BrowseResult brLayer = wmtsPLayer.GetBrowseResult ();
						brLayers.Add (brLayer);
						al.Add (brLayer);
					}

					if (result != null)
						result (null, br, brLayers);
				}
				catch (Exception ex)
				{
					TraceHelper.TraceError (ex, true);
					continue;
				}
				finally
				{
					if (pm != null)
					{
						pm.Dispose ();
					}
				}
			}
		}

		/// <summary>
		/// Hook for subclasses to adjust each dataset and layer browse entry after it has been
		/// filled in.
		/// </summary>
		protected virtual void UpdateBrowseResult (BrowseResult br)
		{}
		internal void DoUpdateBrowseResult (BrowseResult br)
		{
			UpdateBrowseResult (br);
		}

		/// <summary>
		/// Builds the dataset-level entry. The description comes from the service title and the
		/// layer count from PhysicalLayers. Category text and ID come from keywords. The default
		/// time-stamp text is set only when the category ID differs from the default, and a 'Date:'
		/// keyword overrides it.
		/// </summary>
		internal BrowseResult GetBrowseResult ()
		{
			BrowseResult result = WmtsConfigFilePhysicalMap.GetBrowseResult (this.Filename, null);
			result.description = this.Description;
			result.ebenenCount = (uint) this.PhysicalLayers.Count;
			string category = this.Category;
			if (!String.IsNullOrEmpty (category))
			{
				result.contentIdDescription = category;
			}
			result.contentId = this.CategoryID;
			if (result.contentId != GEOLEVEL_WMTSCONFIG)
				result.zeitstand = Raster_Resources.BrowseKategorieInternetkarten;
			if (this.Zeitstand != null)
				result.zeitstand = this.Zeitstand;
			UpdateBrowseResult (result);

			return result;
		}
		/// <summary>
		/// Shared template. A null layer builds a dataset entry with folder images. A layer ID
		/// builds a layer entry whose connection string gets ";Layer=ID" appended, which Open later
		/// reads as LayerFilter.
		/// </summary>
		internal static BrowseResult GetBrowseResult (string filename, string layer)
		{
			BrowseResult result = new BrowseResult ();
			result.provider = WmtsConfigFilePhysicalMap.DefaultName;
			result.connectionString = "Provider=" + DefaultName + ";" + "DSN=" + filename;
			if (layer != null)
				result.connectionString += ";Layer=" + layer;
			result.filename = filename;
			result.type = (layer == null) ? BrowseResultType.DatasourceData : BrowseResultType.LayerData;

			result.contentId = GEOLEVEL_WMTSCONFIG;
			result.ebenenCount = 1;
			result.ebene = 0;
			result.ebeneEntityCount = UInt32.MaxValue;
			if (layer != null)
			{
				result.imageCollapsed = "INTERNETKARTE";
				result.imageExpanded = result.imageCollapsed;
			}
			else
			{
				result.imageCollapsed = MelraniaEbenenSelector2.ImageKeyFolderClosed;
				result.imageExpanded = MelraniaEbenenSelector2.ImageKeyFolderOpened;
			}
			result.canCreateNewMap = true;

			return result;
		}

		public event BrowseResultHandler BrowseResult;

		#region IPhysicalMap implementation
		/// <summary>
		/// True only after Open has found a DSN and loaded its file; false again after Dispose.
		/// </summary>
		public bool IsOpen
		{
			get
			{
				return _document != null;
			}
		}

		/// <summary>
		/// Parses key=value pairs from the connection string. "Layer" limits PhysicalLayers to one
		/// ID. "DSN" sets Filename and loads that file at once, so an unreadable file throws here.
		/// </summary>
		public void Open (string connection)
		{
			Hashtable ht = ArgumentParser.Parse (connection);
			SpatialReference sr = (ht.ContainsKey("ProjectionSettings")) ? new SpatialReference  (ht["ProjectionSettings"].ToString ().Replace ('&',';').Replace ('#','=')) : null;

			if (ht.ContainsKey("Layer"))
				LayerFilter = ht["Layer"].ToString ();

			if (ht.ContainsKey("DSN"))
			{
				Filename = ht["DSN"].ToString ();
				WmtsCapabilitiesDocument doc = new WmtsCapabilitiesDocument();
				doc.Open(Filename);
				_document = doc;
			}
			m_connectionString = connection;
		}

		public string ConnectionString
		{
			get
			{
				return m_connectionString;
			}
		}
		private string m_connectionString;

		public UInt32 ContentID
		{
			get
			{
				return GEOLEVEL_WMTSCONFIG;
			}
		}

		public bool IsFileBased
		{
			get
			{
				return true;
			}
		}

		public string Filename
		{get; private set;}

		public string LayerFilter
		{get;private set;}

		/// <summary>
		/// Requires an open document; falls back to a resource text when the service title is
		/// missing or empty.
		/// </summary>
		public string Description
		{
			get
			{
				string descr = _document.Service.Title;
				if (String.IsNullOrEmpty(descr))
					descr = Raster_Resources.Internetkarte;
				return descr;
			}
		}

		private static string CategoryMark = "Category:";
		private static string CategoryIDMark = "Category-ID:";
		private static string DateMark = "Date:";
		/// <summary>
		/// The first keyword that starts with the mark wins, so "Category:Roads" gives "Roads";
		/// null when no keyword matches.
		/// </summary>
		public string Category
		{
			get
			{
				foreach (string keyword in _document.Service.Keywords)
				{
					if (keyword.StartsWith (CategoryMark))
					{
						return keyword.Substring(CategoryMark.Length);
					}
				}
				return null;
			}
		}
		/// <summary>
		/// Returns the number after the first parseable 'Category-ID:' keyword, so "Category-ID:42"
		/// gives 42. Keywords that fail to parse are skipped, and the default ID is returned when
		/// none parse.
		/// </summary>
		public UInt32 CategoryID
		{
			get
			{
				UInt32 lResult = GEOLEVEL_WMTSCONFIG;
				foreach (string keyword in _document.Service.Keywords)
				{
					if (keyword.StartsWith(CategoryIDMark))
						if (UInt32.TryParse (keyword.Substring (CategoryIDMark.Length), out lResult))
							return lResult;
				}
				return GEOLEVEL_WMTSCONFIG;
			}
		}
		public string Zeitstand
		{
			get
			{
				foreach (string keyword in _document.Service.Keywords)
				{
					if (keyword.StartsWith(DateMark))
					{
						return keyword.Substring(DateMark.Length);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Built anew on each access. A layer that lacks a title or a tile URL is left out unless
		/// it names a predefined service. When LayerFilter is set, only the layer with that ID is
		/// kept.
		/// </summary>
		public LayerCollection PhysicalLayers
		{
			get
			{
				ArrayList al = new ArrayList ();
				foreach (WmtsCapabilitiesDocumentLayer layer in _document.Layers)
				{
					bool isInternalService = !String.IsNullOrEmpty (layer.PredefinedServiceName);
					if (String.IsNullOrEmpty (layer.Title) && !isInternalService)
						continue;
					if (String.IsNullOrEmpty (layer.TileUrl) && !isInternalService)
						continue;
					if (!String.IsNullOrEmpty (LayerFilter))
					{
						if (layer.ID != LayerFilter)
							continue;
					}
					al.Add (new WmtsConfigFilePhysicalLayer (this, layer));
				}
				return al;
			}
		}
		/// <summary>
		/// Searches the document's cached layer list by identifier and returns the first match, or
		/// null.
		/// </summary>
		internal WmtsCapabilitiesDocumentLayer GetLayer (string layer)
		{
			return _document.Layers.Where (_l => _l.ID == layer).FirstOrDefault ();
		}

		public IPhysicalLayer GetById (object obj)
		{
			return (from _id in PhysicalLayers.Cast<WmtsConfigFilePhysicalLayer> () where Object.Equals (obj, _id) select _id).FirstOrDefault ();
		}

		/// <summary>
		/// The first layer whose ID matches a predefined service key decides the result. That is
		/// the service's tile system projection, or the VirtualEarth tile system's projection when
		/// the service has none. Otherwise the CRS of the first tile matrix set is parsed, giving
		/// null when there is no set or the CRS is unsupported.
		/// </summary>
		public SpatialReference ProjectionSettings
		{
			get
			{
				foreach (WmtsCapabilitiesDocumentLayer layer in _document.Layers)
				{
					if (!String.IsNullOrEmpty (layer.ID))
					{
						PredefinedWmtsService service = GetPredefinedService (layer.ID);
						if (service != null)
						{
							if (service.TileSystem != null && service.TileSystem.ProjectionSettings != null)
								return service.TileSystem.ProjectionSettings;
							return TileSystem.TileSystem.VirtualEarthTileSystem.ProjectionSettings;
						}
					}
				}
				{
					WmtsCapabilitiesDocumentTileMatrixSet tileMatrixSet = _document.TileMatrixSets.FirstOrDefault ();
					if (tileMatrixSet == null)
						return null;
					string crsUrl = tileMatrixSet.SupportedCRs;
					if (crsUrl == null)
						return null;
					SpatialReference result = SpatialReferenceExtractor.GetSpatialReference (crsUrl);
					return result;
				}
			}
		}

		/// <summary>
		/// Looks only at the first layer's lat/lon bounds.
		/// </summary>
		public bool BoundsAvailable
		{
			get
			{
				WmtsCapabilitiesDocumentLayer layer = _document.Layers.FirstOrDefault ();
				if (layer != null)
					return !layer.LatLonBounds.IsEmpty;
				return false;
			}
		}

		private RectangleF GetLatLonBounds ()
		{
			WmtsCapabilitiesDocumentLayer layer = _document.Layers.FirstOrDefault ();
			if (layer == null)
				return RectangleF.Empty;
			return layer.LatLonBounds;
		}

		/// <summary>
		/// Reprojects the first layer's WGS84 bounds into ProjectionSettings when a projection is
		/// found, and otherwise leaves them in lat/lon. ProjectionSettings is recomputed from the
		/// document on each read.
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				RectangleF result = GetLatLonBounds ();

				if (ProjectionSettings != null)
					result = ProjectionCache.Instance.Get (SpatialReference.LatLonWGS84, ProjectionSettings).TransformBounds (result);

				return result;
			}
		}

		public bool IsCompatibleTo (IPhysicalMap other)
		{
			return false;
		}
		#endregion
		#region IPhysicalMap kann alle logischen Layer der IPhysicalLayer liefern
		public IEnumerable<ILogicalLayer> GetAllLogicalLayers (LogicalLayerSelection lls)
		{
			foreach (IPhysicalLayer pLayer in this.PhysicalLayers)
			{
				foreach (ILogicalLayer lLayer in pLayer.GetLogicalLayers (lls))
				{
					yield return lLayer;
				}
			}
		}
		#endregion

		#region IDisposable
		/// <summary>
		/// Drops the document, so IsOpen becomes false and members that read _document must not be
		/// used afterwards.
		/// </summary>
		public void Dispose ()
		{
			_document = null;
		}
		#endregion

		/// <summary>
		/// Matches on the service Key and returns the first match, or null.
		/// </summary>
		static PredefinedWmtsService GetPredefinedService (string name)
		{
			PredefinedWmtsService result = PredefinedWmtsServices.GetServices ().Where (_svc => _svc.Key == name).FirstOrDefault ();
			return result;
		}

		/// <summary>
		/// Configures layer from the first physical layer of the file named by DSN, honoring any
		/// Layer entry. It returns false when DSN is missing, no service or matrix set fits, or any
		/// step throws, which is logged; displayBounds stays null in those cases. Once created, the
		/// temporary map is disposed in finally.
		/// </summary>
		public static bool InitFromConnectionString (UserDefinedMercatorRasterLayer layer, string connectionString, SpatialReference preferredSr, out IGeoBounds displayBounds)
		{
			if (layer == null || String.IsNullOrEmpty(connectionString))
				throw new ArgumentNullException();

			displayBounds = null;

			Hashtable ht = ArgumentParser.Parse (connectionString);
			object dsn = (ht.ContainsKey ("DSN")) ? ht["DSN"] : null;
			if (dsn == null)
				return false;

			WmtsConfigFilePhysicalMap pm = CreateNewInstance ();
			if (pm == null)
				return false;
			try
			{
				pm.Open (connectionString);

				WmtsConfigFilePhysicalLayer ptmsLayer = pm.PhysicalLayers.Cast<WmtsConfigFilePhysicalLayer> ().FirstOrDefault ();
				WmtsCapabilitiesDocumentLayer doc = ptmsLayer.WmtsCapabilitiesDocumentLayer;

				// A predefined service supplies its own tile setup, so only the service lookup by
				// layer ID is needed.
				if (!String.IsNullOrEmpty (ptmsLayer.PredefinedServiceName))
				{
					foreach (PredefinedWmtsService pdWmtsService in PredefinedWmtsServices.GetServices ())
					{
						layer.PredefinedService = GetPredefinedService (ptmsLayer.ID);
					}
					if (layer.PredefinedService == null)
						return false;
				}
				else
				{
					layer.CopyrightString = pm.Document.Service.Fees;

					WmtsCapabilitiesDocumentTileMatrixSet matrixSet = GetBestFittingMatrixSet (pm.Document, doc, preferredSr);
					if (matrixSet == null)
						return false;

					layer.FormatString = OGCToLtConverter.GetLtFormattedUrl (doc, matrixSet.ID);
					TileSystem.TileSystem tileSystem = OGCToLtConverter.GetLtTileSystem (matrixSet);
					if (tileSystem == null)
						return false;
					layer.TileSystem = tileSystem;

					// Sets the zoom range: MaxTileMatrixID when non-negative, else the largest
					// numeric matrix ID, else 18. Matrices numbered 0 to 15, for example, give 15.
					layer.MaxZoomlevel = matrixSet.MaxTileMatrixID;
					if (layer.MaxZoomlevel < 0)
					{
						if (matrixSet.TileMatrices.FirstOrDefault() != null)
							layer.MaxZoomlevel = matrixSet.TileMatrices.Select(_tm => _tm.NumericID).Max();
					}
					if (layer.MaxZoomlevel < 0)
						layer.MaxZoomlevel = 18;

					layer.MinZoomlevel = 0;
				}

				BrowseResult br = pm.GetBrowseResult ();
				if (br != null)
				{
					layer.Caption = br.description;
				}

				// Display bounds are the document layer's lat/lon box in WGS84, whichever
				// projection was chosen.
				displayBounds = new GeoBounds (doc.LatLonBounds, SpatialReference.LatLonWGS84);
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError (ex, true);
				return false;
			}
			finally
			{
				pm.Dispose ();
			}
			return true;
		}

		/// <summary>
		/// Only sets listed in the layer's TileMatrixSetIDs count. Without preferredSr, the first
		/// such set in document order is returned. Otherwise the layer bounds are expressed in
		/// preferredSr. Each set with a usable tile system projection is then scored by an affine
		/// approximation between preferredSr and that projection over those bounds. The lowest
		/// error wins, and null means no set qualified.
		/// </summary>
		private static WmtsCapabilitiesDocumentTileMatrixSet GetBestFittingMatrixSet (WmtsCapabilitiesDocument doc, WmtsCapabilitiesDocumentLayer layer, SpatialReference preferredSr)
		{
			string[] allowedMatrixSets = layer.TileMatrixSetIDs.ToArray ();
			RectangleF ltBounds = RectangleF.Empty;
			if (preferredSr != null)
			{
				Projection.Projection proj = ProjectionCache.Instance.Get (preferredSr, SpatialReference.LatLonWGS84);
				ltBounds = proj.RetransformBounds (layer.LatLonBounds);
			}
			double minError = double.MaxValue;
			WmtsCapabilitiesDocumentTileMatrixSet matrixSet = null;
			foreach (WmtsCapabilitiesDocumentTileMatrixSet tileMatrixSet in doc.TileMatrixSets)
			{
				if (tileMatrixSet == null)
					continue;

				if (!allowedMatrixSets.Contains (tileMatrixSet.ID))
					continue;

				#region light version without checking the usefull tile zoom level
				if (preferredSr == null)
				{
					matrixSet = tileMatrixSet;
					return matrixSet;
				}
				#endregion

				TileSystem.TileSystem tileSystem = OGCToLtConverter.GetLtTileSystem (tileMatrixSet);
				if (tileSystem == null)
					continue;

				if (tileSystem.ProjectionSettings == null)
					continue;

				AffineApproximation matrixError = new AffineApproximation (preferredSr, tileSystem.ProjectionSettings, ltBounds);
				double error = matrixError.CalcError (matrixError.Matrix);
				if (error < minError)
				{
					matrixSet = tileMatrixSet;
					minError = error;
				}
			}
			return matrixSet;
		}
	}
}
