/*
 * Builds the catalogue of predefined WMTS tile services from an XML list embedded in the assembly,
 * merged with an optional per-user WMTSList.xml in local application data. GetServices parses the
 * merged document in three passes: tile systems, then providers, then services. Providers resolve
 * their tile system by id, and services resolve both their provider and their tile system by id,
 * so each pass needs the lists filled by the one before. Services copy missing defaults from their
 * provider. The parsed list is cached in m_services and shared through the single Instance, and
 * DefaultService and ExternalAddService work on that cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Threading;

using BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Maps.Providers;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems {
	public class PredefinedWmtsServices : IPredefinedRasterSystems {
		/// <summary>
		/// The constructor is private, so this property holds the only instance and every caller
		/// shares its cached lists.
		/// </summary>
		public static PredefinedWmtsServices Instance { get; private set; } = new PredefinedWmtsServices();

		/// <summary>
		/// All three lists stay null until the first GetServices call fills them.
		/// </summary>
		List<PredefinedWmtsTileSystems> m_tileSystems;
		List<PredefinedWmtsService> m_services;
		List<PredefinedWmtsServiceProvider> m_providers;

		PredefinedWmtsServices() {
		}

		/// <summary>
		/// Returns the first provider whose Name equals the id, or null when none does; user
		/// providers are appended after the built-in ones, so a built-in provider wins when both
		/// share an id.
		/// </summary>
		PredefinedWmtsServiceProvider GetProvider(string name) {
			return
				m_providers.Where((_p) => Equals(_p.Name, name)).FirstOrDefault();
		}
		/// <summary>
		/// The same first-match lookup for tile systems, returning the TileSystem itself or null;
		/// only tile systems that passed the projection and bounds checks can be found.
		/// </summary>
		TileSystem GetTileSystem(string name) {
			return m_tileSystems.Where((_p) => Equals(_p.Name, name)).Select((_pdts) => _pdts.TileSystem).FirstOrDefault();
		}
		public IEnumerable<PredefinedWmtsService> GetServices() {
			// Once built, the cached list is returned as is, so the XML files are read only on the
			// first successful call and later edits to them are not seen.
			if(m_services != null) {
				return m_services;
			}
			System.Reflection.Assembly _assembly = System.Reflection.Assembly.GetExecutingAssembly();
			// A stream for the UI language is tried first, and the call without a culture is the
			// fallback when that returns null.
			Stream stream = GetXmlResourceStream(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
			if(stream == null) {
				stream = GetXmlResourceStream(null);
			}

			XmlDocument _doc = new XmlDocument();
			using(stream) {
				_doc.Load(stream);
			}

			// The path joins LocalApplicationData, company name, product name, product version and
			// WMTSList.xml with the directory separator, so each product version has its own user
			// list.
			string benutzerConfigFile = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
			Path.DirectorySeparatorChar.ToString(), Application.CompanyName, Path.DirectorySeparatorChar.ToString(), Application.ProductName, Path.DirectorySeparatorChar.ToString(), Application.ProductVersion,
			Path.DirectorySeparatorChar.ToString(), "WMTSList.xml");

			// wenn wir ein Userconfig-File vorfinden, da darin 
			// anscheinend Felder hinzugefügt sind,
			// dann verschmelzen wir die beiden Dateien in den XmlDocument
			if(File.Exists(benutzerConfigFile)) {
				XmlDocument _userDoc = new XmlDocument();
				_userDoc.Load(benutzerConfigFile);
				// Only provider and service nodes are copied from the user file, appended after
				// the built-in ones; tile systems come from the embedded list alone.
				XmlNode _providersNode = _doc.SelectSingleNode("//wmts_config/wmts_providers");
				foreach(XmlNode _providerNode in _userDoc.SelectNodes("//wmts_config/wmts_providers/wmts_provider")) {
					XmlNode _importedNode = _doc.ImportNode(_providerNode, true);
					_providersNode.AppendChild(_importedNode);
				}

				XmlNode _services = _doc.SelectSingleNode("//wmts_config/wmts_services");
				foreach(XmlNode _serviceNode in _userDoc.SelectNodes("//wmts_config/wmts_services/wmts_service")) {
					XmlNode _importedNode = _doc.ImportNode(_serviceNode, true);
					_services.AppendChild(_importedNode);
				}
			}

			#region Einlesen der TileSystems

			m_tileSystems = new List<PredefinedWmtsTileSystems>();

			// Tile systems are read before providers and services because those passes look them
			// up by id through GetTileSystem.
			foreach(XmlNode _generationNode in _doc.SelectNodes("//wmts_config/tile_systems/tile_system")) {
				PredefinedWmtsTileSystems _pwts = new PredefinedWmtsTileSystems();
				// Entries without an id are skipped, since nothing could refer to them.
				XmlNode _tilesystemNode = _generationNode.SelectSingleNode("@id");
				if(_tilesystemNode == null) {
					continue;
				}
				_pwts.Name = _tilesystemNode.Value;

				TileSystem _ts = new TileSystem();
				XmlNode _projectionSettingsNode = _generationNode.SelectSingleNode("@projection_settings");
				if(_projectionSettingsNode != null && _projectionSettingsNode.Value != null) {
					_ts.ProjectionSettings = SpatialReferenceEncoding.GetSpatialReference(_projectionSettingsNode.Value,
												SpatialReferenceEncodings.LTStyle);
				}
				XmlNode _tilePixelSizeNode = _generationNode.SelectSingleNode("@tile_pixelsize");
				if(_tilePixelSizeNode != null) {
					// XmlConvert überführt in die invariante Kultur
					_ts.TilePixelSize = XmlConvert.ToInt32(_tilePixelSizeNode.Value);
				}
				XmlNode _boundingBoxNode = _generationNode.SelectSingleNode("@bounding_box");
				if(_boundingBoxNode != null && _boundingBoxNode.Value != null) {
					// The attribute holds xmin;ymin;xmax;ymax in invariant format; "2;1;6;4" gives
					// a rectangle at (2, 1) with width 4 and height 3, and any other count of
					// parts leaves Bounds unset.
					string[] _splits = _boundingBoxNode.Value.Split(';');
					if(_splits.Length == 4) {
						float _xmin = XmlConvert.ToSingle(_splits[0]);
						float _ymin = XmlConvert.ToSingle(_splits[1]);
						float _xmax = XmlConvert.ToSingle(_splits[2]);
						float _ymax = XmlConvert.ToSingle(_splits[3]);
						_ts.Bounds = new RectangleF(_xmin, _ymin, _xmax - _xmin, _ymax - _ymin);
					}
				}
				// A tile system is registered only with both a parsed projection and non-empty
				// bounds; otherwise its id resolves to null for the providers and services that
				// name it.
				if(_ts.ProjectionSettings != null) {
					if(!_ts.Bounds.IsEmpty) {
						_pwts.TileSystem = _ts;
						m_tileSystems.Add(_pwts);
					}
				}
			}

			#endregion

			#region Einlesen der Provider

			// Providers are read before services so that GetProvider can resolve each service's
			// provider attribute.
			m_providers = new List<PredefinedWmtsServiceProvider>();
			// Provider einlesen
			foreach(XmlNode _providerNode in _doc.SelectNodes("//wmts_config/wmts_providers/wmts_provider")) {
				PredefinedWmtsServiceProvider _provider = new PredefinedWmtsServiceProvider();
				XmlNode _oNode = _providerNode.SelectSingleNode("@id");
				if(_oNode == null) {
					continue;
				}
				_provider.Name = _oNode.Value;
				XmlNode _customIconNode = _providerNode.SelectSingleNode("@copyright_text");
				if(_customIconNode != null) {
					_provider.CopyrightString = _customIconNode.Value;
				}
				XmlNode _defaultAccessKeyNode = _providerNode.SelectSingleNode("@default_access_key");
				if(_defaultAccessKeyNode != null) {
					_provider.DefaultAccessKey = _defaultAccessKeyNode.Value;
				}
				XmlNode _usageHintUrlNode = _providerNode.SelectSingleNode("@usage_hint_url");
				if(_usageHintUrlNode != null) {
					_provider.UsageHintUrl = _usageHintUrlNode.Value;
				}
				// With a German UI, usage_hint_url_de replaces the general hint URL when present.
				if(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de") {
					_usageHintUrlNode = _providerNode.SelectSingleNode("@usage_hint_url_de");
					if(_usageHintUrlNode != null) {
						_provider.UsageHintUrl = _usageHintUrlNode.Value;
					}
				}
				XmlNode _providerWebsiteUrlNode = _providerNode.SelectSingleNode("@provider_url");
				if(_providerWebsiteUrlNode != null) {
					_provider.ProviderWebsiteUrl = _providerWebsiteUrlNode.Value;
				}
				XmlNode _providerKeyNode = _providerNode.SelectSingleNode("@provider_key");
				if(_providerKeyNode != null) {
					_provider.ProviderKey = _providerKeyNode.Value;
				}
				XmlNode _commonAccessKeyNode = _providerNode.SelectSingleNode("@common_access_key");
				if(_commonAccessKeyNode != null) {
					_provider.UsesCommonAccessKey = XmlConvert.ToBoolean(_commonAccessKeyNode.Value);
				}
				XmlNode _tileSystemNode = _providerNode.SelectSingleNode("@tile_system");
				if(_tileSystemNode != null) {
					// An unknown tile_system id sets TileSystem to null.
					_provider.TileSystem = GetTileSystem(_tileSystemNode.Value);
				}

				m_providers.Add(_provider);
			}

			#endregion

			#region Einlesen der Services

			List<PredefinedWmtsService> _serviceList = new List<PredefinedWmtsService>();

            // Dienst einlesen
            foreach (XmlNode _node in _doc.SelectNodes("//wmts_config/wmts_services/wmts_service"))
            {

				PredefinedWmtsService _service = new PredefinedWmtsService();
                XmlNode _captionNode;
                // A service needs caption_en to be listed at all; without it the node is skipped
                // before any other attribute is read.
                _captionNode = _node.SelectSingleNode("@caption_en");

                if (_captionNode != null)
                {
                    _service.Caption = _captionNode.Value;
                    XmlNode _keyNode;
                    _keyNode = _node.SelectSingleNode("@key");
                    if (_keyNode != null)
                    {
                        _service.Key = _keyNode.Value;
                    }
                    // wenn Deutsch oder noch kein Name gesetzt ist, probieren, ob sich nicht
                    //auf Deutsch einer findet
                    if ((Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de")
                        || (string.IsNullOrEmpty(_service.Caption)))
                    {
                        // With a German UI or an empty English caption, caption_de replaces the
                        // caption when present; the service is dropped only when it would
                        // otherwise keep an empty caption.
                        _captionNode = _node.SelectSingleNode("@caption_de");
                        if (_captionNode == null && string.IsNullOrEmpty(_service.Caption))
                        {// wenn auch nichts auf Deutsch verfügbar ist, dann abbrechen
                            continue;
                        }
                        if (_captionNode != null)
                        {
                            _service.Caption = _captionNode.Value;
                        }
                    }


                    #region Abruf-URL und Id lesen
                    // A service without a get_image_url element is dropped, since there is no
                    // address to fetch tiles from; the URL scheme is stored trimmed.
                    XmlNode _getImageUrlSchemeNode = _node.SelectSingleNode("get_image_url");
                    if (_getImageUrlSchemeNode == null)
                    {// wenn es keine Abrufadresse gibt, dann diesen Dienst nicht anzeigen
                        continue;
                    }
                    _service.GetImageUrlScheme = _getImageUrlSchemeNode.InnerText.Trim();

                    XmlNode _mapboxStyleNode = _node.SelectSingleNode("mb_style_url");
                    if (_mapboxStyleNode != null)
                    {
                        _service.MapboxStyleUrl = _mapboxStyleNode.InnerText.Trim();
                    }

                    // The mere presence of ltintern, or of default below, sets the flag, whatever
                    // the attribute's value.
                    XmlNode _internNode = _node.SelectSingleNode("@ltintern");
                    if (_internNode != null)
                    {
                        _service.InternalUseOnly = true;
                    }
                    #endregion

                    XmlNode _defaultServiceNode = _node.SelectSingleNode("@default");
                    if (_defaultServiceNode != null)
                    {
                        _service.Default = true;
                    }

                    XmlNode _defaultAccessKeyNode = _node.SelectSingleNode("@default_access_key");
                    if (_defaultAccessKeyNode != null)
                    {
                        _service.DefaultAccessKey = _defaultAccessKeyNode.Value;
                    }

                    XmlNode _authenticationRequiredNode = _node.SelectSingleNode("@authentication_required");
                    if (_authenticationRequiredNode != null)
                    {
                        _service.AuthenticationRequired = XmlConvert.ToBoolean(_authenticationRequiredNode.Value);
                    }

                    XmlNode _copyrightTextNode = _node.SelectSingleNode("@copyright_text");
                    if (_copyrightTextNode != null)
                    {
                        _service.CopyrightString = _copyrightTextNode.Value;
                    }

                    XmlNode _backgroundColorNode = _node.SelectSingleNode("@uniform_background_color");
                    if (_backgroundColorNode != null)
                    {
                        // ColorTranslator.FromHtml parses the colour text, for example "#FFFFFF"
                        // or a named colour.
                        _service.UniformBackgroundColor = ColorTranslator.FromHtml(_backgroundColorNode.Value);
                    }

                    XmlNode _providerNode = _node.SelectSingleNode("@provider");
                    if (_providerNode != null)
                    {
                        _service.Provider = GetProvider(_providerNode.Value);
                    }

                    XmlNode _minZoomLevelNode = _node.SelectSingleNode("@min_zoomlevel");
                    if (_minZoomLevelNode != null)
                    {
                        // A value that is not an integer makes int.Parse throw; this ends the
                        // whole load, and m_services stays null, so the next call starts over.
                        _service.MinZoomlevel = int.Parse(_minZoomLevelNode.Value);
                    }

                    XmlNode _maxZoomLevelNode = _node.SelectSingleNode("@max_zoomlevel");
                    if (_maxZoomLevelNode != null)
                    {
                        _service.MaxZoomlevel = int.Parse(_maxZoomLevelNode.Value);
                    }

                    //Wenn der Dienst von einem Provider abhängt.....
                    if (_service.Provider != null)
                    {
                        //Werte vererben
                        if (_service.DefaultAccessKey == null)
                        {
                            _service.DefaultAccessKey = _service.Provider.DefaultAccessKey;
                        }
                        if (_service.CopyrightString == null)
                        {
                            _service.CopyrightString = _service.Provider.CopyrightString;
                        }
                        if (_service.TileSystem == null)
                        {
                            _service.TileSystem = _service.Provider.TileSystem;
                        }
                    }


					// This is applied after inheritance, so a service's own tile_system attribute
					// overrides the provider's, and an unknown id leaves TileSystem null.
					XmlNode _tilesystemNode = _node.SelectSingleNode("@tile_system");
					if(_tilesystemNode != null) {
						_service.TileSystem = GetTileSystem(_tilesystemNode.Value);
					}

					_serviceList.Add(_service);
				}
			}

			#endregion

			// The list is cached only after all passes have finished without throwing.
			m_services = _serviceList;
			return m_services;
		}

        /// <summary>
        /// Appends to the cached list, so GetServices must have run first; the added service then
        /// shows up in DefaultService and in later GetServices results.
        /// </summary>
        public void ExternalAddService(PredefinedWmtsService s)
        {
            m_services.Add(s);
        }


        public PredefinedWmtsService DefaultService {
			get {
				// Loads the services if needed and returns the first one flagged as default, or
				// null when none is.
				return GetServices().Where((_svc) => _svc.Default).FirstOrDefault();
			}
		}

		/// <summary>
		/// Looks up WMTSList.xml in the namespace of PredefinedWmtsServices among the executing
		/// assembly's manifest resources; GetManifestResourceStream returns null when no such
		/// resource exists.
		/// </summary>
		static Stream GetXmlResourceStream(string cultureID) {
			System.Reflection.Assembly _assembly = System.Reflection.Assembly.GetExecutingAssembly();
			string _resourceName = "WMTSList.xml";
			return _assembly.GetManifestResourceStream(typeof(PredefinedWmtsServices), _resourceName);
		}
	}
}
