/*
 * Provides the shared pie-chart behaviour on top of BaseOneDimChart: user-editable properties for
 * start angle, exploded sector, full-pie display, shading and label choices, with each setter
 * raising changing and changed events around the store. Derived charts call the painting helpers
 * per segment: PreparePieSegmentRect shifts the exploded sector outward, PaintSchattierung
 * overlays a shared shading bitmap clipped to the segment, and ShallDrawSegmentLabel and
 * GetLabelStringFormat decide whether and how a label is placed. PaintChartSizeContour draws the
 * size legend of stacked half circles. ReadXml and WriteXml persist the same fields under matching
 * attribute names, and the type converters below feed the property grid.
 */
#region Using Directives

using System;
using System.ComponentModel;

using BriveVik.Classify;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Utilities;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.PropertyGrid;
using System.Collections.Generic;
using System.Xml;
using BriveVik.Common.Xml;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

#endregion Using Directives

namespace BriveVik.Charts
{
	[DefaultResourceClass(typeof(Charts))]
	public abstract class BasePie : BaseOneDimChart
	{
		/// <summary>
		/// Pie charts start with area-proportional sizing and negative values set to 0; ReadXml
		/// later overwrites the negative-value mode from the stored attribute.
		/// </summary>
		public BasePie()
		{
			m_sizingModel = ChartSizingModel.AreaProportional;
			m_negativeValueHandling = NegativeValueHandling.SetTo0;
		}

		public override bool AllowUserChangeSizingModel()
		{
			return true;
		}

		public override bool AllowUserSizeValueCalculation()
		{
			return true;
		}

		/// <summary>
		/// The ExplodingSector getter resets an index beyond the new part count to -1, so a change
		/// of parts can alter its value, and listeners are told about it here.
		/// </summary>
		protected override void OnChartPartsChanged()
		{
			base.OnChartPartsChanged();
			RaisePropertyChangedEvent(nameof(ExplodingSector));
		}

		/// <summary>
		/// Stored in the degrees used for drawing; StartwinkelTypeConverter shows it shifted by
		/// -90, so the default 90 appears as 0°.
		/// </summary>
		protected float m_StartAngle = 90;
		[CategoryRes("Darstellung", 4)]
		[LTPropertyResAttribute("Startwinkel", Order = 14)]
		[TypeConverter(typeof(StartwinkelTypeConverter))]
		public float StartAngle
		{
			get { return m_StartAngle; }
			set
			{
				if (m_StartAngle == value)
					return;

				RaisePropertyChangingEvent(nameof(StartAngle));
				m_StartAngle = value;
				RaisePropertyChangedEvent(nameof(StartAngle));
			}
		}

		/// <summary>
		/// Always 1; referenced by name as the Condition of the ExplodingSector property attribute.
		/// </summary>
		public int ShowExplodingSector => 1;

		/// <summary>
		/// Index into ChartParts of the sector drawn pulled out, or -1 for none.
		/// </summary>
		private int m_nExplodingSector = -1;
		[CategoryRes("Darstellung", 4)]
		[LTPropertyRes("ExplodierenderSektor", Condition = nameof(ShowExplodingSector), Order = 12)]
		[TypeConverter(typeof(EditorHelper.PieChartTypeConverter))]
		public int ExplodingSector
		{
			get
			{
				// Lazy clamp: with 3 parts a stored 3 becomes -1 here and stays -1, without any
				// change event.
				if (m_nExplodingSector >= ChartParts.Count)
					m_nExplodingSector = -1;
				return m_nExplodingSector;
			}
			set
			{
				if (m_nExplodingSector == value)
					return;

				RaisePropertyChangingEvent(nameof(ExplodingSector));
				m_nExplodingSector = value;
				RaisePropertyChangedEvent(nameof(ExplodingSector));
			}
		}

		private FullPieDisplayModes m_fullPieDisplayMode;
		[CategoryRes("Darstellung", 4)]
		[LTPropertyRes("Darstellung100ProzentTorte", Order = 16)]
		[TypeConverter(typeof(FullPieDisplayModesTypeConverter))]
		public FullPieDisplayModes FullPieDisplayMode
		{
			get { return m_fullPieDisplayMode; }
			set
			{
				if (value == this.m_fullPieDisplayMode)
					return;

				RaisePropertyChangingEvent(nameof(FullPieDisplayMode));
				this.m_fullPieDisplayMode = value;
				RaisePropertyChangedEvent(nameof(FullPieDisplayMode));
			}
		}

