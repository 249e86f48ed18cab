/*
 * Loads a WMTS capabilities XML document and exposes its layers, tile matrix sets and service
 * section as wrapper objects around the matching XML nodes. Every XPath query uses one namespace
 * manager that is built once and shared. In that manager the 'def' prefix stands for the default
 * WMTS namespace, so unprefixed elements can be addressed. Open must run before any other member
 * is read, and the layer and matrix set lists are cached on first access. WmtsCapabilitiesObject
 * supplies the node-relative value readers, including the language-filtered ones.
 * SpatialReferenceExtractor turns a CRS string into a SpatialReference, but only when a tile
 * system accepts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using BriveVik.Drawing;
using BriveVik.Projection;
namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.OGC
{
	public static class SpatialReferenceExtractor
	{
		/// <summary>
		/// Returns null in three cases: the string is empty, it carries no recognized EPSG code, or
		/// assigning the projection to a tile system fails.
		/// </summary>
		public static SpatialReference GetSpatialReference (string ogcNodeValue)
		{
			if (string.IsNullOrEmpty(ogcNodeValue))
				return null;

			int epsg = GetEpsg (ogcNodeValue);
			if (epsg < 0)
				return null;

			SpatialReference result = new SpatialReference(epsg);
			if (!IsProjectionSupported (result))
				return null;

			return result;
		}

		/// <summary>
		/// A value ending in CRS84 (any case) gives 4326. A value containing "EPSG:" gives the
		/// integer after its last colon, so "urn:ogc:def:crs:EPSG::3857" gives 3857, and 900913 is
		/// mapped to 3857. Anything else gives -1. A non-numeric tail makes XmlConvert.ToInt32
		/// throw, and that exception is not caught here.
		/// </summary>
		public static int GetEpsg(string urn)
		{
			if (urn == null)
				return -1;

			if (urn.ToUpper().EndsWith("CRS84"))
				return 4326;

			if (urn.Contains("EPSG:"))
			{
				int pos = urn.LastIndexOf(':');
				int epsgCode = XmlConvert.ToInt32(urn.Substring(pos + 1));
				if (epsgCode == 900913)
					epsgCode = 3857;

				return epsgCode;
			}

			return -1;
		}

		/// <summary>
		/// Support is tested by assigning the reference to a fresh TileSystem; any exception from
		/// that assignment counts as unsupported.
		/// </summary>
		private static bool IsProjectionSupported(SpatialReference htProjSettings)
		{
			try
			{
				TileSystem.TileSystem tileSystem = new TileSystem.TileSystem();
				tileSystem.ProjectionSettings = htProjSettings;
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.OGC
{
	public class WmtsCapabilitiesDocument
	{
		XmlDocument _doc;

		public WmtsCapabilitiesDocument ()
		{}

		public XmlDocument XmlDocument
		{
			get
			{
				return _doc;
			}
		}
		/// <summary>
		/// Either Open overload must run before XmlDocument, Layers, TileMatrixSets or Service are
		/// read, because _doc is null until then. A null XmlResolver keeps the loader from fetching
		/// external resources such as DTDs. Reopening does not clear the cached Layers or
		/// TileMatrixSets lists.
		/// </summary>
		public void Open (string filename)
		{
			_doc = new XmlDocument ();
			_doc.XmlResolver = null;
			_doc.Load (filename);
		}
		public void Open (System.IO.Stream stream)
		{
			_doc = new XmlDocument ();
			_doc.XmlResolver = null;
			_doc.Load (stream);
		}

		private static XmlNamespaceManager _namespaceManager;
		/// <summary>
		/// Built on first access and then shared by every document and capabilities object.
		/// </summary>
		public static XmlNamespaceManager WmtsNamespaceManager
		{
			get
			{
				if (_namespaceManager != null)
					return _namespaceManager;

				System.Xml.NameTable nt = new NameTable ();
				XmlNamespaceManager nsMgr = new XmlNamespaceManager (nt);
				nsMgr.AddNamespace ("def", "http://www.opengis.net/wmts/1.0");
				nsMgr.AddNamespace ("ows", "http://www.opengis.net/ows/1.1");
				nsMgr.AddNamespace ("xlink", "http://www.w3.org/1999/xlink");
				nsMgr.AddNamespace ("gml", "http://www.opengis.net/gml");
				nsMgr.AddNamespace ("ows", "http://www.opengis.net/ows/1.1");
				_namespaceManager = nsMgr;
				return _namespaceManager;

			}
		}

		private List<WmtsCapabilitiesDocumentLayer> _layers;
		/// <summary>
		/// Filled on first access from the Contents/Layer elements, in document order, and returned
		/// from the cache afterwards.
		/// </summary>
		public IEnumerable<WmtsCapabilitiesDocumentLayer> Layers
		{
			get
			{
				if (_layers != null)
					return _layers;

				_layers = new List<WmtsCapabilitiesDocumentLayer> ();
				foreach (XmlNode ndLayer in XmlDocument.SelectNodes ("//def:Capabilities/def:Contents/def:Layer", WmtsNamespaceManager))
				{
					WmtsCapabilitiesDocumentLayer layer = new WmtsCapabilitiesDocumentLayer (ndLayer);
					_layers.Add (layer);
				}
				return _layers;
			}
		}


		List<WmtsCapabilitiesDocumentTileMatrixSet> _tileMatrixSets;
		public IEnumerable<WmtsCapabilitiesDocumentTileMatrixSet> TileMatrixSets
		{
			get
			{
				if (_tileMatrixSets != null)
					return _tileMatrixSets;

				_tileMatrixSets = new List<WmtsCapabilitiesDocumentTileMatrixSet> ();
				foreach (XmlNode ndTileMatrixSet in XmlDocument.SelectNodes ("//def:Capabilities/def:Contents/def:TileMatrixSet", WmtsNamespaceManager))
				{
					WmtsCapabilitiesDocumentTileMatrixSet tileMatrixSet = new WmtsCapabilitiesDocumentTileMatrixSet (ndTileMatrixSet);
					_tileMatrixSets.Add (tileMatrixSet);
				}
				return _tileMatrixSets;
			}
		}

		/// <summary>
		/// Each access wraps the root Capabilities node in a new service object; when that node is
		/// absent, the wrapper receives null.
		/// </summary>
		public WmtsCapabilitiesDocumentService Service
		{
			get
			{
				return new WmtsCapabilitiesDocumentService (XmlDocument.SelectSingleNode ("//def:Capabilities", WmtsNamespaceManager));
			}
		}
	}
	/// <summary>
	/// Base for wrappers over a single capabilities XML node; every query is XPath relative to that
	/// node and uses the shared namespace manager.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay ("ID={ID}, Type={GetType()}")]
	public class WmtsCapabilitiesObject
	{
		private XmlNode _ndLayer;
		private string _languageFilter;
		internal WmtsCapabilitiesObject (XmlNode baseNode)
		{
			_ndLayer = baseNode;
			_languageFilter = GetLanguageFilter ();
		}
		public XmlNode BaseNode
		{
			get
			{
				return _ndLayer;
			}
		}
		public static XmlNamespaceManager WmtsNamespaceManager
		{
			get
			{
				return WmtsCapabilitiesDocument.WmtsNamespaceManager;
			}
		}
		#region Sprachfilter
		private static string GetLanguageFilter ()
		{
			string lng = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
			string sLng = (lng == "de") ? "de" : "en";
			string filter = "[not(@xml:lang) or @xml:lang='" + sLng + "']";
			return filter;
		}
		protected string GetLocalizedValue (string query)
		{
			string val = GetValue (query + GetLanguageFilter ());
			return val;
		}
		/// <summary>
		/// Returns an element's full inner text, or the Value of an attribute or text node; returns
		/// null when nothing matches.
		/// </summary>
		protected string GetValue (string query)
		{
			XmlNode node = BaseNode.SelectSingleNode (query, WmtsNamespaceManager);
			if (node == null)
				return null;
			if (node.NodeType == XmlNodeType.Element)
				return node.InnerText;
			if (node == null)
				return null;
			return node.Value;
		}
		/// <summary>
		/// Returns def when the node is missing, its text is empty, or the text is not an Int32.
		/// </summary>
		protected int GetValue (string query, int def)
		{
			string val = GetValue (query);
			int iVal = def;
			if (string.IsNullOrEmpty (val))
				return def;
			if (!Int32.TryParse (val, out iVal))
				return def;
			return iVal;
		}
		/// <summary>
		/// XmlConvert parses with invariant rules, so '.' is the decimal point whatever the current
		/// culture is. A missing or unparsable value gives def.
		/// </summary>
		protected float GetValue (string query, float def)
		{
			string val = GetValue (query);
			if (val == null)
				return def;
			try
			{
				return XmlConvert.ToSingle (val);
			}
			catch
			{
				return def;
			}
		}
		protected IEnumerable<string> GetLocalizedValues (string query)
		{
			IEnumerable<string> val = GetValues (query + GetLanguageFilter ());
			return val;
		}
		protected IEnumerable<string> GetValues (string query)
		{
			foreach (XmlNode node in BaseNode.SelectNodes (query, WmtsNamespaceManager))
			{
				if (node != null)
				{
					if (node.NodeType == XmlNodeType.Element)
						yield return node.InnerText;
					else
						yield return node.Value;
				}
			}
		}

		/// <summary>
		/// Expects "x y" separated by whitespace. A missing or bad second value keeps the
		/// coordinates parsed so far, so Y may stay 0.
		/// </summary>
		protected PointF GetPoint (string query)
		{
			string val = GetValue (query);
			if (String.IsNullOrEmpty (val))
				return PointF.Empty;
			PointF result = PointF.Empty;
			try
			{
				// Null separators split on any run of whitespace, so "7.5  47.25" gives X=7.5 and
				// Y=47.25.
				string[] parts = val.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
				result.X = XmlConvert.ToSingle (parts[0]);
				result.Y = XmlConvert.ToSingle (parts[1]);
			}
			catch (System.Exception)
			{ }
			return result;
		}
		#endregion

		/// <summary>
		/// Reads the ows:Identifier child; null when that child is absent.
		/// </summary>
		public string ID
		{
			get
			{
				return GetValue ("ows:Identifier");
			}
		}
	}
}
