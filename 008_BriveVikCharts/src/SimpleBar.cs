/*
 * Draws a column chart whose bars grow from a baseline set by NullValue. BarCutMode can hide bars
 * on one side of that baseline, and SkipBar drops null values or non-positive log-scaled values
 * entirely. PaintChart measures the tallest rise and deepest fall and places the baseline so the
 * bars fit the bounds. It then draws the bars in a rotated, possibly bitmap-backed graphics
 * object, followed by the labels and the baseline. GetPseudoValueForSizeCalculation gives the
 * value span used for sizing. BarSpace, NullValue, BarCutMode and SkipNonValueBars are stored as
 * XML attributes ahead of the base class's data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriveVik.Common.PropertyGrid;
using BriveVik.Charts.Internal;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Data.Aggregation;

namespace BriveVik.Charts
{
	[DefaultResourceClass(typeof (Charts))]
	public class SimpleBar : BaseBar
	{
		/// <summary>
		/// Provides the xaml-definition to create the icon for this type.
		/// </summary>
		/// <returns></returns>
		public static string GetTypeIconXamlDef()
		{
			return Charts.SaeulendiagrammeXaml;
		}

		/// <summary>
		/// Provides the icon for this type.
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		public static IImage GetTypeIcon(IconProviderArgs args)
		{
			return XamlImageCache.Instance.GetBitmap(typeof(SimpleBar).FullName, GetTypeIconXamlDef(),
				args.Size, args.BackColor);
		}

		static SimpleBar()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof (SimpleBar));
			TypeIconProviders.Register(typeof(SimpleBar), args => GetTypeIcon(args));
		}

		/// <summary>
		/// Gap between neighbouring bars; half of it, but at least half of m_fBreite, is also left
		/// as a margin at both outer ends.
		/// </summary>
		protected float m_fAbstand = AssemblyGlobalProperties.DefaultBarSpace;
		/// <summary>
		/// Baseline value that GetNormalizedValue subtracts from every value.
		/// </summary>
		protected double m_fNull;
		protected BarCutModes m_bcm;
		private bool m_bSkipNonValueBars;


		public SimpleBar()
		{
		}

		/// <summary>
		/// Returns the height range the bars need, in normalised units; empty data gives 1. Min is
		/// clamped to at most 0 and max to at least 0, since bars start at the baseline, and the
		/// cut modes then drop the cut side. Data from 3 to 10 with NullValue 5 gives -2 and 5, of
		/// opposite signs, so 7. Data from 2 to 10 with NullValue 0 gives 0 and 10; Math.Sign(0) is
		/// not -1, so the larger magnitude 10 is returned.
		/// </summary>
		protected override double GetPseudoValueForSizeCalculation(double?[] daten)
		{
			IEnumerable<double> data = daten.ToDoubles();
			if (data.Count() == 0) return 1;
			double fMin = Minimum.CalcMinimum(data).ToDouble();
			double fMax = Maximum.CalcMaximum(data).ToDouble();
			fMin = GetNormalizedValue(fMin);
			fMin = Math.Min(fMin, 0);
			fMax = GetNormalizedValue(fMax);
			fMax = Math.Max(fMax, 0);
			if (BarCutMode == BarCutModes.CutAboveBaseLine)
			{
				fMax = Math.Min(fMax, 0);
			}
			if (BarCutMode == BarCutModes.CutBelowBaseLine)
			{
				fMin = Math.Max(fMin, 0);
			}
			bool bMinMaxOfOppositeSigns = (Math.Sign(fMin) == -Math.Sign(fMax));
			if (bMinMaxOfOppositeSigns)
			{
				return (fMax - fMin);
			}
			else
			{
				return Math.Max(Math.Abs(fMin), Math.Abs(fMax));
			}
		}

		/// <summary>
		/// Returns the Property for the Caption to be displayed in the GUI
		/// </summary>
		public static string Caption
		{
			get { return Charts.SaeulendiagrammeEinfach; }
		}


		/// <summary>
		/// Gets or sets the distance between two bars
		/// </summary>
        [CategoryRes("Darstellung", 4)]
        [LTPropertyRes("Abstand", Order = 6)]
		[System.ComponentModel.TypeConverter(typeof (SizeFloatConverterCm))]
		public float BarSpace
		{
			get { return this.m_fAbstand; }
			set
			{
				if (this.m_fAbstand == value) return;
				this.RaisePropertyChangingEvent("BarSpace");
				this.m_fAbstand = value;
				this.RaisePropertyChangedEvent("BarSpace");
			}
		}

		public double NullValue
		{
			get { return this.m_fNull; }
			set
			{
				if (this.m_fNull == value) return;
				this.RaisePropertyChangingEvent("NullValue");
				this.m_fNull = value;
				this.RaisePropertyChangedEvent("NullValue");
				// Unlike BarSpace, this also raises the size-relevant change, since the value
				// feeds GetPseudoValueForSizeCalculation; BarCutMode does the same.
				this.RaiseSizeRelevantValueChanged();
			}
		}

		protected override double GetNormalizedValue(double d)
		{
			return d - this.m_fNull;
		}

		public BarCutModes BarCutMode
		{
			get { return this.m_bcm; }
			set
			{
				if (this.m_bcm == value) return;
				this.RaisePropertyChangingEvent("BarCutMode");
				this.m_bcm = value;
				this.RaisePropertyChangedEvent("BarCutMode");
				this.RaiseSizeRelevantValueChanged();
			}
		}

		/// <summary>
		/// Derived classes return false to make EnumChartPartIndices yield chart parts from last to
		/// first.
		/// </summary>
		protected virtual bool DrawLeftToRight
		{
			get { return true; }
		}

        /// <summary>
        /// Gets or Sets whether missing values (resulting in nulls) should show up as empty space or whether
        /// they should not be shown at all.
        /// </summary>
        [CategoryRes("Darstellung", 4)]
        [LTPropertyRes("BalkenOhneDaten", Order = 18)]
        [System.ComponentModel.TypeConverter(typeof(SkipNonValueBarsConverter))]
        public bool SkipNonValueBars
        {
            get { return this.m_bSkipNonValueBars; }
            set
            {
                if (this.m_bSkipNonValueBars == value) return;
                this.RaisePropertyChangingEvent("SkipNonValueBars");
                this.m_bSkipNonValueBars = value;
                this.RaisePropertyChangedEvent("SkipNonValueBars");
            }
        }

	    private IEnumerable<int> EnumChartPartIndices()
	    {
	        if (this.DrawLeftToRight)
	        {
                for (int i = 0; i < this.PartCount; i++)
                    yield return i;
	        }
	        else
	        {
                for (int i = this.PartCount - 1; i >= 0; i--)
                    yield return i;
            }
        }

	    /// <summary>
	    /// Works on the normalised value, so a value exactly on the baseline is never hidden;
	    /// hidden bars still keep their slot in PaintChart.
	    /// </summary>
	    protected override bool HideBar(double value)
	    {
	        var fNormalizedValue = this.GetNormalizedValue(value);
	        if ((this.BarCutMode == BarCutModes.CutBelowBaseLine)
	            && fNormalizedValue < 0)
	        {
	            return true;
	        }
	        if ((this.BarCutMode == BarCutModes.CutAboveBaseLine)
	            && fNormalizedValue > 0)
            {
                return true;
	        }
            return false;
	    }

        /// <summary>
        /// Skipped bars get no slot at all. A value of zero or below cannot be shown on a Log10
        /// scale, and a null value is skipped only when SkipNonValueBars is set; otherwise it
        /// leaves a gap.
        /// </summary>
        protected bool SkipBar(double? value)
        {
            if (value.HasValue)
            {
                if (this.ValueScalingOp == ValueScalingOps.Log10)
                {
                    if (value.Value <= 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            return this.SkipNonValueBars;
        }

	    /// <summary>
		/// Paints the actual Chart
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ptCenter"></param>
		/// <param name="data"></param>
		/// <param name="paintArgs"></param>
		/// <returns></returns>
		protected override RectangleF PaintChart(
			IGraphics g, PointF ptCenter, double?[] data, PaintChartDrawArgs paintArgs)
		{
			// Nothing is drawn unless the data has exactly one entry per chart part.
			if (this.PartCount == 0) return RectangleF.Empty;
			if (data.Length != this.PartCount)
			{
				return RectangleF.Empty;
			}
            float fSize = this.GetChartSize(data);
			int partCount = this.PartCount;
			// partCount ends up as the number of slots that remain once skipped bars are removed.
			for (int i = 0; i < this.PartCount; i++)
			{
				if (this.SkipBar(data[i]))
				{
					partCount--;
				}
			}
			// Outer margin at each end: for three bars of width 10 with spacing 4, the margin is
			// max(5, 2) = 5 and the total width is 30 + 8 + 10 = 48.
			float fBarAbstand = this.m_fAbstand * 0.5f;
			fBarAbstand = Math.Max(this.m_fBreite * 0.5f, fBarAbstand);
			float fTotalWidth = partCount * this.m_fBreite +
			                    (partCount - 1) * this.m_fAbstand + 2.0f * fBarAbstand;
			if (CheckAllNull(data)) return RectangleF.Empty;

			Pen actualPen = GetRealPen(this.BorderPen, paintArgs);

		    float actualWidth = this.m_fBreite;
			float fWachstum = 0.0f;
			float fFall = 0.0f;

		    // dblSum adds raw value magnitudes for the value threshold. The pass below finds the
		    // tallest bar above the baseline (fWachstum) and the deepest below it; fFall then
		    // becomes the total height both need together.
		    double dblSum = 0;

            // first determine fWachstum and fFall
            for (int runner = 0; runner < this.PartCount; runner++)
            {
                if (this.SkipBar(data[runner]) || !data[runner].HasValue)
                {
                    continue;
                }
                var d = data[runner].ToDouble();
                if (this.HideBar(d)) continue;
                double dValue = this.ScaleValue(this.GetNormalizedValue(d));
                float fHeight = (float)(dValue*this.ReferenceSize/this.ReferenceValue);
                if (fHeight > 0.0f)
                {
                    fWachstum = Math.Max(fWachstum, fHeight);
                }
                else
                {
                    fFall = Math.Max(fFall, Math.Abs(fHeight));
                }
                dblSum += Math.Abs(d);
            }
	        fFall = fWachstum + fFall;

            if ((ThresholdMode == ThresholdMode.ThresholdValue) 
                && (dblSum < Threshold))
            {
                return RectangleF.Empty;
            }

            if ((ThresholdMode == ThresholdMode.ThresholdSize)
                && fFall < Threshold)
            {
                return RectangleF.Empty;
            }

            // fWachstumratio is the share of the total height above the baseline, and fHalf is how
            // far the baseline lies below the centre. With 30 up and 10 down, fFall is 40, the
            // ratio 0.75 and fHalf 10, so the tallest bar ends 20 above the centre, at the top of
            // the bounds.
            float fWachstumratio = 1.0f;
			if (fFall != 0.0f)
			{
				fWachstumratio = (float) fWachstum/(float) fFall;
			}
			float fHalf = (fWachstumratio - 0.5f)*fFall;

            PointF originalCenter = ptCenter;
            // CenterOnNullline moves the layout centre up by fHalf so the baseline falls on the
            // original centre line; the bounds move with it.
            if (this.VerticalCenter == VerticalCenterOptions.CenterOnNullline)
            {
                ptCenter.Y -= fHalf;
            }
            RectangleF realBounds = new RectangleF(ptCenter.X - fTotalWidth/2,
                ptCenter.Y - fFall/2,
                fTotalWidth, fFall);

            // A null graphics asks only for the rotated bounds.
            if (g == null)
            {
                return
                    Rotation.RotateBounds(realBounds, this.Orientation.GetAngle(),
                        originalCenter);
            }
			// rectangle for y displacement
            float iposx = ptCenter.X - fTotalWidth / 2;
            float iposy = ptCenter.Y + fHalf;

            // need rotation
		    var rotationAngle = this.Orientation.GetAngle();
            Rotation rotation = new Rotation(rotationAngle);
		    IGraphics actualGraphics = g;
		    // The drawing is rotated around the original centre, so everything below is laid out
		    // unrotated; EndRotation undoes it at the end.
		    rotation.StartRotation(actualGraphics, originalCenter);

		    // Label points are kept per chart part and drawn after the bitmap drawing ends, so
		    // bars painted later cannot cover them.
		    PointF?[] ptLabels = new PointF?[PartCount];
			float left = ptCenter.X - fTotalWidth/2 + fBarAbstand;
			// Each slot advances by spacing plus width, also for hidden and null bars, which keep
			// their gap.
			float fBarStep = this.m_fAbstand + this.m_fBreite;
			RectangleF rect = new RectangleF(left, iposy, actualWidth,
				0.0f); // y is start point for column

            var bmpDrawing = new BitmapDrawing();
            actualGraphics = bmpDrawing.Begin(actualGraphics, realBounds, this.ShouldDrawInBitmap(g, paintArgs));

            ChartPartSorter sorter = new ChartPartSorter(data, this.ChartPartSortMode);

            // Bars are walked in EnumChartPartIndices order, and the sorter maps each position to
            // the chart part drawn there.
            foreach (var runner in this.EnumChartPartIndices())
			{
			    int actualChartPart = sorter[runner];
                if (this.SkipBar(data[actualChartPart]))
                {
                    continue;
                }

				var d = data[actualChartPart].ToDouble();
                if (this.HideBar(d) || (!data[actualChartPart].HasValue))
                {
					rect.Offset(fBarStep, 0);
					continue;
				}
                double dValue = this.GetNormalizedValue(d);
                dValue = this.ScaleValue(dValue);
                // Height scales the normalised value by ReferenceSize over ReferenceValue;
                // negating it makes positive values grow upward from iposy, since screen y grows
                // downward.
                rect.Height = (float) (dValue*this.ReferenceSize/this.ReferenceValue);
                rect.Height = rect.Height*(-1); // height direction is inverse
				rect.Y = iposy;
				rect = rect.GetNormalized();
				ChartPart cp = this.ChartParts[actualChartPart];
			    Brush brush = GetRealBrush(cp.Brush, paintArgs);
                brush = PrepareForBarFill(brush, rect);
				using (var prep = new PrepareBrushInplaceScope(brush))
				{
                    prep.PrepareForDrawing(actualGraphics, rect);
                    actualGraphics.FillRectangle(prep.Brush, rect);
				}
				PaintSchattierung(actualGraphics, paintArgs, rect);

				actualGraphics.DrawRectangle(actualPen,
					rect.X, rect.Y, rect.Width, rect.Height);
				// just save the drawing position for now
				ptLabels[actualChartPart] = new PointF(rect.GetCenter().X, rect.Top);
				rect.Offset(fBarStep, 0);
			}
			// end of for
			actualGraphics = bmpDrawing.End();
		    // Labels go to the graphics passed in, after all bars, in chart part order.
		    for (int runner = 0; runner < PartCount; runner++)
		    {
		        if (ptLabels[runner] != null)
		        {
                    this.DrawBarLabel(runner, g, ptLabels[runner].Value, data, paintArgs);
                }
		    }
			// nullline
			actualGraphics.DrawLine(actualPen, // xPer-Achse
				ptCenter.X - fTotalWidth/2, iposy,
				ptCenter.X + fTotalWidth/2, iposy);
		    // When every drawn bar sits on the baseline the height is zero, so the height from
		    // Get0SizeRect is used before rotating the bounds.
		    if (realBounds.Height == 0)
		    {
		        var s = this.Get0SizeRect(actualGraphics, ptCenter);
		        realBounds.Height = s.Height;
		    }
            // The bounds are rotated to match the drawing before EndRotation restores the
            // graphics.
            realBounds = rotation.RotateBounds(realBounds);
            rotation.EndRotation(actualGraphics);
            return realBounds;
        }

		/// <summary>
		/// CutBelowBaseLine hides bars below the baseline and CutAboveBaseLine hides those above
		/// it; NoCut shows both.
		/// </summary>
		public enum BarCutModes
		{
			NoCut,
			CutBelowBaseLine,
			CutAboveBaseLine
		}

		/// <summary>
		/// Pairs each BarCutModes value with its display text, in enum order.
		/// </summary>
		public class BarCutModesConverter : KlartextTypeConverter
		{
			public BarCutModesConverter()
				: base(new object[]
					{
						BarCutModes.NoCut, BarCutModes.CutBelowBaseLine,
						BarCutModes.CutAboveBaseLine
					},
				       new string[]
					       {Charts.BarCutModes_NoCut, Charts.BarCutModes_CutBelowBaseLine, Charts.BarCutModes_CutAboveBaseLine})
			{
			}
		}

        /// <summary>
        /// Shows SkipNonValueBars in the property grid with two resource texts instead of true and
        /// false.
        /// </summary>
        public class SkipNonValueBarsConverter : BoolTypeConverter
        {
            public SkipNonValueBarsConverter()
                : base(Charts.LueckenAuffuellen, Charts.LueckenLassen)
            {
            }
        }

        /// <summary>
        /// Scales the bar spacing along with the sizes handled by the base class.
        /// </summary>
        public override void ScaleSizes(double faktor)
        {
            base.ScaleSizes(faktor);
            this.BarSpace = (float) (this.BarSpace*faktor);
        }

        /// <summary>
        /// Attributes are read before ReadElements passes the reader on to the base class; the
        /// current field value is passed as the default for each.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
            m_fAbstand = h.GetAttribute("Abstand", m_fAbstand);
            m_fNull = h.GetAttribute("NullLinie", m_fNull);
            m_bcm = h.GetEnumValue("BarCutMode", m_bcm);
            m_bSkipNonValueBars = h.GetAttribute("SkipNonValueBars", m_bSkipNonValueBars);
            h.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// Writes the same attribute names that ReadXml reads, before the base class content.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
            h.WriteAttributeString("Abstand", m_fAbstand);
            h.WriteAttributeString("NullLinie", m_fNull);
            h.WriteEnumValue<BarCutModes>("BarCutMode", m_bcm);
            h.WriteAttributeString("SkipNonValueBars", m_bSkipNonValueBars);
            h.WriteBaseClass(base.WriteXml);
        }
	}
}
