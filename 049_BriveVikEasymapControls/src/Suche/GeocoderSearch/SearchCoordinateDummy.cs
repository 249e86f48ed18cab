/*
 * Marks a geocoder hit on a map as a windowless component placed at a given rectangle. When
 * highlighted it draws a halo and a lat/lon geocoder icon in device space. It also builds a list
 * icon that shows a traffic-light quality value. The static CalculateSize gives a marker size in
 * map coordinates for a point on a given map.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common.Matching;
using MatchCalculator = BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Data.Common.Matching.UI;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using System;
using System.Linq;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.Easymap.Controls.Suche.GeocoderSearch
{
	/// <summary>
	/// Die nicht selektierte Trefferanzeige
	/// </summary>
	internal class SearchCoordinateDummy : WindowlessComponent, IIconProvider, ITemporaryComponent
	{
		/// <summary>
		/// Default marker extent in meters, used by CalculateSize unless an area layer supplies a
		/// size; it is public, static and writable, so a change affects every later call.
		/// </summary>
		public static float DefaultMeterExtent = 1000;

		/// <summary>
		/// Der Qualitätsgrad des Resultatpunktes als Ampelwert
		/// </summary>
		public MatchCalculator.AmpelValues AmpelValue { get; set; } = MatchCalculator.AmpelValues.None;

		public SearchCoordinateDummy(RectangleF location)
		{
			Location = new ParallelogramF(location);
		}

		protected override void internalDrawHighlighted(IGraphics g)
		{
			// The host's highlight pen and a scaled location are required; without either, nothing
			// is drawn.
			if (Control is not IInteractiveWindowlessHost host
				|| ScaledLocation is null)
			{
				return;
			}
			var state = g.Save();
			try
			{
				// Device coordinates are drawn after resetting the transform, because rect is
				// already mapped through CompositeTransform; Restore in finally brings back the
				// caller's transform even if drawing throws.
				g.ResetTransform();
				var rect = ScaledLocation.Bounds.TransformRect(CompositeTransform);
				using (var path = g.DrawingFactory.CreateGraphicsPath())
				{
					//Ribbon Halo
					var scaledLocation = rect.Scale(0.15f);
					path.AddEllipse(scaledLocation);
					g.DrawPath(host.HighlightPen, path);
				}
				var rectIcon = rect.Scale(0.15f).Ceiling();
				// The icon is lifted by 4/9 of its height, e.g. an 18-high icon moves up 8.
				rectIcon.Offset(0, -rectIcon.Height * 4 / 9);
				var geocoderIcon = GeocoderTypeIcon.GetGeocoderIcon(GeocoderTypeIcon.GeocoderTypes.LatLonGeocoder, rectIcon.Size, Color.White);
				if (geocoderIcon is not null)
				{
					g.DrawImage(geocoderIcon, rectIcon);
				}
			}
			finally
			{
				g.Restore(state);
			}
		}

		public IImage GetIcon(Common.Graphics.IconProviderArgs args)
		{
			var size = new Size(args.Size.Width * 5 / 6, args.Size.Height * 5 / 6);
			// The traffic light takes a quarter of the width and half of the height, e.g. 48x48
			// gives 12x24 at the bottom-left (0,24).
			var iconSize = new Size(args.Size.Width / 4, args.Size.Height / 2);
			var result = args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
			using (var g = result.CreateGraphics())
			{
				g.SmoothingMode = Drawing.Drawing2D.SmoothingMode.AntiAlias;
				var geocoderIcon = GeocoderTypeIcon.GetGeocoderIcon(GeocoderTypeIcon.GeocoderTypes.LatLonGeocoder, args.Size, args.BackColor);
				if (geocoderIcon is not null)
				{
					// Integer division gives the offset, e.g. a width of 48 shifts the geocoder
					// icon 8 to the right.
					g.DrawImage(geocoderIcon, new PointF(args.Size.Width / 6, 0));
				}
				var ampelPainter = new AmpelPainter();

				//Die Ampel liegt links unten.
				var targetBounds = new Rectangle(0, args.Size.Height - iconSize.Height, iconSize.Width, iconSize.Height);
				ampelPainter.PaintInto(g, targetBounds, AmpelValue);
			}
			return result;
		}

		public static SizeF CalculateSize(GeographicArea karte, PointF trefferPunkt)
		{
			var cpm = DistanceCalculation.GetCoordinatesPerMeter(trefferPunkt, karte.ProjectionSettings);

			// Coordinate units per meter times DefaultMeterExtent, e.g. 0.00001 per meter times
			// 1000 gives 0.01.
			SizeF result = new SizeF((float)cpm.DirectionLon * DefaultMeterExtent, (float)cpm.DirectionLat * DefaultMeterExtent);

			//Ist eine Rasterdarstellung als Komponente vorhanden, nehme als Default diese Größe
			if ((from rl in karte.FindByType<TileSetRasterLayer>() where rl.Visible select rl).IsEmpty())
			{
				//Optimalerweise nehme die Fläche, worin der Punkt liegt.
				var areaLayers = from gal in karte.FindByType<GeographicLayer>() where gal.Visible && gal.LogicalLayer is ILogicalAreaLayer select gal;
				// float.MaxValue means no area was hit; otherwise the smallest side of every
				// containing area is kept and scaled by 0.75, e.g. 400x300 gives a 225 square.
				var sizeDefined = float.MaxValue;
				var pickArgs = new Maps.Providers.SpecialSupports.PickArgs(trefferPunkt, Maps.Layout.Styles.StylingContextExtensions.CreateDummyContext(), null, 0f);
				foreach (var areaLayer in areaLayers)
				{
					foreach (IElementArea area in areaLayer.LogicalLayer.Pick(pickArgs))
					{
						var size = area.ParentPlacement.Size;
						sizeDefined = System.Math.Min(sizeDefined, System.Math.Min(size.Width, size.Height));
					}
				}
				if (sizeDefined != float.MaxValue)
				{
					sizeDefined *= 0.75f;
					result = new SizeF(sizeDefined, sizeDefined);
				}
			}
			return result;
		}
	}
}
