using System;
using System.Collections.Generic;
using System.Xml;

using BriveVik.Classify;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.GeocoderService.Models.Routing;
using BriveVik.Maps.Analysis.Common.Internal.Routing;
using BriveVik.Maps.Analysis.Common.Internal.Routing.Services;
using BriveVik.Maps.Analysis.Common.Services;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Graphanalyse: Linien (Speichen) zwischen zwei Orten; Farbe, Breite und Strichlierung einer
	/// Linie kommen aus je einer Klassifizierung (je einer Datenspalte der Analyse). Im
	/// Routenmodus werden Entfernung und Fahrzeit über die Routenberechnung bestimmt.
	/// </summary>
	[DefaultResourceClass(typeof(GraphanalyseImplementation_Resources))]
	public class GraphanalyseImplementation : GenericKlassifizierteAnalyseImplementation, IIconProvider, IDisposable
	{
		/// <summary>Welche Entfernungsangabe eine Speiche trägt.</summary>
		public enum SpokeInfoTypes
		{
			Luftlinie,
			Entfernung,
			Fahrzeit
		}

		private GraphanalyseImplementationProperties m_properties = new GraphanalyseImplementationProperties();
		private GraphanalyseRoutingSupport m_routing;

		public event AsynchronInvalidationHandler AsynchronInvalidationRequired;
		internal event WorkerCreatedHandler<RouteRequest> RoutingWorkerCreated;

		static GraphanalyseImplementation()
		{
			// The property grid shows the properties that carry LTPropertyRes, under their German names.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(GraphanalyseImplementation));
		}

		public GraphanalyseImplementation()
		{
			m_routing = new GraphanalyseRoutingSupport(this);
		}

		public void Dispose()
		{
			m_routing?.Dispose();
			m_routing = null;
			m_properties?.Dispose();
		}

		[LtNestedObject]
		public GraphanalyseImplementationProperties Properties
		{
			get { return m_properties; }
		}

		#region Gestaltungsmerkmale

		protected override EditedFeature[] InternalGetGestaltungsmerkmale()
		{
			return new[] { EditedFeature.Color, EditedFeature.Size, EditedFeature.Strichlierung };
		}

		protected override string GetKlassifizierungAttributeName(int n)
		{
			return n == 0 ? "KlassifizierungFarbe" : n == 1 ? "KlassifizierungBreite" : "KlassifizierungStrichlierung";
		}

		protected override Type InternalGetTagType()
		{
			return typeof(EditableLineStyle);
		}

		protected override string InternalGetCaption(EditedFeature ef)
		{
			if (ef == EditedFeature.Strichlierung)
				return Mapbased.Editors.MapbasedAnalysisEditors_Resources.Strichlierung;
			return base.InternalGetCaption(ef);
		}

		protected override AnalysisEditor InternalGetEditor()
		{
			return new Editors.GraphanalyseImplementationEditor(this);
		}

		#endregion

		#region Werte

		/// <summary>
		/// Die Linienbreite (in cm) für einen Größenwert: die Symbolgröße der Klasse, in
		/// die der Wert fällt. Univariat trägt die einzige Klassifizierung auch die Breite.
		/// </summary>
		public float GetObjectWidth(object dataSize)
		{
			var k = KlassifizierungGroesse ?? KlassifizierungFarbe;
			var wk = k?.Analyse(dataSize);
			return wk == null ? 0f : (float)wk.Symbolsize;
		}

		private Brush GetObjectBrush(object dataColor)
		{
			var wk = KlassifizierungFarbe?.Analyse(dataColor);
			return wk?.farbe ?? Brushes.Black;
		}

		/// <summary>
		/// Länge der geraden Linie in Metern aus Kartenkoordinaten und Koordinaten pro Meter.
		/// </summary>
		public double GetLineLength(PointF from, PointF to, double coordinatesPerMeter)
		{
			double dx = to.X - from.X;
			double dy = to.Y - from.Y;
			double len = Math.Sqrt(dx * dx + dy * dy);
			return coordinatesPerMeter == 0 ? double.NaN : len / coordinatesPerMeter;
		}

		/// <summary>
		/// Die Entfernungsangabe einer Speiche: Luftlinie in Metern, Entfernung (Route) in Metern
		/// oder Fahrzeit. Eine noch nicht berechnete Route ergibt NaN.
		/// </summary>
		public object GetDistanceValue(SpokeInfoTypes type, PointF from, PointF to, SpatialReference sr)
		{
			switch (type)
			{
				case SpokeInfoTypes.Luftlinie:
					return DistanceCalculation.CalcDistance(from, to, sr);
				case SpokeInfoTypes.Entfernung:
					return m_routing.GetDistance(sr, new GeoCoordinate(from, sr), new GeoCoordinate(to, sr));
				default:
					return m_routing.GetDuration(sr, new GeoCoordinate(from, sr), new GeoCoordinate(to, sr));
			}
		}

		#endregion

		#region Zeichnen

		/// <summary>
		/// Zeichnet die Linie von ptStart nach ptEnde; Breite aus dataSize, Farbe aus data1,
		/// Strichlierung aus data2.
		/// Gibt das belegte Rechteck zurück, leer wenn nichts gezeichnet wurde.
		/// </summary>
		public RectangleF DrawObject(AnalysisPaintArgs paintArgs, float measurementScale, PointF ptStart, PointF ptEnde, SpatialReference sr,
			object data1, object dataSize, object data2, DrawObjectAspects aspects)
		{
			if ((aspects & DrawObjectAspects.DrawObject) != DrawObjectAspects.DrawObject)
				return RectangleF.Empty;
			// measurementScale ist cm je Koordinateneinheit (mit der Signaturanpassung): die Breite in Koordinaten.
			float width = GetObjectWidth(dataSize) / measurementScale;
			if (width <= 0)
				return RectangleF.Empty;

			var points = GetLinePoints(ptStart, ptEnde, sr);
			var bounds = GetBounds(points);
			bounds.Inflate(width / 2, width / 2);

			IGraphics g = paintArgs?.Graphics;
			if (g == null)
				return bounds;

			// libgdiplus strokes under a transform that scales by less than 0.0006 (a map in metres on a
			// small output) as if it scaled by 0.0001: the line is drawn in the output's units.
			var transform = g.Transform;
			float outputWidth = width * transform.TransformSize(1f);
			g.Transform = new Matrix();
			if ((aspects & DrawObjectAspects.DrawShadow) == DrawObjectAspects.DrawShadow && Properties.CmShadowWidth > 0 && Properties.ShadowColor.A != 0)
			{
				// Der Schattenversatz ist in cm angegeben.
				float offset = Properties.CmShadowWidth / measurementScale;
				var shadow = new PointF[points.Length];
				for (int i = 0; i < points.Length; i++)
					shadow[i] = new PointF(points[i].X + offset, points[i].Y + offset);
				using (var penShadow = new Pen(Properties.ShadowColor, outputWidth))
				{
					penShadow.StartCap = Properties.LineCapStart;
					penShadow.EndCap = Properties.LineCapEnd;
					g.DrawLines(penShadow, transform.TransformPointsCopy(shadow));
				}
			}

			using (var pen = new Pen(GetObjectBrush(data1), outputWidth))
			{
				pen.StartCap = Properties.LineCapStart;
				pen.EndCap = Properties.LineCapEnd;
				if (KlassifizierungForm?.Analyse(data2)?.Tag is EditableLineStyle ls)
					GeographicCombinedPenStyleAdapter.Apply(pen, ls.CombinedPenStyle);
				g.DrawLines(pen, transform.TransformPointsCopy(points));
			}
			g.Transform = transform;
			return bounds;
		}

		/// <summary>
		/// Die Punkte der Linie: im Routenmodus die berechnete Route (sobald sie vorliegt), sonst
		/// die gerade Verbindung.
		/// </summary>
		private PointF[] GetLinePoints(PointF ptStart, PointF ptEnde, SpatialReference sr)
		{
			if (Properties.LineDisplayMode == LineDisplayModes.Route && m_routing != null && sr != null)
			{
				var route = m_routing.GetLine(sr, new GeoCoordinate(ptStart, sr), new GeoCoordinate(ptEnde, sr));
				if (route != null && route.PolylineCount > 0 && route[0].PointCount > 1)
					return route[0].Points;
			}
			return new[] { ptStart, ptEnde };
		}

		private static RectangleF GetBounds(PointF[] points)
		{
			float l = float.MaxValue, t = float.MaxValue, r = float.MinValue, b = float.MinValue;
			foreach (var p in points)
			{
				l = Math.Min(l, p.X);
				t = Math.Min(t, p.Y);
				r = Math.Max(r, p.X);
				b = Math.Max(b, p.Y);
			}
			return RectangleF.FromLTRB(l, t, r, b);
		}

		/// <summary>
		/// Schreibt die Beschriftung mittig auf die Linie, parallel zu ihr.
		/// </summary>
		public void DrawLineLabel(IGraphics g, float measurementScale, IStylingContext stylingContext, PointF pt1, PointF pt2,
			ILabelledAnalysis labels, string label, object dataSize, SpatialReference sr)
		{
			if (g == null || string.IsNullOrEmpty(label) || labels == null || labels.LabellingStyle == null)
				return;
			var mid = new PointF((pt1.X + pt2.X) / 2, (pt1.Y + pt2.Y) / 2);
			float angle = (float)(Math.Atan2(pt2.Y - pt1.Y, pt2.X - pt1.X) * 180.0 / Math.PI);
			// Text steht nie auf dem Kopf.
			if (angle > 90)
				angle -= 180;
			else if (angle < -90)
				angle += 180;

			var state = g.Save();
			try
			{
				g.TranslateTransform(mid.X, mid.Y);
				g.RotateTransform(angle);
				float offset = GetObjectWidth(dataSize) / measurementScale / 2;
				(labels.LabellingStyle as BasicTextualStyle2)?.DrawString(g, label, new PointF(0, -offset));
			}
			finally
			{
				g.Restore(state);
			}
		}

		/// <summary>
		/// Trifft pt die Linie von ptStart nach ptEnde? r ist die Mindestempfindlichkeit,
		/// lineWidth die halbe Linienbreite (beide in Einheiten von pt).
		/// </summary>
		public bool PointNearLine(PointF ptStart, PointF ptEnde, PointF pt, SpatialReference sr, float r, float lineWidth)
		{
			var points = GetLinePoints(ptStart, ptEnde, sr);
			float maxDist = Math.Max(r, lineWidth);
			for (int i = 1; i < points.Length; i++)
			{
				if (DistanceToSegment(points[i - 1], points[i], pt) <= maxDist)
					return true;
			}
			return false;
		}

		private static double DistanceToSegment(PointF a, PointF b, PointF p)
		{
			double dx = b.X - a.X;
			double dy = b.Y - a.Y;
			double len2 = dx * dx + dy * dy;
			double t = len2 == 0 ? 0 : ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2;
			t = Math.Max(0, Math.Min(1, t));
			double cx = a.X + t * dx - p.X;
			double cy = a.Y + t * dy - p.Y;
			return Math.Sqrt(cx * cx + cy * cy);
		}

		#endregion

		#region Asynchrone Routen

		internal void RaiseRoutingWorkerCreated(RoutingWorker worker)
		{
			RoutingWorkerCreated?.Invoke(this, new WorkerCreatedArgs<RouteRequest>(worker));
		}

		internal void RaiseAsynchronInvalidationRequired(IEnumerable<IGeoBounds> bounds)
		{
			AsynchronInvalidationRequired?.Invoke(this, new AsynchronInvalidationArgs(bounds));
		}

		#endregion

		#region IIconProvider

		/// <summary>Drei Speichen von unten links aus in den Farben der Farbklassen.</summary>
		public IImage GetIcon(IconProviderArgs args)
		{
			var k = KlassifizierungFarbe;
			if (k == null || k.GetAnzahlKlassen() == 0)
				return null;
			int cls = k.GetAnzahlKlassen();
			IBitmap bmp = args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
			using (IGraphics g = args.DrawingFactory.CreateGraphics(bmp))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				float w = args.Size.Width, h = args.Size.Height;
				var origin = new PointF(w * 0.1f, h * 0.9f);
				var ends = new[] { new PointF(w * 0.9f, h * 0.1f), new PointF(w * 0.9f, h * 0.6f), new PointF(w * 0.4f, h * 0.1f) };
				for (int i = 0; i < ends.Length; i++)
				{
					using (var pen = new Pen(k.GetKlasse((i * (cls - 1)) / 2).farbe, Math.Max(1f, (3 - i) * w / 16f)))
						g.DrawLine(pen, origin, ends[i]);
				}
			}
			return bmp;
		}

		#endregion

		#region IXmlSerializable

		public override void ReadXml(XmlReader reader)
		{
			var xml = new LTXmlReaderHelper(reader);
			xml.AddCustomHandler("Properties", m_properties.ReadXml);
			xml.AddCustomHandler("Routing", m_routing.ReadXml);
			xml.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			var xml = new LTXmlWriterHelper(writer);
			xml.WriteBaseClass(base.WriteXml);
			xml.Write("Properties", m_properties);
			xml.Write("Routing", m_routing);
		}

		#endregion
	}
}
