using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Matching;
using BriveVik.Drawing;
using BriveVik.GeocoderService.Clients.Geocoder;
using BriveVik.GeocoderService.Models.Geocoder;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Data.Common.Matching.MatchCalculator;

namespace BriveVik.Easymap.Controls.Suche.GeocoderSearch
{
	/// <summary>
	/// Das Container-Objekt für den Kontext der
	/// aktuellen Suche.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Beim Starten der Suche soll man das Control-Property
	/// definieren.
	/// </para><para>
	/// Man könnte dieses Objekt in den SearchContext packen,
	/// momentan bilde ich die Serverseite aus den textuellen Optionen
	/// selber ab.
	/// </para>
	/// </remarks>
	public class SingleLineGeocoderSearchExtension : IDisposable
	{
		/// <summary>
		/// Der Client auf den Geocoder muss nur einmalig angelegt werden.
		/// </summary>
		private System.Lazy<GeocoderClient> GeocoderClient = new Lazy<GeocoderClient>(() =>
		{
			//Diese globale Variable explizit definieren, damit bei Fehlkonfiguration(Default) ein Serverfehler kommen kann.
			GeocoderService.Clients.Geocoder.GeocoderClient.UserAgentProductName = "GEOCODER_PRODUCT_ID";
			return GeocoderService.Clients.Geocoder.GeocoderClient.Create();
		});
		/// <summary>
		/// Ich führe einen Cancel-Kontext mit, mit dem ich den letzten Request stoppen kann.
		/// </summary>
		private CancellationTokenSource CancelTokenSource { get; set; } = new CancellationTokenSource();

		/// <summary>
		/// Die kürzeste Suchmuster-Länge, die behandelt wird.
		/// </summary>
		public int MimimumPatternLength { get; set; } = 5;
		public int MimimumResultQuality { get; set; } = 20;
		public int ResultCount { get; set; } = 10;

		/// <summary>
		/// Die Suche, die aktuell läuft
		/// </summary>
		private StdSearch _currentSearch;
		private TextboxSearchDropDownConnector _connector;

		public SingleLineGeocoderSearchExtension(TextboxSearchDropDownConnector connector)
		{
			_connector = connector;
		}
		public StdSearch CurrentSearch
		{
			get => _currentSearch;
			set
			{
				_currentSearch = value;
			}
		}
		/// <summary>
		/// Das zuletzt verwendete Suchmuster
		/// </summary>
		public string CurrentPattern { get; private set; }
		/// <summary>
		/// Es ist ein Zeichen in das User-Eingabefeld dazugekommen; prüfe über den
		/// anfallenden Dienst, ob die Kontrollleiste einen Eintrag bringt.
		/// </summary>
		public bool HandleNewInput(string pattern)
		{
			if (CurrentSearch is null)
			{
				return false;
			}
			if (_connector.TextBox is null)
			{
				return false;
			}
			// Stores the pattern before the length check, so CurrentPattern holds even patterns
			// too short to search; null counts as length zero.
			if (((CurrentPattern = pattern)?.Length ?? 0) < MimimumPatternLength)
			{
				return false;
			}

			var searchBounds = this.GetSearchBounds();
			if (searchBounds is null)
			{
				return false;
			}
			var options = _connector.OptionsHandler();
			if (options is null)
			{
				options = new TextboxSearchDropDownConnectorOptions();
			}
			if (!options.Enabled)
			{
				return false;
			}

			var midPoint = GetMidpointCoordinate();
			var largestBounds = GetLargestMapVisibleViewport();

			// Cancels the previous request before starting a new one, so only the newest input's
			// response should reach the result list.
			CancelTokenSource.Cancel();
			CancelTokenSource = new CancellationTokenSource();
			var cancelToken = CancelTokenSource.Token;

			var search = new AutoSuggestRequest()
			{
				Query = CurrentPattern,
				Categories = AutoSuggestCategories.Street | AutoSuggestCategories.Address,
				MaxResults = ResultCount,
				License = options.LicenseKey,
				Provider = options.Provider,
				Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,
			};
			var sr = SpatialReference.LatLonWGS84;
			var bounds = searchBounds.ToRectangle(sr);
			// Clips to the valid longitude and latitude range, since the union of all map
			// viewports may extend past it.
			bounds = sr.ClipToWorld(bounds);
			search.TopLeftLon = bounds.Left;
			search.TopLeftLat = bounds.Top;
			search.BottomRightLon = bounds.Right;
			search.BottomRightLat = bounds.Bottom;

			// Center and preferred bounds are optional hints; both are skipped when no searched
			// map overlaps the root viewport.
			if (midPoint is not null)
			{
				var center = midPoint.ToPoint(sr);
				search.CenterLon = center.X;
				search.CenterLat = center.Y;
			}
			if (largestBounds is not null)
			{
				var preferredBounds = largestBounds.ToRectangle(sr);
				search.PreferredTopLeftLon = preferredBounds.Left;
				search.PreferredBottomRightLon = preferredBounds.Right;
				search.PreferredTopLeftLat = preferredBounds.Top;
				search.PreferredBottomRightLat = preferredBounds.Bottom;
			}

			var context = new PerformAutoSuggestContext(search);
			context.CancellationToken = cancelToken;
			context.GeocoderClient = GeocoderClient.Value;
			context.ContinueWith = InternalAddSearchResult;
			// Run is async void and returns at the first await; the result arrives later through
			// InternalAddSearchResult.
			context.Run();
			return true;
		}
		/// <summary>
		/// Wird aktualisiert, wenn die Hinweisliste sich geändert hat
		/// </summary>
		public event EventHandler AddedSearchResults;