		/// <summary>
		/// The explosion shift is the rectangle width times (factor - 1), so 1.1 moves the exploded
		/// sector by 10 % of the width.
		/// </summary>
		private float m_explodeFactor = 1.1f;

		private bool m_bUseShading;
		public bool UseShading
		{
			get { return m_bUseShading; }
			set
			{
				if (m_bUseShading == value)
					return;

				RaisePropertyChangingEvent(nameof(UseShading));
				m_bUseShading = value;
				RaisePropertyChangedEvent(nameof(UseShading));
			}
		}

		/// <summary>
		/// Always 1; referenced by name as the Condition of the _UseShadingUserEdit property
		/// attribute.
		/// </summary>
		public int ShowUseShading => 1;
		[CategoryRes("Schatten", 0)]
		[LTPropertyRes("DreiDimEffekt", Order = 20, Condition = nameof(ShowUseShading))]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool _UseShadingUserEdit
		{
			get { return this.UseShading; }
			set
			{
				if (!AllowUserChangeShading(this.UseShading, value))
					return;

				this.UseShading = value;
			}
		}

		public float ExplodeFactor
		{
			set { m_explodeFactor = value; }
			get { return m_explodeFactor; }
		}

		/// <summary>
		/// Moves the rectangle outward along the segment's middle angle only for the exploded
		/// sector that is not a full circle. It reads the field, not the getter, so no clamp
		/// happens here. Example: width 200, factor 1.1, fAngle 0, fSweep 90 → alpha 45°, offset
		/// 20, shift of about (14.1, 14.1).
		/// </summary>
		protected RectangleF PreparePieSegmentRect(int nChartPart, RectangleF frt, float fAngle, float fSweep)
		{
			if (nChartPart != m_nExplodingSector || fSweep == 360)
				return frt;

			//explosion factor beachten, Segment von Mittelpunkt nach außen schieben
			float alpha = (fAngle + fSweep / 2) * (float)Math.PI / 180;
			float fExplodeOffs = frt.Width * (m_explodeFactor - 1);
			RectangleF result = frt;
			result.Offset(
				fExplodeOffs * (float)Math.Cos(alpha),
				fExplodeOffs * (float)Math.Sin(alpha)
				);

			return result;
		}

		/// <summary>
		/// The getter returns the base NegativeValueHandlingMode; the setter writes the backing
		/// field directly.
		/// </summary>
		public NegativeValueHandling UsrNegativeValueHandlingMode
		{
			get
			{
				return NegativeValueHandlingMode;
			}

			set
			{
				m_negativeValueHandling = value;
			}
		}

