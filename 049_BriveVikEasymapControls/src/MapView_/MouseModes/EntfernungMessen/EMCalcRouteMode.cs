/*
 * RouteSettings holds a range type and a transport mode that are kept matched to an allowed list
 * of combinations. EMCalcRouteMode turns a distance measurement into a route query. When the
 * measurement text is requested, it cancels any earlier request and converts the polygon into the
 * geographic area's coordinates. It then waits on RouteCalculation and formats the first route's
 * distance and duration. Finally it maps the route geometry back into host coordinates so it can
 * be drawn in place of the default auxiliaries, with a half-transparent pen. ClearTemporaries
 * drops the route and cancels a pending request, and view transforms are applied to the route as
 * well.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using BriveVik.Common.Controls.Design;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common.Converters.Transportation;
using BriveVik.Maps.Services;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents.Special.Predefined;
using GdiColor = System.Drawing.Color;
using LTColor = BriveVik.Drawing.Color;
using LTPen = BriveVik.Drawing.Pen;

namespace BriveVik.Easymap.Controls.MapView_.MouseModes.EntfernungMessen
{
	
	[DefaultResourceClass(typeof(EntfernungMessen_Resources))]
	[Editor(typeof(SimpleWinformsEditor), typeof(WinformsPropertyPageEditor))]	
	public class RouteSettings : IAllowedTransportation
	{
		/// <summary>
		/// Registers the type with the property-spec provider once, before the type is first used.
		/// </summary>
		static RouteSettings()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(RouteSettings));
		}

		/// <summary>
		/// While this is null, neither setter adjusts the other value.
		/// </summary>
		public IEnumerable<SupportedTransportation> AllowedCombinations { get; set; }

		IEnumerable<SupportedTransportation> IAllowedTransportation.GetAllowedTransportation() 
			=> AllowedCombinations;

		[LTPropertyResAttribute(nameof(EntfernungMessen_Resources.Routenberechnung))]
		[TypeConverter(typeof(RangeTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public GeocoderService.Models.Common.Transportation.RangeTypes RangeType { get => _rangeType; set {_rangeType = value; ValidateRangeTypeChanged(); } }		
		private GeocoderService.Models.Common.Transportation.RangeTypes _rangeType = GeocoderService.Models.Common.Transportation.RangeTypes.Distance;

		[LTPropertyResAttribute(nameof(EntfernungMessen_Resources.Verkehrsmittel))]
		[TypeConverter(typeof(TransportModeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public string TransportMode { get => _transportMode; set {_transportMode = value; ValidateTransportModeChanged(); } }
		private string _transportMode = "Car";
		
		/// <summary>
		/// If the new range type has no allowed pair with the current mode, the mode becomes the
		/// first mode listed for that range type, or null if there is none. The field is written
		/// directly, so the other validator is not triggered.
		/// </summary>
		private void ValidateRangeTypeChanged()
		{
			if (AllowedCombinations == null)
				return;
			if (AllowedCombinations.Any(_e => _e.RangeType == RangeType && _e.TransportMode == TransportMode))
				return;
			_transportMode = AllowedCombinations.Where(_cmb => _cmb.RangeType == RangeType).Select(_cmb => _cmb.TransportMode).FirstOrDefault();
		}
		
		private void ValidateTransportModeChanged()
		{
			if (AllowedCombinations == null)
				return;
			if (AllowedCombinations.Any(_e => _e.RangeType == RangeType && _e.TransportMode == TransportMode))
				return;
			// For an enum, FirstOrDefault yields the enum's default value when no allowed pair
			// uses this mode. For example, if only (Distance, "Car") is allowed, setting mode
			// "Walk" gives that default.
			_rangeType = AllowedCombinations.Where(_cmb => _cmb.TransportMode == TransportMode).Select(_cmb => _cmb.RangeType).FirstOrDefault();
		}

		public override string ToString() 
			=> RangeTypeConverter.Instance.ConvertToString(RangeType) + ", " + TransportModeConverter.Instance.ConvertToString(TransportMode);
	}
	
	public class EMCalcRouteMode : MeasureDistanceMode
	{
		public EMCalcRouteMode(WindowlessHostControl c) : base(c) { }

		private CancellationTokenSource _TokenSource;
		private PolyPolylineF _polylineRoute;
		/// <summary>
		/// Lazy with thread safety enabled. The value is the default double format switched to a
		/// duration with zero decimals, or null if that setting has another type, in which case
		/// durations format as empty.
		/// </summary>
		private static Lazy<System.ComponentModel.TypeConverter> TimeSpanConverter = new Lazy<System.ComponentModel.TypeConverter>(() =>
			{
				var fmtSetting = BriveVik.Data.FormatSettingsProvider.Current.GetDefaultFormatSetting(typeof(double)) as BriveVik.Data.FormatSettings.FliesskommazahllFormatSetting;
				if (fmtSetting == null) return null;
				fmtSetting.NumberType = BriveVik.Data.FormatSettings.NumberType.Sonderformat;
				fmtSetting.SonderformatType = BriveVik.Data.FormatSettings.SonderformatType.Dauer;
				fmtSetting.Dezimalstellen = 0;
				return fmtSetting;
			}, true);

		public RouteSettings RouteSettings { get; set; }

		protected override string GetMeasurementText(WindowlessContainer wc)
		{
			// An inactive mode returns null; every other early exit returns an empty string.
			if (!Active)
				return null;

			string text = string.Empty;
			if (RouteSettings == null)
				return text;

			if (!RouteCalculation.Instance.IsAvailable)
				return text;

			var area = GetGeographicArea(wc);
			if (area?.ProjectionSettings == null)
				return text;

			// Any request still running is cancelled, so only the latest polygon's route is used.
			_TokenSource?.Cancel();
			_TokenSource = new CancellationTokenSource();
			var cancelltionTokenSource = _TokenSource.Token;

			// Mouse points are mapped out of host space into the area's coordinates, the reverse
			// of the transform applied to the result below.
			var points = area.InverseCompositeTransform.TransformPointsCopy(m_polygon.Points);

			RouteCalculation.RouteResults calculatedRoute = null;
			try
			{
				// The call blocks until the route result arrives or the request is cancelled.
				calculatedRoute = RouteCalculation.Instance.CalcRouteAsync(
					points,
					area.ProjectionSettings,
					RouteSettings.RangeType,
					RouteSettings.TransportMode,
					alternativeRoutes: true, 
					cancelltionTokenSource
					).ConfigureAwait(false).GetAwaiter().GetResult();
			}
			catch (OperationCanceledException)
			{
				return text;
			}
			catch (Exception ex)
			{
				// Other failures are shown to the user and the selection is ended.
				TraceHelper.DisplayError(System.Windows.Forms.WinFormsUI_System_Extensions.ToIWindow(Host), ex);
				EndSelection(true);
				return text;
			}

			// A request cancelled after the call returned still gives an empty text.
			if (cancelltionTokenSource.IsCancellationRequested)
				return text;
			_TokenSource = null;

			if (calculatedRoute == null || !calculatedRoute.Routes.Any())
				return text;

			// Alternatives are requested, but only the first route is used.
			var route = calculatedRoute.Routes.First();
			string strDistance = GeographicArea.FormatMeterDistance((float)route.Distance);
			string strDuration = TimeSpanConverter.Value?.ConvertToString(route.Duration) ?? string.Empty;

			// Without a formatted duration the text stays empty, even though a distance exists.
			if (!string.IsNullOrEmpty(strDuration))
				text = strDistance + ", " + EntfernungMessen_Resources.Dauer + ": " + strDuration;

			if (route.Geometry != null)
			{
				// The geometry is taken back from the projection and then moved into host space
				// with the composite transform.
				var poly = route.Geometry.Retransform(area.ProjectionObject);
				poly = poly.Transform(area.CompositeTransform);

				_polylineRoute = poly;

				// Only the route's bounding box, rounded up to whole pixels, is repainted.
				Host?.Invalidate(poly.BoundingBox.Ceiling().ToGDI());
			}

			return text;
		}

		protected override void AddCommittedAuxiliaries(Drawing.Drawing2D.IGraphicsPath graphicsPath)
		{
			// When a route exists, it replaces the base auxiliaries instead of being added to
			// them.
			if (_polylineRoute != null)
			{
				graphicsPath.AddPath(_polylineRoute.GetPath(graphicsPath.DrawingFactory), false);
				return;
			}
			base.AddCommittedAuxiliaries(graphicsPath);
		}

		/// <summary>
		/// The primary pen is used while no route exists; once a route is shown, the faded
		/// secondary pen is used.
		/// </summary>
		protected override LTPen GetAuxiliariesPen() => InternalGetPolyPen(_polylineRoute == null);
		
		/// <summary>
		/// Created on each call to InternalGetPolyPen and disposed in ReleaseAuxiliariesPen.
		/// </summary>
		private LTPen _penSecondary;

		protected override void ClearTemporaries()
		{
			// Clearing also cancels a pending request, so a late result cannot come back after the
			// reset.
			_polylineRoute = null;
			_TokenSource?.Cancel();
			_TokenSource = null;
			base.ClearTemporaries();
		}

		private LTPen InternalGetPolyPen(bool primaryOutput)
		{
			if (primaryOutput) return base.GetAuxiliariesPen();

			_penSecondary = base.GetAuxiliariesPen().CloneTyped();
			// Alpha 128 out of 255 keeps the color's RGB at about half opacity.
			_penSecondary.Color = LTColor.FromArgb(128, _penSecondary.Color);
			return _penSecondary;
		}

		protected override void ReleaseAuxiliariesPen(LTPen p)
		{
			base.ReleaseAuxiliariesPen(p);
			// Only the cloned secondary pen is disposed here; the base pen is handled by the base
			// class.
			if (p == _penSecondary)
			{
				_penSecondary.Dispose();
				_penSecondary = null;
			}
		}

		protected override void TransformMousePoints(Matrix m)
		{
			// The route polyline gets the same transform as the mouse points, so it stays aligned
			// with them.
			base.TransformMousePoints(m);
			if (_polylineRoute != null)
				_polylineRoute = _polylineRoute.Transform(m);
		}
	}
}