		/// <summary>
		/// Baut die Resultatdefinition im UI-Bereich auf.
		/// </summary>
		private void InternalAddSearchResult(AutoSuggestResponse response)
		{
			if (CurrentSearch is null)
			{
				return;
			}
			//Die einzelnen Treffer zusammenstellen.
			var list = GetResults(response.Items);
			// An empty result list leaves the existing search results unchanged and raises no
			// event.
			var haveValue = !list.IsEmpty();
			if (!haveValue)
			{
				return;
			}
			try
			{
				CurrentSearch.ExternalAddResults(list);

				if (AddedSearchResults is not null)
				{
					AddedSearchResults.Invoke(this, EventArgs.Empty);
				}
			}
			catch (Exception ex)
			{
				// Errors from adding results or from event handlers are reported and swallowed, so
				// they never reach the async request loop.
				ex.TraceAndReportError();
			}
		}

		private bool UseResult(AutoSuggestResultItem item)
		{
			if (!CheckQuality(item))
			{
				return false;
			}

			return true;
		}

		private bool CheckQuality(AutoSuggestResultItem item)
		{
			var value = GetMinimumQuality(item);
			return value >= MimimumResultQuality;
		}

		/// <summary>
		/// Quality is a comma-separated list; the lowest value counts. E.g. "95,80,99" gives 80. An
		/// unparsable part sets the result to 0, negative values are ignored, and an empty list
		/// yields 100.
		/// </summary>
		private static int GetMinimumQuality(AutoSuggestResultItem item)
		{
			int result = 100;
			try
			{
				var split = item.Quality;
				foreach (var suspected in item.Quality.Split(','))
				{
					if (!int.TryParse(suspected, out var quality))
					{
						result = 0;
					}
					if (quality >= 0)
					{
						result = System.Math.Min(result, quality);
					}
				}
				return result;
			}
			catch (Exception)
			{
				// Any exception, for instance from a null Quality, rates the item 0, which is
				// below the default minimum of 20.
				return 0;
			}
		}

		private static AmpelValues GetAmpelValue(AutoSuggestResultItem item)
		{
			var value = GetMinimumQuality(item);
			// Above 90 is green, 71 to 90 yellow, everything else red, including results rated 0.
			if (value > 90)
			{
				return AmpelValues.Green;
			}
			if (value > 70)
			{
				return AmpelValues.Yellow;
			}
			return AmpelValues.Red;
		}