		private delegate float SizeCalculationDelegate(int n);
		/// <summary>
		/// Draws the size legend: one left half circle per value, all resting on a common bottom
		/// line, each with a horizontal line from its top to its label on the right, plus a
		/// vertical axis through the circle centres. With CalcOnly set it only returns the bounding
		/// rectangle. Diameters come from CalcSizeRaw of each value unless the params supply sizes.
		/// </summary>
		public override RectangleF PaintChartSizeContour(ChartSizeLegendParams cslParmas)
		{
			float maxWidth = 0;
			float maxWidthStr = 0;
			IGraphics g = cslParmas.Graphics;
			StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
			sf.LineAlignment = StringAlignment.Center;
			sf.Alignment = StringAlignment.Far;
			sf.FormatFlags &= ~StringFormatFlags.LineLimit;

			List<RectangleF> drawnRegions = new List<RectangleF>();

			SizeCalculationDelegate calc = (_n) => CalcSizeRaw(cslParmas.Values[_n]);
			if (cslParmas.UseGivenSizes())
				calc = (_n) => cslParmas.Sizes[_n];

			//Größen berechnen
			for (int n = 0; n < cslParmas.Values.Length; n++)
			{
				float width = calc(n);
				maxWidth = Math.Max(maxWidth, width);

				string strValue = cslParmas.GetOutputString(this.FormatSetting, cslParmas.Values[n]);
				float widthStr = g.MeasureString(strValue, cslParmas.Font).Width;
				maxWidthStr = Math.Max(maxWidthStr, widthStr);
			}

			// Horizontal layout: half the largest diameter for the circles, a quarter of it as a
			// gap, then the widest label. Example: diameters 40 and 80, widest label 30 → middle
			// 40, fOffs 20, totalWidth 90.
			float fOffs = maxWidth / 4;
			float middle = maxWidth / 2;
			float width2 = maxWidthStr;
			float totalWidth = middle + fOffs + width2;

			// Height is the largest diameter plus one font size.
			float totalHeight = maxWidth + cslParmas.Font.Size;

			RectangleF frt = new RectangleF(
				cslParmas.Center.X - totalWidth / 2, cslParmas.Center.Y - totalHeight / 2, totalWidth, totalHeight);
			// Half a font size of margin on each side; the same rectangle is returned whether or
			// not drawing takes place.
			frt.Inflate(cslParmas.Font.Size / 2, cslParmas.Font.Size / 2);
			if (cslParmas.CalcOnly)
			{
				sf.Dispose();
				return frt;
			}

			// With Center.X 100 and the example above: left = 100 - 45 + 40 = 95, the centre of
			// all circles; right = 100 + 45 - 30 = 115, the start of the label column.
			float left = cslParmas.Center.X - totalWidth / 2 + middle;
			float right = cslParmas.Center.X + totalWidth / 2 - width2;

			// Bottom line shared by all circles, half a font size above the bottom of the layout
			// box.
			PointF ptline = new PointF(left, cslParmas.Center.Y + totalHeight / 2 - cslParmas.Font.Size / 2);

			//Kreise zeichnen
			for (int n = 0; n < cslParmas.Values.Length; n++)
			{
				// The first pass fills every half circle (FillPie from 90° sweeping 180°, the left
				// half), so the outlines of the second pass lie on top of all fills. drawnRegions
				// gets one entry per value, Empty where the size is not positive, which keeps its
				// indexes aligned with Values.
				float width = calc(n);
				if (width > 0)
				{
					using (var scope = new PrepareBrushInplaceScope(cslParmas.Brush))
					{
						var rtDrawn = new RectangleF(left - width / 2, ptline.Y - width, width, width);
						scope.PrepareForDrawing(g, rtDrawn);
						g.FillPie(scope.Brush, left - width / 2, ptline.Y - width, width, width, 90, 180);
						drawnRegions.Add(rtDrawn);
					}
				}
				else
					drawnRegions.Add(RectangleF.Empty);
			}
			// The second pass draws outlines, leader lines and labels in the same order as the
			// fills.
			for (int n = 0; n < cslParmas.Values.Length; n++)
			{
				float width = calc(n);

				if (width > 0)
					g.DrawPie(cslParmas.Pen, left - width / 2, ptline.Y - width, width, width, 90, 180);

				string str = cslParmas.GetOutputString(this.FormatSetting, cslParmas.Values[n]);
				// Unproportional sizing shows one uniform text instead of each value.
				if (SizingModel == ChartSizingModel.Unproportional)
					str = Charts.Einheitlich;
				float fArrowLength = cslParmas.Font.Size * 1.2f;
				float fOverlappedWidth = g.MeasureString(str, cslParmas.Font).Width;
				// The leader line runs from the circle top at the axis to where the right-aligned
				// label text begins.
				g.DrawLine(cslParmas.Pen, left, ptline.Y - width, right + width2 - fOverlappedWidth, ptline.Y - width);
				RectangleF rtStr = new RectangleF(right, ptline.Y - width - fArrowLength / 2, width2, fArrowLength);
				BriveVik.Common.Graphics.Text.TextPaint.Draw(g, str, cslParmas.Font, cslParmas.TextBrush, rtStr, sf);
			}

			// Vertical axis through the centres, from the top of the layout box down to the bottom
			// line.
			g.DrawLine(cslParmas.Pen, ptline.X, cslParmas.Center.Y - totalHeight / 2, ptline.X, ptline.Y);

			cslParmas.OutDrawnRegions = drawnRegions.ToArray();
			sf.Dispose();

			return frt;
		}

		/// <summary>
		/// Draws nothing itself; it returns the rectangle that Get0SizeRect computes for pt.
		/// </summary>
		protected RectangleF Paint0Pie(IGraphics g, PointF pt)
		{
			RectangleF rtSizeContour = this.Get0SizeRect(g, pt);

			return rtSizeContour;
		}

