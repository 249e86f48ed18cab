using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Net;

using BriveVik.Common.Web;
using BriveVik.Common.Logging;
using BriveVik.Drawing;

using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider.Special;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems.Special {
	class BingMapsImageryService : IPreprocessImageUrlProvider {
		public bool WouldHandleUrl(string serviceUrl) {
			if(string.IsNullOrEmpty(serviceUrl)) 
				return false;

			// Only REST metadata URLs qualify; URLs carrying a mapArea or centerPoint parameter
			// are not handled.
			return 
				serviceUrl.Contains("dev.virtualearth.net/REST")	&&
				(!serviceUrl.Contains("mapArea="))					&&
				(!serviceUrl.Contains("centerPoint="));
		}

   

        public string GetImageUrl(string imageryServiceUrl, IGeographicRasterImageProvider provider) {
			// A URL that still holds the [Key] placeholder has no access key filled in, so no
			// request is made and an empty string is returned.
			if(imageryServiceUrl.Contains("[Key]")) {
				return string.Empty;
			}
			// The appended parameters ask for XML output and for the provider list that
			// GetCopyright needs; they start with &, so they extend an existing query string.
			imageryServiceUrl = imageryServiceUrl + "&output=xml";
			imageryServiceUrl = imageryServiceUrl + "&include=ImageryProviders";
			XmlDocument _xmldoc = new XmlDocument();
			try {
				byte[] _response;
				using(WebClient _wc = RequestHelper.CreateDefaultWebClient()) {
					_response = _wc.DownloadData(imageryServiceUrl);
				}
				using(MemoryStream _ms = new MemoryStream(_response)) {
					_xmldoc.Load(_ms);
				}
				XmlNamespaceManager _ns = new XmlNamespaceManager(_xmldoc.NameTable);
				_ns.AddNamespace("ms", "http://schemas.microsoft.com/search/local/ws/rest/v1");
				XmlNode _ImageryServiceResourceNode = _xmldoc.SelectSingleNode("//ms:ImageryMetadata", _ns);
				// Without an ImageryMetadata element the method returns before the clear below, so
				// providers from an earlier call stay in place.
				if(_ImageryServiceResourceNode == null) {
					return string.Empty; 
				}
				XmlNode _imageUrlNode = _ImageryServiceResourceNode.SelectSingleNode("ms:ImageUrl", _ns);
				string _imageUrl = _imageUrlNode.InnerText;
				// The Bing placeholders are rewritten to this library's syntax: {quadkey} becomes
				// [Q], {subdomain} becomes t[Rnd(3)], and {culture} becomes the current culture
				// name, such as de-DE.
				_imageUrl = _imageUrl.Replace("{quadkey}", "[Q]");
				_imageUrl = _imageUrl.Replace("{subdomain}", "t[Rnd(3)]");
                _imageUrl = _imageUrl.Replace("{culture}", System.Globalization.CultureInfo.CurrentCulture.Name);

				// The list is cleared before each refill so the attributions match the latest
				// metadata.
				_ImageryProviders.Clear();
				XmlNodeList _imageryProviderNodes = _ImageryServiceResourceNode.SelectNodes("ms:ImageryProvider", _ns);
				if(_imageryProviderNodes != null) {
					foreach(XmlNode _imageryProviderNode in _imageryProviderNodes.Cast<XmlNode>()) {
						ImageryProvider _ip = new ImageryProvider();
						XmlNode _node = _imageryProviderNode.SelectSingleNode("ms:Attribution", _ns);
						if(_node != null) {
							_ip.Attribution = _node.InnerText;
						}
						XmlNodeList _coverageAreaNodeList = _imageryProviderNode.SelectNodes("ms:CoverageArea", _ns);
						// Missing ZoomMin, ZoomMax or bounding box values keep their default of 0.
						foreach(XmlNode _coverageAreaNode in _coverageAreaNodeList.Cast<XmlNode>()) {
							CoverageArea _ca = new CoverageArea();
							XmlNode _zoomMinNode = _coverageAreaNode.SelectSingleNode("ms:ZoomMin", _ns);
							if(_zoomMinNode != null) {
								_ca.ZoomMin = System.Xml.XmlConvert.ToInt32(_zoomMinNode.InnerText);
							}
							XmlNode _zoomMaxNode = _coverageAreaNode.SelectSingleNode("ms:ZoomMax", _ns);
							if(_zoomMaxNode != null) {
								_ca.ZoomMax = System.Xml.XmlConvert.ToInt32(_zoomMaxNode.InnerText);
							}

							XmlNode _southLatNode = _coverageAreaNode.SelectSingleNode("ms:BoundingBox/ms:SouthLatitude", _ns);
							if(_southLatNode != null) {
								_ca.BoundingBox.SouthLat = System.Xml.XmlConvert.ToSingle(_southLatNode.InnerText);
							}
							XmlNode _westLonNode = _coverageAreaNode.SelectSingleNode("ms:BoundingBox/ms:WestLongitude", _ns);
							if(_westLonNode != null) {
								_ca.BoundingBox.WestLon = System.Xml.XmlConvert.ToSingle(_westLonNode.InnerText);
							}
							XmlNode _northLatNode = _coverageAreaNode.SelectSingleNode("ms:BoundingBox/ms:NorthLatitude", _ns);
							if(_northLatNode != null) {
								_ca.BoundingBox.NorthLat = System.Xml.XmlConvert.ToSingle(_northLatNode.InnerText);
							}

							XmlNode _eastLonNode = _coverageAreaNode.SelectSingleNode("ms:BoundingBox/ms:EastLongitude", _ns);
							if(_eastLonNode != null) {
								_ca.BoundingBox.EastLon = System.Xml.XmlConvert.ToSingle(_eastLonNode.InnerText);
							}
							_ip.CovarageAreas.Add(_ca);
						}
						_ImageryProviders.Add(_ip);
					}
				}
				
				return _imageUrl;
			} catch (Exception _e) {
				// Download, parse and conversion errors are reported and end in an empty string.
				TraceHelper.TraceAndReportError(_e, true, true);
			}
			return string.Empty;
		}
		/// <summary>
		/// Adds each provider that has an attribution at most once, at its first coverage area
		/// containing the zoom and point, with inclusive bounds. For zoom 10 at a point covered by
		/// providers A and C but not B, the result is "Bing, A, C"; it is null when none match.
		/// </summary>
		public string GetCopyright(int zoom, float lat, float lon) {
			string _result = "";
			foreach(ImageryProvider _ip in _ImageryProviders) {
				if(!string.IsNullOrEmpty(_ip.Attribution)) {
					foreach(CoverageArea _ca in _ip.CovarageAreas) {
						if((_ca.ZoomMin <= zoom) && (_ca.ZoomMax >= zoom) && 
							!(lat < _ca.BoundingBox.SouthLat) && !(lat > _ca.BoundingBox.NorthLat) && 
							!(lon < _ca.BoundingBox.WestLon) && !(lon > _ca.BoundingBox.EastLon)) {
							if(!string.IsNullOrEmpty(_result)) {
								_result += ", ";
							}
							_result += _ip.Attribution;
							break; // Nach der ersten Fundstelle kann abgebrochen werden.
						}
					}
				}
			}
			if(!string.IsNullOrEmpty(_result)) {
				return "Bing, "+_result;
			}
			return null;
		}
		/// <summary>
		/// This state is shared between GetImageUrl, which refills it, and GetCopyright, which
		/// reads it.
		/// </summary>
		private List<ImageryProvider> _ImageryProviders = new List<ImageryProvider>();

		class ImageryProvider {
			public string Attribution;
			public List<CoverageArea> CovarageAreas = new List<CoverageArea>();
		}
		class CoverageArea {
			public int ZoomMin;
			public int ZoomMax;
			public BoundingBox BoundingBox = new BoundingBox();
		}
		class BoundingBox {
			public float SouthLat;
			public float WestLon;
			public float NorthLat;
			public float EastLon;
		}
	}
}