		private static string GetCaption(AutoSuggestResultItem item)
		{
			var work = new StringBuilder();
			var postSep = ",";
			if (!string.IsNullOrWhiteSpace(item.Caption))
			{
				// A caption from the service wins; otherwise one is built from street, postal
				// code, city, district and country.
				return item.Caption;
			}

			if (!string.IsNullOrWhiteSpace(item.Street))
			{
				work.Append(item.Street);
			}
			if (!string.IsNullOrWhiteSpace(item.Postal))
			{
				work.AppendWithSeparator(item.Postal, ", ");
				//Die Postleitzahl ist keine Städteangabe; F schließt mit Komma, D blank
				postSep = " ";
			}
			if (!string.IsNullOrWhiteSpace(item.City))
			{
				work.AppendWithSeparator(item.City, postSep);
				if (!string.IsNullOrWhiteSpace(item.District))
				{
					//muss nur aufgeführt werden, wenn der Ortsteil nicht schon im Ortsnamen steht.
					if (!item.City.Contains(item.District))
					{
						work.AppendWithSeparator("(" + item.District + ")", " ");
					}
				}
			}

			if (!string.IsNullOrWhiteSpace(item.Country))
			{
				work.AppendWithSeparator(item.Country, ", ");
			}

			return work.ToString();
		}

		private IEnumerable<WindowlessComponent> GetResults(IEnumerable<AutoSuggestResultItem> items)
		{
			IEnumerable<WindowlessComponent> result = new WindowlessComponent[0];
			foreach (var item in items)
			{
				if (!UseResult(item))
				{
					continue;
				}
				// Union also drops duplicate components; components without value equality stay
				// distinct.
				result = result.Union(GetResults(item));
			}
			return result;
		}

		private IEnumerable<WindowlessComponent> GetResults(AutoSuggestResultItem item)
		{
			// The service delivers WGS84 longitude and latitude; each map converts the point into
			// its own projection.
			var coordinate = new Maps.Providers.GeoCoordinate(new PointF((float)item.Lon, (float)item.Lat), SpatialReference.LatLonWGS84);
			var ampelValue = GetAmpelValue(item);
			var caption = GetCaption(item);
			return GetResults(coordinate, caption, ampelValue);
		}

		private IEnumerable<GeographicArea> SearchedMaps
		{
			get
			{
				var root = this.CurrentSearch?.SearchedRoot as WindowlessContainer;
				if (root is null)
				{
					return new GeographicArea[0];
				}
				// Maps without projection settings cannot convert coordinates and are left out of
				// every search.
				return from ga in root.FindByType<GeographicArea>() where ga.ProjectionSettings is not null select ga;
			}
		}