		/// <summary>
		/// True when shading is on, a full fill is drawn and the target lacks alpha channel
		/// support.
		/// </summary>
		protected bool ShouldDrawInBitmap(IGraphics g, PaintChartDrawArgs paintArgs)
		{
			return UseShading && !paintArgs.DrawContourOnly && !g.IsAlphaChannelSupported();
		}

		/// <summary>
		/// Loaded once on first use, with the drawing factory of that first caller, and shared by
		/// every pie instance.
		/// </summary>
		private static IImage _s_SchattierungTorte;
		private static IImage GetSchattierungTorte(IDrawingFactory df)
		{
			if (_s_SchattierungTorte == null)
				_s_SchattierungTorte = ResourceLoader.LoadBitmap("Resources/Schattierung_Torte_Seitenbeleuchtung.png", typeof(BasePie), df);
			return _s_SchattierungTorte;
		}

		/// <summary>
		/// Static, so a shading failure is reported only the first time it occurs in the process,
		/// across all charts.
		/// </summary>
		private static bool _ReportedPaintSchattierungErr = false;
		/// <summary>
		/// g must implement IHasDrawingFactory, or the cast throws.
		/// </summary>
		protected void PaintSchattierung(IGraphics g, PaintChartDrawArgs paintArgs, RectangleF frtSegment, float fAngle, float fSweep)
		{
			if (!this.UseShading || paintArgs.DrawContourOnly)
				return;

			IImage bmp = BasePie.GetSchattierungTorte(((IHasDrawingFactory)g).DrawingFactory);

			var frtUserSeg = frtSegment.TransformRect(g, CoordinateSpace.Page, CoordinateSpace.Device);
			// A full circle whose device size times 0.7 stays below the bitmap size is drawn
			// unclipped. Example: bitmap 300 px wide and high, circle 400 px → 280 < 300, direct
			// draw; at 500 px → 350, clipped path.
			if (fSweep == 360 && frtUserSeg.Width*0.7f < bmp.Width && frtUserSeg.Height * 0.7f < bmp.Height)
			{
				g.DrawImage(bmp, frtSegment);
			}
			else
			{
				var path = ((IHasDrawingFactory)g).DrawingFactory.CreateGraphicsPath();
				// Full circles in Circle mode clip to an ellipse, and everything else clips to the
				// pie segment.
				if (fSweep == 360 && this.FullPieDisplayMode == FullPieDisplayModes.Circle)
					path.AddEllipse(frtSegment);
				else
					path.AddPie(frtSegment.X, frtSegment.Y, frtSegment.Width, frtSegment.Height, fAngle, fSweep);

				// The clip is saved before intersecting and restored in finally, so later drawing
				// is not confined to this segment, even after an error.
				var state = Drawing.GraphicsStateHelper.SaveClip(g);

				try
				{
					g.SetClip(path, CombineMode.Intersect);
					g.DrawImage(bmp, frtSegment);
				}
				catch (Exception ex)
				{
					if (!_ReportedPaintSchattierungErr)
						TraceHelper.TraceAndReportError(ex, true, true);

					_ReportedPaintSchattierungErr = true;
				}
				finally
				{
					Drawing.GraphicsStateHelper.RestoreClip(g, state);
					((IDisposable)path).Dispose();
				}
			}
		}

		#region Xml Serialization
		/// <summary>
		/// Attributes are read first, each defaulting to the current value except
		/// FullPieDisplayMode (Circle) and NegativeValueHandling (the helper's default); child
		/// elements then go to the base reader. Fields are set directly, so no change events fire
		/// while loading.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			var h = new LTXmlReaderHelper(reader);

			m_StartAngle = h.GetAttribute("StartAngle", m_StartAngle);
			// The default goes through the getter, which may first reset an out-of-range index to
			// -1.
			m_nExplodingSector = h.GetAttribute("ExplodingSector", this.ExplodingSector);
			m_explodeFactor = h.GetAttribute("ExplodeFactor", this.ExplodeFactor);
			m_fullPieDisplayMode = h.GetEnumValue<FullPieDisplayModes>("FullPieDisplayMode", FullPieDisplayModes.Circle);
			m_bUseShading = h.GetAttribute("UseShading", this.UseShading);
			m_negativeValueHandling = h.GetEnumValue<NegativeValueHandling>("NegativeValueHandling");
			m_labellingAutomatic = h.GetEnumValue<LabellingAutomatic>("LabellingAutomatic", this.LabellingAutomatic);
			m_labellingPosition = h.GetEnumValue<PieLabellingPosition>("PieLabellingPosition", this.PieLabellingPosition);

