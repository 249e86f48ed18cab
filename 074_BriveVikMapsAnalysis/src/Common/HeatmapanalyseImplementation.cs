/*
 * Builds a heatmap from point symbols: each valid point adds its value, weighted from 1 at its
 * midpoint down to its radius, to every location inside that radius, and the sum is coloured
 * through the single classification. InitValues and GetImage store the latest HeatmapImageArgs,
 * which GetPseudoAggregatedData then uses to compute classification values, and InitValues also
 * proposes a radius while it is still 0. Radii become coordinate half-axes once per call, and each
 * per-location sum loops over all points. Sums requested by geographic coordinate go through
 * KumulValueCache, which every property change clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Analysis.Common.HeatmapAnalyseImplementation;
using BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Heatmap (Datengebirge über Punkte): jeder Punkt trägt seinen Wert mit abnehmendem Gewicht
	/// (WeightingMode) bis zum Radius um sich herum bei; die Summe an einer Stelle wird mit der
	/// Klassifizierung eingefärbt.
	/// </summary>
	[DefaultResourceClass(typeof(HeatmapAnalyseImplementation_Resources))]
	public class HeatmapanalyseImplementation : GenericKlassifizierteAnalyseImplementation, IHeatmapProperties, IIconProvider
	{
		/// <summary>Wie das Bild an Flächenthemen abgeschnitten wird.</summary>
		public enum ClipModes
		{
			Default,
			NoClip,
			ClipAtAreaLayers
		}

		/// <summary>Die Texte der Abschneidearten (ClipModes_*), in der Reihenfolge der Werte.</summary>
		public class ClipModesConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
		{
			public ClipModesConverter()
				: base(new object[] { ClipModes.Default, ClipModes.ClipAtAreaLayers },
					new[] { HeatmapAnalyseImplementation_Resources.ClipModes_Default, HeatmapAnalyseImplementation_Resources.ClipModes_ClipAtAreaLayers })
			{ }
		}

		private float m_radius;
		private WeightingMode m_weightingMode = WeightingMode.WeightLinearDegressive;
		private KlassifizierungMeasuremtUnits m_groesseUnit = KlassifizierungMeasuremtUnits.LayerMetric;
		private ClipModes m_clipMode = ClipModes.Default;
		private bool m_updateKlassifizierungAfterZoom;
		/// <summary>
		/// Sums per projected point, owned by this instance; cleared by every property setter,
		/// InvalidateKumulValueCache and CheckReleaseTemporaryObjects, and checked against new
		/// arguments in InitValues.
		/// </summary>
		private KumulValueCache m_kumulCache;

		public event EventHandler<LTComponentPropertyChangedEventArgs> PropertiesChanged;

		static HeatmapanalyseImplementation()
		{
			// The property grid shows the properties that carry LTPropertyRes, under their German names.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(HeatmapanalyseImplementation));
		}

		public HeatmapanalyseImplementation()
		{
			m_kumulCache = new KumulValueCache(this);
		}

		#region Gestaltungsmerkmale

		protected override EditedFeature[] InternalGetGestaltungsmerkmale()
		{
			return new[] { EditedFeature.KlassifizierungBezugsgroesse };
		}

		/// <summary>
		/// Only one classification exists, so the name ignores n and Klassifizierung reads index 0.
		/// </summary>
		protected override string GetKlassifizierungAttributeName(int n)
		{
			return "Klassifizierung";
		}

		protected override AnalysisEditor InternalGetEditor()
		{
			return new HeatmapAnalyseImplementationEditor(this);
		}

		public Klassifizierung Klassifizierung => GetKlassifizierung(0);

		#endregion

		#region Eigenschaften

		private void OnPropertyChanged(string name, object oldValue, object newValue)
		{
			// The cache is cleared before any notification, so listeners that recompute sums never
			// read values from the old settings.
			m_kumulCache.Invalidate();
			RaisePropertyChanged(name);
			// Unlike RaisePropertyChanged, this event also carries the old and new values.
			PropertiesChanged?.Invoke(this, new LTComponentPropertyChangedEventArgs(name, oldValue, newValue));
		}

		/// <summary>Einflussradius eines Punkts in KlassifizierungGroesseUnit; 0 heißt: noch nicht bestimmt.</summary>
		public float Radius
		{
			get { return m_radius; }
			set
			{
				// Equal values return early, so no events fire and the cache survives; every
				// setter below follows this pattern.
				if (m_radius == value)
					return;
				var old = m_radius;
				RaisePropertyChanging(nameof(Radius));
				m_radius = value;
				OnPropertyChanged(nameof(Radius), old, value);
			}
		}

		public WeightingMode WeightingMode
		{
			get { return m_weightingMode; }
			set
			{
				if (m_weightingMode == value)
					return;
				var old = m_weightingMode;
				RaisePropertyChanging(nameof(WeightingMode));
				m_weightingMode = value;
				OnPropertyChanged(nameof(WeightingMode), old, value);
			}
		}

		public KlassifizierungMeasuremtUnits KlassifizierungGroesseUnit
		{
			get { return m_groesseUnit; }
			set
			{
				if (m_groesseUnit == value)
					return;
				var old = m_groesseUnit;
				RaisePropertyChanging(nameof(KlassifizierungGroesseUnit));
				m_groesseUnit = value;
				OnPropertyChanged(nameof(KlassifizierungGroesseUnit), old, value);
			}
		}

		public bool AllowChangeKlassifizierungGroesseUnit => true;

		[CategoryRes("Darstellung"), LTPropertyRes("ClipMode", Order = 1), System.ComponentModel.TypeConverter(typeof(ClipModesConverter))]
		public ClipModes ClipMode
		{
			get { return m_clipMode; }
			set
			{
				if (m_clipMode == value)
					return;
				var old = m_clipMode;
				RaisePropertyChanging(nameof(ClipMode));
				m_clipMode = value;
				OnPropertyChanged(nameof(ClipMode), old, value);
			}
		}

		/// <summary>Nach dem Zoomen die Klassifizierung an die neuen Werte anpassen.</summary>
		[CategoryRes("Darstellung"), LTPropertyRes("UpdateKlassifizierungAfterZoom", Order = 2), System.ComponentModel.TypeConverter(typeof(BriveVik.Common.TypeConverter.BoolDefaultTypeConverter))]
		public bool UpdateKlassifizierungAfterZoom
		{
			get { return m_updateKlassifizierungAfterZoom; }
			set
			{
				if (m_updateKlassifizierungAfterZoom == value)
					return;
				var old = m_updateKlassifizierungAfterZoom;
				RaisePropertyChanging(nameof(UpdateKlassifizierungAfterZoom));
				m_updateKlassifizierungAfterZoom = value;
				OnPropertyChanged(nameof(UpdateKlassifizierungAfterZoom), old, value);
			}
		}

		/// <summary>Behandlung des Heatmap-Randes (Werte 0).</summary>
		[CategoryRes("Darstellung"), LTPropertyRes("Randdarstellung", Order = 3), System.ComponentModel.TypeConverter(typeof(RandModesConverter))]
		public RandError RandMode
		{
			get { return m_randMode; }
			set
			{
				if (m_randMode == value)
					return;
				var old = m_randMode;
				RaisePropertyChanging(nameof(RandMode));
				m_randMode = value;
				OnPropertyChanged(nameof(RandMode), old, value);
			}
		}

		private RandError m_randMode = RandError.AccurateNoPreservation;

		#endregion

		#region Berechnung

		private static double Weight(WeightingMode mode, double dist, double radius)
		{
			// A non-positive radius or a distance beyond it adds nothing; at exactly the radius,
			// linear and quadratic give 0 while constant still gives 1.
			if (radius <= 0 || dist > radius)
				return 0;
			// Example: dist 0.5 with radius 1 gives q 0.5, so constant 1, quadratic 0.75, linear
			// (and any other mode) 0.5.
			double q = dist / radius;
			switch (mode)
			{
				case WeightingMode.WeightConstant:
					return 1;
				case WeightingMode.WeightQuadraticDegressive:
					return 1 - q * q;
				default:
					return 1 - q;
			}
		}

		/// <summary>
		/// Halbachsen des Einflusskreises an pt in Koordinaten: aus Metern über die Koordinaten pro
		/// Meter, aus Ausgabe-cm über FactorCoordinatesPerCm, sonst direkt.
		/// </summary>
		private SizeF GetRadiusInKoord(PointF pt, HeatmapImageArgs args)
		{
			// ScaleRadius applies only when UsesScaledRadius is set and it is positive; otherwise
			// the factor is 1.
			double r = m_radius * (args.UsesScaledRadius && args.ScaleRadius > 0 ? args.ScaleRadius : 1f);
			switch (m_groesseUnit)
			{
				case KlassifizierungMeasuremtUnits.LayerMetric:
					// Without a projection one coordinates-per-meter value from the args serves
					// both axes, giving a circle.
					if (SpatialReference.IsNullOrEmpty(args.ProjectionSettings))
					{
						double cpm = args.CoordinatesPerMeterForMissingProj;
						return new SizeF((float)(r * cpm), (float)(r * cpm));
					}
					// With a projection the factors at pt differ per axis, giving an ellipse:
					// Width from the longitude direction, Height from latitude.
					var c = DistanceCalculation.GetCoordinatesPerMeter(pt, args.ProjectionSettings);
					return new SizeF((float)(r * c.DirectionLon), (float)(r * c.DirectionLat));
				case KlassifizierungMeasuremtUnits.MeasurementTarget:
					// Example: radius 2 with FactorCoordinatesPerCm 1000 gives half-axes of 2000
					// by 2000.
					return new SizeF((float)(r * args.FactorCoordinatesPerCm), (float)(r * args.FactorCoordinatesPerCm));
				default:
					return new SizeF((float)r, (float)r);
			}
		}

		/// <summary>Durchmesser des Einflusskreises um pt in Koordinaten.</summary>
		public SizeF GetUmkreisDurchmesserInKoord(PointF pt, HeatmapImageArgs args)
		{
			var r = GetRadiusInKoord(pt, args);
			return new SizeF(2 * r.Width, 2 * r.Height);
		}

		/// <summary>Halbachsen der Einflusskreise aller Punkte, einmal je Zeichnung bestimmt (nicht je Pixel).</summary>
		private SizeF[] GetRadiiInKoord(HeatmapImageArgs args, SymbolInfo[] points)
		{
			// Invalid points get SizeF.Empty, which CalcValueAt skips by its zero width; the array
			// stays index-aligned with points.
			return points.Select(si => si.HasValidColorBaseValue() ? GetRadiusInKoord(si.Midpoint, args) : SizeF.Empty).ToArray();
		}

		private double CalcValueAt(HeatmapImageArgs args, PointF pt, SymbolInfo[] points, SizeF[] radii)
		{
			double sum = 0;
			for (int i = 0; i < points.Length; i++)
			{
				var si = points[i];
				if (!si.HasValidColorBaseValue())
					continue;
				var r = radii[i];
				if (r.Width <= 0 || r.Height <= 0)
					continue;
				// Abstand in Radien (elliptisch, weil die Koordinaten pro Meter je Achse abweichen).
				double dx = (pt.X - si.Midpoint.X) / r.Width;
				double dy = (pt.Y - si.Midpoint.Y) / r.Height;
				double q = Math.Sqrt(dx * dx + dy * dy);
				sum += si.ColorBaseValue.Value * Weight(m_weightingMode, q, 1.0);
			}
			return sum;
		}

		/// <summary>Der aufsummierte Wert an einer Stelle; useCache liest und fuellt den Zwischenspeicher.</summary>
		public double CalcValueAt(HeatmapImageArgs args, IGeoCoordinate gc, bool useCache = true)
		{
			// The coordinate is projected first, and the cache is keyed by that point.
			var pt = gc.ToPoint(args.ProjectionSettings);
			var cached = useCache ? m_kumulCache.GetValue(pt) : null;
			if (cached.HasValue)
				return cached.Value;
			// Missing Midpoints give an empty array and a sum of 0, which is still cached.
			var points = args.Midpoints?.ToArray() ?? new SymbolInfo[0];
			double v = CalcValueAt(args, pt, points, GetRadiiInKoord(args, points));
			if (useCache)
				m_kumulCache.StoreValue(pt, v);
			return v;
		}

		/// <summary>
		/// Werte zur Klassifizierung: der aufsummierte Wert an jedem Punkt selbst.
		/// </summary>
		public IEnumerable<double> GetPseudoAggregatedData(IEnumerable<SymbolInfo> midpoints)
		{
			if (midpoints == null)
				return Enumerable.Empty<double>();
			var points = midpoints.ToArray();
			var args = m_lastArgs;
			// Before any InitValues or GetImage, or after CheckReleaseTemporaryObjects, there are
			// no args to size the radii, so only the raw values of valid points are returned.
			if (args == null)
				return points.Where(p => p.HasValidColorBaseValue()).Select(p => p.ColorBaseValue.Value).ToArray();
			var radii = GetRadiiInKoord(args, points);
			// With args, each point, valid or not, gets the sum at its own midpoint, so a valid
			// point counts its own full value (weight 1 at distance 0) plus its neighbours'
			// contributions.
			return points.Select(p => CalcValueAt(args, p.Midpoint, points, radii)).ToArray();
		}

		private HeatmapImageArgs m_lastArgs;

		/// <summary>
		/// Übernimmt die Abbildungsdaten; ohne Radius wird einer aus der Ausdehnung der Punkte
		/// vorgeschlagen (ein Zehntel der kürzeren Seite).
		/// </summary>
		public void InitValues(HeatmapImageArgs e)
		{
			m_lastArgs = e;
			m_kumulCache.CheckInvalidate(e);
			// A radius is proposed only while it is 0 and points exist; one set by the user or
			// read from XML is kept.
			if (m_radius == 0 && e?.Midpoints != null && e.Midpoints.Any())
			{
				var b = e.MidpointsBounds;
				// Example: bounds of 4 by 2 give 0.2 in coordinate units.
				float r = Math.Min(b.Width, b.Height) / 10f;
				if (m_groesseUnit == KlassifizierungMeasuremtUnits.LayerMetric && !SpatialReference.IsNullOrEmpty(e.ProjectionSettings))
				{
					// For LayerMetric with a projection the length is turned into meters with the
					// longitude factor at the first midpoint: 0.2 at 0.00001 coordinates per meter
					// gives 20000.
					var c = DistanceCalculation.GetCoordinatesPerMeter(e.Midpoints.GetFirstMidpointCoordinate(), e.ProjectionSettings);
					r = (float)(r / c.DirectionLon);
				}
				if (r > 0)
					m_radius = r;
			}
		}

		/// <summary>
		/// Erzeugt das Bild: für jedes Pixel die Summe der gewichteten Punktwerte, eingefärbt mit
		/// der Farbe der Klasse. Ohne Punkte oder ohne Farbgebung (Colorize) null.
		/// </summary>
		public IImage GetImage(HeatmapImageArgs e)
		{
			if (e == null || e.Midpoints == null)
				return null;
			// Stored so that later GetPseudoAggregatedData calls use the arguments of the latest
			// image.
			m_lastArgs = e;
			var points = e.Midpoints.ToArray();
			if (points.Length == 0 || e.ImageSize.Width <= 0 || e.ImageSize.Height <= 0)
				return null;

			var klass = Klassifizierung;
			var bmp = e.DrawingFactory.CreateBitmap(e.ImageSize.Width, e.ImageSize.Height);
			var toCoord = e.TransformImageToCoordinates;
			// Half-axes are computed once here; each pixel then costs one pass over all points and
			// does not use the cache.
			var radii = GetRadiiInKoord(e, points);
			using (var g = e.DrawingFactory.CreateGraphics(bmp))
			{
				g.Clear(Color.Transparent);
				var pixel = new PointF[1];
				for (int y = 0; y < e.ImageSize.Height; y++)
				{
					for (int x = 0; x < e.ImageSize.Width; x++)
					{
						// The pixel centre is sampled, and one array is reused for every pixel
						// because TransformPoints works on arrays.
						pixel[0] = new PointF(x + 0.5f, y + 0.5f);
						toCoord.TransformPoints(pixel);
						double v = CalcValueAt(e, pixel[0], points, radii);
						// Zero sums stay transparent from the Clear above, as do values the
						// classification maps to no class.
						if (v == 0)
							continue;
						var wk = klass.Analyse(v);
						if (wk == null)
							continue;
						// Without Colorize, every classified pixel is opaque black.
						Brush brush = e.Colorize ? wk.farbe : new SolidBrush(Color.FromArgb(255, Color.Black));
						g.FillRectangle(brush, x, y, 1, 1);
					}
				}
			}
			return bmp;
		}

		public void InvalidateKumulValueCache()
		{
			m_kumulCache.Invalidate();
		}

		/// <summary>Gibt die zwischengespeicherten Werte frei.</summary>
		public void CheckReleaseTemporaryObjects()
		{
			// Dropping m_lastArgs makes GetPseudoAggregatedData return raw point values until the
			// next InitValues or GetImage.
			m_kumulCache.Invalidate();
			m_lastArgs = null;
		}

		public bool CanReset()
		{
			return m_radius != 0;
		}

		/// <summary>Setzt den Radius zurück, so dass er beim nächsten InitValues neu bestimmt wird.</summary>
		public bool Reset()
		{
			if (!CanReset())
				return false;
			// Goes through the setter, so events fire and the cache is cleared, unlike the radius
			// proposed in InitValues.
			Radius = 0;
			return true;
		}

		#endregion

		#region IIconProvider

		/// <summary>Konzentrische Kreise in den Klassenfarben, außen die erste Klasse.</summary>
		public IImage GetIcon(IconProviderArgs args)
		{
			var k = Klassifizierung;
			int cls = k.GetAnzahlKlassen();
			if (cls == 0)
				return null;
			var bmp = args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
			using (var g = args.DrawingFactory.CreateGraphics(bmp))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				float d = Math.Min(args.Size.Width, args.Size.Height);
				for (int i = 0; i < cls; i++)
				{
					// Diameters shrink from the full size for class 0 down to d/cls, and each
					// smaller circle is painted over the previous one; for example, 4 classes at
					// size 32 give 32, 24, 16 and 8.
					float di = d * (cls - i) / cls;
					g.FillEllipse(k.GetKlasse(i).farbe, (args.Size.Width - di) / 2, (args.Size.Height - di) / 2, di, di);
				}
			}
			return bmp;
		}

		#endregion

		#region IXmlSerializable

		public override void ReadXml(XmlReader reader)
		{
			var xml = new LTXmlReaderHelper(reader);
			// Fields are set directly, so loading raises no events and leaves the cache as it is;
			// missing attributes keep the current values.
			m_radius = xml.GetAttribute("Radius", m_radius);
			m_weightingMode = xml.GetEnumValue("WeightingMode", m_weightingMode);
			m_groesseUnit = xml.GetEnumValue("KlassifizierungGroesseUnit", m_groesseUnit);
			m_clipMode = xml.GetEnumValue("ClipMode", m_clipMode);
			m_updateKlassifizierungAfterZoom = xml.GetAttribute("UpdateKlassifizierungAfterZoom", m_updateKlassifizierungAfterZoom);
			m_randMode = xml.GetEnumValue("RandMode", m_randMode);
			xml.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			var xml = new LTXmlWriterHelper(writer);
			// These attribute names must match those read in ReadXml, and the base content is
			// written after them as in ReadElements there.
			xml.WriteAttributeString("Radius", m_radius);
			xml.WriteEnumValue("WeightingMode", m_weightingMode);
			xml.WriteEnumValue("KlassifizierungGroesseUnit", m_groesseUnit);
			xml.WriteEnumValue("ClipMode", m_clipMode);
			xml.WriteAttributeString("UpdateKlassifizierungAfterZoom", m_updateKlassifizierungAfterZoom);
			xml.WriteEnumValue("RandMode", m_randMode);
			xml.WriteBaseClass(base.WriteXml);
		}

		#endregion
	}
}
