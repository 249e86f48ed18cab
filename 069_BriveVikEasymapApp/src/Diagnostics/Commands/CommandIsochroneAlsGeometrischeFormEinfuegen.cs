/*
 * Requests an isoline around the centre of the active page's map from the isoline web service and
 * inserts the result as shapes. OnExecute lazily creates the client, starts a quota query, lets
 * the user edit the settings, finds the first GeographicArea, cancels any previous request and
 * starts ExecuteAsync without awaiting it. ExecuteAsync converts the map centre to WGS84 lat/lon,
 * posts the request and converts the GeoJSON multipolygon into a PolyPolygonF. It then inserts a
 * semi-transparent green polygon and a small red marker at the centre into the map. Elapsed time
 * goes to the status bar, and failures are traced and reported.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;

using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Geometry;
using BriveVik.GeocoderService.Clients.Geocoder;
using BriveVik.GeocoderService.Clients.Isoline;
using BriveVik.GeocoderService.Models.Isoline;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Projection;
using BriveVik.Services.GeoJson;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Special;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using IsolineSettings = BriveVik.Easymap.App.Providers.Routing.IsolineSettings;

namespace BriveVik.Easymap.App.Diagnostics.Commands {

	internal class CommandIsochroneAlsGeometrischeFormEinfuegen : Command {
		#region Properties

		/// <summary>
		/// Fallback licence value sent when the application has no licence ID.
		/// </summary>
		internal const string TrialLicenseKey = "TRIAL-LICENSE-KEY-PLACEHOLDER";

		public EMDocument Document { get; set; }
		public IsolineSettings Settings { get; set; } = new IsolineSettings();
		public GeographicArea Map { get; set; }
		private IsolineClient Client { get; set; }
		/// <summary>
		/// Each execution cancels the previous source and replaces it, so an older pending request
		/// is cancelled when a new one starts.
		/// </summary>
		public CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

		/// <summary>
		/// Falls back to the constant when License, LicenseInfo or ID is null.
		/// </summary>
		private string GetLicense() {
			return EMApplication.Current.License?.LicenseInfo?.ID ?? CommandIsochroneAlsGeometrischeFormEinfuegen.TrialLicenseKey;
		}

		#endregion
		#region Custom Code

		public CommandIsochroneAlsGeometrischeFormEinfuegen() : base("Iso-Line als geometrische Form einfügen...") {
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs) {
			if(Document == null) { throw new InvalidOperationException(); }
			// The client is created once per command instance; the user agent name is set globally
			// before creation.
			if(Client == null) {
				GeocoderClient.UserAgentProductName = "USER-AGENT-PRODUCT-ID-PLACEHOLDER";
				Client = IsolineClient.Create();
			}
			// Async void and not awaited, so the settings dialog opens before the quota reply
			// arrives and the info may be filled in later.
			RetrieveQuota();
			// A cancelled dialog ends the command before any request is made.
			if(PageProperties.EditPropertiesSimple(Document.Form, "Isolinien", "Isolinie als geom. Form einfügen", Settings) == false) { return; }
			// Null when the active page has no GeographicArea; ExecuteAsync then uses the default
			// position and inserts no shapes.
			Map = Document.ActivePage.MapContainer.FindByType(typeof(GeographicArea), false).FirstOrDefault() as GeographicArea;
			if(cancellationTokenSource == null) {
				cancellationTokenSource = new CancellationTokenSource();
			}
			else {
				cancellationTokenSource.Cancel();
				cancellationTokenSource = new CancellationTokenSource();
			}
			// Not awaited, so OnExecute returns while the request is still running.
			ExecuteAsync();
		}

		/// <summary>
		/// The two checks below sit outside the try block, so the catch does not handle them.
		/// </summary>
		private async void ExecuteAsync() {
			if(Settings == null) { throw new InvalidOperationException(); }
			if(Client == null) { throw new InvalidOperationException(); }
			// Default used without a map; X is sent as longitude (10) and Y as latitude (50).
			PointF posD = new PointF(10, 50);
			if(Map != null) {
				// Takes the centre of the map root's bounds, maps it through the inverse composite
				// transform into projected map coordinates, then retransforms it into WGS84
				// lat/lon.
				RectangleF r = Map.Root.Location.Bounds;
				posD = r.GetCenter();
				posD = posD.TransformPoint(Map.InverseCompositeTransform);
				posD = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, Map.ProjectionSettings).Retransform(posD);
			}
			IsolineRequest req = new IsolineRequest() {
				CenterLat = posD.Y,
				CenterLon = posD.X,
				ID = GetType().Name,
				Range = Settings.Range,
				RangeType = Settings.RangeType,
				TransportMode = Settings.TransportMode,
				License = GetLicense()
			};
			// Captured before the await, so a later execution cancelling the old source cancels
			// this request, which then ends in the catch below.
			CancellationToken t = cancellationTokenSource.Token;
			try {
				Stopwatch sw = new Stopwatch();
				sw.Start();
				IsolineResponse resp = await Client.PostIsolineAsync(req, t);
				sw.Stop();
				var polygon = FromGeojson(resp.Geometry);
				if(Map != null) {
					// Projects the lat/lon polygon into the map's projection.
					var polygonInMap = polygon.Transform(ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, Map.ProjectionSettings));
					RectFactory factD = new RectFactory();
					factD.Document = Document;
					// Snapshots the children so the element added by CreateAndInsert can be found
					// as the set difference.
					var nodesD = Map.Childs.ToArray();
					factD.CreateAndInsert(Map);
					var elementD = Map.Childs.Cast<WindowlessComponent>().Except(nodesD).FirstOrDefault() as EMRect;
					if(elementD != null) {
						elementD.SetPolygon(polygonInMap);
						// Alpha 128 of 255 makes the fill about half transparent.
						elementD.Fill = new SolidBrush(Color.FromArgb(128, Color.Green));
						elementD.Border = new Pen(Color.Green, 0);
					}

					// The second shape is a red marker placed at the request centre.
					RectFactory factC = new RectFactory();
					factC.Document = Document;
					var nodesC = Map.Childs.ToArray();
					factC.CreateAndInsert(Map);
					var elementC = Map.Childs.Cast<WindowlessComponent>().Except(nodesC).FirstOrDefault() as EMRect;
					if(elementC != null) {
						// A 5×5 rectangle is mapped through the inverse composite transform and
						// centred on posD projected back into map coordinates.
						var rectD = new RectangleF(0, 0, 5, 5);
						rectD = rectD.TransformRect(Map.InverseCompositeTransform);
						var posT = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, Map.ProjectionSettings).Transform(posD);
						rectD = rectD.CenterOn(posT);
						elementC.CustomSignatureScalingController = null;
						elementC.RectElementAppearance = RectElementAppearance.FillBorder;
						elementC.Fill = new SolidBrush(Color.Red);
						elementC.Location = new ParallelogramF(rectD);
					}
				}
				Document.SetStatus($"Abruf der Isolinie: {sw.ElapsedMilliseconds} ms");
				sw = null;
			}
			catch(Exception ex) {
				ex.TraceAndReportError(true);
			}
		}

		/// <summary>
		/// Narrows double coordinates to float.
		/// </summary>
		private static PointF ToPointF(Coordinate c) {
			return new PointF((float)c.X, (float)c.Y);
		}

		/// <summary>
		/// Flattens every ring into one point array plus one count per ring, border before holes.
		/// Example: a border of 5 coordinates and one hole of 4 give 9 points and counts [5, 4].
		/// Polygons that are null or have a null border are skipped together with their holes.
		/// </summary>
		private static PolyPolygonF FromGeojson(MultiPolygon mpoly) {
			List<PointF> points = new List<PointF>();
			List<int> count = new List<int>();
			foreach(var poly in mpoly.Polygons) {
				if(poly?.Border != null) {
					points.AddRange(poly.Border.Coordinates.Select(ToPointF));
					count.Add(poly.Border.Coordinates.Count);
					if((poly.Holes?.Count ?? 0) > 0) {
						foreach(var ls in poly.Holes) {
							points.AddRange(ls.Coordinates.Select(ToPointF));
							count.Add(ls.Coordinates.Count);
						}
					}
				}
			}
			PolyPolygonF polygon = new PolyPolygonF(points.ToArray(), count.ToArray());
			return polygon;
		}

		/// <summary>
		/// Shows only the first product's total and remaining quota in the settings; errors are
		/// traced and reported.
		/// </summary>
		private async void RetrieveQuota() {
			try {
			if(Client == null) { throw new InvalidOperationException(); }
			var resp = await Client.GetQuotaAsync(GetLicense(), CultureInfo.CurrentUICulture.Name);

			if(Settings != null && resp.Products.Count>=1) {
				var prod = resp.Products.First();
				string descr = $"{prod.Description}: {prod.Total}, verbleibend: {prod.Remaining}";
				Settings.SetQuotaInfo(descr);
			}
			}
			catch(Exception ex) {
				ex.TraceAndReportError(true);
			}
		}

		#endregion
	}
}