			h.ReadElements(base.ReadXml);
		}

		/// <summary>
		/// Writes the same attribute names that ReadXml looks up; keep both sides in step when
		/// renaming.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			var h = new LTXmlWriterHelper(writer);

			h.WriteAttributeString("StartAngle", m_StartAngle);
			h.WriteAttributeString("ExplodingSector", this.ExplodingSector);
			h.WriteAttributeString("ExplodeFactor", this.ExplodeFactor);
			h.WriteEnumValue("FullPieDisplayMode", this.FullPieDisplayMode);
			h.WriteAttributeString("UseShading", this.UseShading);
			h.WriteEnumValue("NegativeValueHandling", m_negativeValueHandling);
			h.WriteEnumValue("LabellingAutomatic", m_labellingAutomatic);
			h.WriteEnumValue("PieLabellingPosition", m_labellingPosition);

			h.WriteBaseClass(base.WriteXml);
		}
		#endregion

		public override string GetSegmentName(SegmentNameArgs sa)
		{
			return sa == SegmentNameArgs.Plural ? Charts.Sektoren : Charts.Sektor;
		}

		/// <summary>
		/// Default: label only sectors that pass ShallDrawSegmentLabel.
		/// </summary>
		private LabellingAutomatic m_labellingAutomatic = LabellingAutomatic.LabelIfPossible;
		[CategoryRes("Datenbeschriftung", 2)]
		[LTPropertyRes("Beschriftungsauswahl", Order = 38, Condition = "ShowLabellingProperties")]
		[TypeConverter(typeof(LabellingAutomaticTypeConverter))]
		public LabellingAutomatic LabellingAutomatic
		{
			get { return m_labellingAutomatic; }
			set
			{
				if (value == this.LabellingAutomatic)
					return;

				RaisePropertyChangingEvent("LabellingAutomatic");
				m_labellingAutomatic = value;
				RaisePropertyChangedEvent("LabellingAutomatic");
			}
		}

		/// <summary>
		/// LabelAll always labels. Otherwise a full circle is labelled, a zero sweep or zero radius
		/// is not, and any other sector needs an area above five squared font sizes. Example: font
		/// 10 → 500; radius 50, sweep 30 → about 654, labelled; sweep 20 → about 436, not labelled.
		/// </summary>
		protected bool ShallDrawSegmentLabel(float fSweep, float fRadius)
		{
			if (m_labellingAutomatic == LabellingAutomatic.LabelAll)
				return true;

			float fLeftOver = Font.Size;
			// Leserichtung horizontal
			if (fSweep == 360)
				return true;
			else if (fSweep == 0)
				return false;
			else if (fRadius == 0) //Kreis noch nicht init.
				return false;

			float fMinFeld1 = (fLeftOver) * (fLeftOver) * 5;
			float fField = (float)Math.PI * fRadius * fRadius * (fSweep / 360f);
			if (fMinFeld1 < fField)
				return true;

			return false;
		}

		/// <summary>
		/// Mirrors ShowLabellingProperties from the base for the attribute condition.
		/// </summary>
		public int ShowPieLabellingPosition => this.ShowLabellingProperties;

		private PieLabellingPosition m_labellingPosition;
		[CategoryRes("Datenbeschriftung", 2)]
		[LTPropertyRes("Beschriftungsposition", Order = 39, Condition = nameof(ShowPieLabellingPosition))]
		[TypeConverter(typeof(PieLabellingPositionTypeConverter))]
		public PieLabellingPosition PieLabellingPosition
		{
			get { return m_labellingPosition; }
			set
			{
				if (value == this.PieLabellingPosition)
					return;

				RaisePropertyChangingEvent("PieLabellingPosition");
				m_labellingPosition = value;
				RaisePropertyChangedEvent("PieLabellingPosition");
			}
		}

		/// <summary>
		/// Dead zone for the sine and cosine below: components within ±0.087 keep centred
		/// alignment.
		/// </summary>
		private const double AlignmentChange = 0.087;
		/// <summary>
		/// One instance reused by every call; callers get the same object back, and the next call
		/// changes it.
		/// </summary>
		private StringFormat m_sf = new StringFormat();

		/// <summary>
		/// SegmentCantered returns centred alignment both ways. For Outside the mid angle is
		/// mirrored to 360 - angle; its cosine sets LineAlignment (Near above 0.087, Far below
		/// -0.087) and its sine sets Alignment (Near below -0.087, Far above 0.087). Example: mid
		/// 90 → 270 → sin -1, cos 0 → Alignment Near, LineAlignment Center.
		/// </summary>
		protected virtual StringFormat GetLabelStringFormat(int nChartPart, float fSegmentAngleWidth, float fSegmentMidAngle)
		{
			m_sf.Alignment = StringAlignment.Center;
			m_sf.LineAlignment = StringAlignment.Center;

			if (PieLabellingPosition == PieLabellingPosition.SegmentCantered)
			{
				return m_sf;
			}
			
			//mathematisch positive Ausrichtung des Winkels:
			fSegmentMidAngle = 360f - fSegmentMidAngle;

			double degSin = fSegmentMidAngle * Math.PI / 180;
			double sin = Math.Sin(degSin);
			double cos = Math.Cos(degSin);

			if (cos > AlignmentChange)
			{
				//y Achse oben
				m_sf.LineAlignment = StringAlignment.Near;
			}
			else if (cos < -AlignmentChange)
			{
				//y: bei 180 Grad
				m_sf.LineAlignment = StringAlignment.Far;
			}

			if (sin < -AlignmentChange)
			{
				//x Achse links
				m_sf.Alignment = StringAlignment.Near;
			}
			else if (sin > AlignmentChange)
			{
				m_sf.Alignment = StringAlignment.Far;
			}

			return m_sf;
		}
	}

	/// <summary>
	/// Pairs enum values with display texts by position, so the two arrays must keep the same
	/// length and order.
	/// </summary>
	public class LabellingAutomaticTypeConverter : KlartextTypeConverter
	{
		public LabellingAutomaticTypeConverter() :
			base(new object[] { LabellingAutomatic.LabelIfPossible, LabellingAutomatic.LabelAll },
				  new string[] { Charts.LabelIfPossible, Charts.LabelAll })
		{
		}
	}

	public class PieLabellingPositionTypeConverter : KlartextTypeConverter
	{
		public PieLabellingPositionTypeConverter() :
			base(new object[] { PieLabellingPosition.SegmentCantered, PieLabellingPosition.Outside },
				  new string[] { Charts.ImSegment, Charts.Ausserhalb })
		{
		}
	}

	/// <summary>
	/// Shows the stored start angle minus 90 with a clock-hour suffix and adds 90 back when parsing
	/// text.
	/// </summary>
	public class StartwinkelTypeConverter : SingleConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// These are raw stored values; shown through ConvertTo, 0 appears as -90°.
			return new StandardValuesCollection(new float[] { 0, 90, 180, 270 });
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (!(value is string))
				return base.ConvertFrom(context, culture, value);

			// Text before the first '°' is parsed by float.Parse under the current culture; "0°"
			// stores 90.
			float n = Parse((string)value);
			return n + 90;
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (!(value is float) || destinationType != typeof(string))
				return base.ConvertTo(context, culture, value, destinationType);

			float f = ((float)value) - 90;
			return Format(f);
		}

		private string Format(float f)
		{
			string strUhr = string.Empty;
			// Maps degrees to a clock hour: 0 → 12, 90 → (3 + 12) % 12 = 3, -90 → 9. 45 gives 1.5,
			// which is not whole, so no suffix is added.
			double res = f == 0 ? 12 : ((f * 12d) / 360 + 12) % 12;
			if (res == Math.Ceiling(res))
				strUhr = string.Format(" ({0} {1})", (int)res, Charts.Uhr);

			return string.Format("{0}°{1}", f, strUhr);
		}

		private float Parse(string s)
		{
			string sNoDeg = s.Split('°')[0];
			float f = float.Parse(sNoDeg);
			return f;
		}
	}

	public class ChartLabellingModeTypeConverter : FlagsKlartextTypeConverter
	{
		public ChartLabellingModeTypeConverter()
			: base(typeof(ChartLabellingMode),
				new object[] { ChartLabellingMode.NoLabels, ChartLabellingMode.Value, ChartLabellingMode.Percent, ChartLabellingMode.Description },
				new string[] { Charts.KeineBeschriftung, Charts.Wert, Charts.Prozente, Charts.Bezeichnung }, true)
		{
		}
	}
}