		/// <summary>
		/// Die Trefferliste aus den gegebenen Koordinaten aufbauen
		/// </summary>
		private IEnumerable<WindowlessComponent> GetResults(IGeoCoordinate coordinate, string caption, AmpelValues ampelValue)
		{
			var result = new List<WindowlessComponent>();
			foreach (var map in SearchedMaps)
			{
				//Prüfe, ob der Punkt in der sichtbaren Fläche liegt
				var pt = coordinate.ToPoint(map.ProjectionSettings);
				// A hit produces one marker per map that shows the point; points outside every
				// viewport give no marker.
				if (map.Viewport.Contains(pt))
				{
					var sz = SearchCoordinateDummy.CalculateSize(map, pt);
					var rect = new RectangleF(PointF.Empty, sz).CenterOn(pt);
					var dummyComponent = new SearchCoordinateDummy(rect)
					{
						Caption = caption,
						Parent = map,
						AmpelValue = ampelValue
					};
					result.Add(dummyComponent);
				}
			}
			return result;
		}
		/// <summary>
		/// Das größte vorhandene Suchrechteck liefert den Angelpunkt an Suchmöglichkeiten; ist Eingabe
		/// u.U. zu vieldeutig, wird über diesen Weg die Auswahl weiter eingeschränkt.
		/// </summary>
		private IGeoBounds GetLargestMapVisibleViewport()
		{
			var mapViewport = this.CurrentSearch?.SearchedRoot?.Control?.Root?.Location;
			if (mapViewport is null)
			{
				return null;
			}

			IGeoBounds result = null;
			var maxPixels = 0.0;
			foreach (var map in SearchedMaps)
			{
				//Problem hier: Sind 2 Kartenmaterial deckungsgleich aber ausgedünnt, hat die erste
				//Rückgabe gewonnen. Standardversorgung erfolgt aus den Daten UND Metadaten der Karte, 
				//logisch also aus der feineren Karte. Darum diese Suche:

				if (map.ProjectionObject is not null)
				{
					// Maps the root viewport into this map's coordinates so the overlap can be
					// measured in device pixels.
					var viewportToMap = mapViewport.Bounds.TransformRect(map.InverseCompositeTransform);
					if (map.Viewport.Bounds.IntersectsWith(viewportToMap))
					{
						var intersection = RectangleF.Intersect(map.Viewport.Bounds, viewportToMap);
						var intersectionToDevice = intersection.TransformRect(map.Transform);
						var pixels = (double)(intersectionToDevice.Width * intersectionToDevice.Height);
						// The map with the most visible device pixels wins; on a tie the first one
						// found stays.
						if (pixels > maxPixels)
						{
							maxPixels = pixels;
							result = new GeoBoundsWithCache(intersection, map.ProjectionSettings);
						}
					}
				}
			}
			return result;
		}
		private IGeoCoordinate GetMidpointCoordinate()
		{
			// Recomputes the largest viewport; HandleNewInput therefore scans the maps twice per
			// input.
			var largestMapVisibleViewport = this.GetLargestMapVisibleViewport();
			if (largestMapVisibleViewport is null)
			{
				return null;
			}
			return CoordinateOperations.GetCenter(largestMapVisibleViewport);
		}
		/// <summary>
		/// Geographische Obergrenze der Gesamtliste
		/// </summary>
		public IGeoBounds GetSearchBounds()
		{
			if (CurrentSearch?.SearchedRoot is null)
			{
				return null;
			}
			IGeoBounds result = null;
			foreach (var map in SearchedMaps)
			{
				//Ich verwende den Viewport statt Location für die Subtilität, dass das Eingabeviewport 
				//angezeigt wirdund die Voreinstellungsmechanismen nicht angegriffen werden.
				var gb = new Maps.Providers.GeoBounds(map.Viewport.Bounds, map.ProjectionSettings);
				//Die Union erstellt ein neues Objekt
				if (result is null)
				{
					result = gb;
				}
				else
				{
					// Union returns a new object; the first map's bounds are used as they are.
					result = CoordinateOperations.Union(result, gb);
				}
			}
			return result;
		}
		/// <summary>
		/// Zentralpunkt der Geogrenze.
		/// </summary>
		public IGeoCoordinate GetSearchMidpoint()
		{
			var mp = this.GetMidpointCoordinate();
			return mp;
		}

		#region IDisposable-Member

		public void Dispose()
		{
			// Drops references only; a running request can still complete, but CurrentSearch is
			// null then and its results are discarded.
			AddedSearchResults = null;
			_currentSearch = null;
			_connector = null;
		}

		#endregion

		/// <summary>
		/// Der persönliche Kontext und die Koordination mit dem aktuellen Komponentenmodell(im Hintergrund Thread)
		/// </summary>
		class PerformAutoSuggestContext
		{
			public PerformAutoSuggestContext(AutoSuggestRequest request)
			{
				Request = request;
			}
			/// <summary>
			/// Die Suchdaten
			/// </summary>
			public AutoSuggestRequest Request { get; private set; }
			/// <summary>
			/// Jeder von diesem Objekt erzeugte Request kann sich selber intelligent abmelden.
			/// Der externe Zugriff allerdings regelt die Einschränkung der Anfragezahl 
			/// </summary>
			public CancellationToken CancellationToken { get; set; }
			/// <summary>
			/// Der Client auf den Dienst.
			/// </summary>
			public GeocoderClient GeocoderClient { get; set; }
			/// <summary>
			/// Das abschliessende UI-relevante Objekt.
			/// </summary>
			public Action<AutoSuggestResponse> ContinueWith { get; set; }
			/// <summary>
			/// Startet den Prozess mit der Abfrage beim Dienst
			/// </summary>
			public async void Run()
			{
				try
				{
					// The doubled semicolon is an empty statement with no effect.
					var response = await this.GeocoderClient.GetAutoSuggest(this.Request, this.CancellationToken); ;

					if (ContinueWith is not null && response is not null && !this.CancellationToken.IsCancellationRequested)
					{
						ContinueWith(response);
					}
				}
				catch
				{
				}
			}
		}
	}
}
