/*
 * Draws a pie in which every data part gets an equal angular slice and each slice's radius scales
 * with that part's value relative to the largest value, then places one label per slice.
 * PaintChart first paints all slices into a possibly bitmap-backed graphics object, uniting each
 * slice rectangle into the returned bounds. After ending the bitmap drawing, a second pass over
 * the same sorted order draws the labels. GetPseudoValueForSizeCalculation and
 * GetChartSizeSampleMinMaxValues choose which data value stands for the chart's size. ReadXml
 * turns the stored start angle by 180 degrees when a marker attribute is absent, and WriteXml
 * always writes that marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriveVik.Common.PropertyGrid;
using BriveVik.Charts.Internal;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Data.Aggregation;

namespace BriveVik.Charts
{
	[DefaultResourceClass(typeof (Charts))]
	public class RadiusVariablePie : BasePie
	{
		/// <summary>
		/// Degrees-to-radians factor, used to turn the label mid angle into arguments for Math.Cos
		/// and Math.Sin.
		/// </summary>
		const float F = (float) (Math.PI / 180.0);

		/// <summary>
		/// Provides the xaml-definition to create the icon for this type.
		/// </summary>
		/// <returns></returns>
		public static string GetTypeIconXamlDef()
		{
			return Charts.KreisfluegeldiagrammeXaml;
		}

		/// <summary>
		/// Provides the icon for this type.
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		public static IImage GetTypeIcon(IconProviderArgs args)
		{
			return XamlImageCache.Instance.GetBitmap(typeof(RadiusVariablePie).FullName, GetTypeIconXamlDef(),
				args.Size, args.BackColor);
		}

		/// <summary>
		/// Registers the type with the property description provider and hooks GetTypeIcon into the
		/// icon provider registry.
		/// </summary>
		static RadiusVariablePie()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof (RadiusVariablePie));
			TypeIconProviders.Register(typeof(RadiusVariablePie), args => GetTypeIcon(args));
		}

		/// <summary>
		/// Returns the Property for the Caption to be displayed in the GUI
		/// </summary>
		public static string Caption
		{
			get { return Charts.Kreisfluegeldiagramme; }
		}

		protected override double GetPseudoValueForSizeCalculation(double?[] daten)
		{
			if (ChartSizeDataInputMode == ChartSizeDataInputModes.LastValueIsSizeValue)
			{
				return daten.ToDoubles().LastOrDefault();
			}
			double max = Maximum.CalcMaximum(daten).ToDouble();
			return max;
		}

		/// <summary>
		/// Paints the actual Chart
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ptCenter"></param>
		/// <param name="data"></param>
		/// <param name="paintArgs"></param>
		/// <returns></returns>
		protected override RectangleF PaintChart(IGraphics g, PointF ptCenter, double?[] data,
			PaintChartDrawArgs paintArgs)
		{
			// Returns an empty rectangle and draws nothing when every value is null, when the size
			// is not finite, or when a threshold mode rejects the chart; the size threshold is
			// checked before GetDataForChartParts narrows the data, the value threshold after.
			if (CheckAllNull(data)) return RectangleF.Empty;
			data = this.DoNegativeValueHandling(data);
			float size = GetChartSize(data);
			Pen pen = GetRealPen(BorderPen, paintArgs);
			if (!MathEx.IsFinite(size)) return RectangleF.Empty;
		    if ((ThresholdMode == ThresholdMode.ThresholdSize) && size < Threshold)
		    {
				return RectangleF.Empty;
			}
			// Angles start 180 degrees past m_StartAngle; the label pass resets to the same value
			// so labels line up with their slices.
			float angleRunner = m_StartAngle + 180;
			data = GetDataForChartParts(data);
			double max = Maximum.CalcMaximum(data).ToDouble();
		    if ((ThresholdMode == ThresholdMode.ThresholdValue) && max < Threshold)
		    {
				return RectangleF.Empty;
			}
            // With a largest value of zero every radius would be zero, so a placeholder pie is
            // painted instead.
            if (max == 0.0)
            {
                return this.Paint0Pie(g, ptCenter);
            }
            // rect drawing
            RectangleF rectBounds = new RectangleF(ptCenter, SizeF.Empty);
			// The bitmap area is the centre grown by size on each side, wide enough for a slice at
			// full size.
			rectBounds.Inflate(size, size);
			var bmpDrawing = new BitmapDrawing();
			IGraphics graphics = bmpDrawing.Begin(g, rectBounds, this.ShouldDrawInBitmap(g, paintArgs));
			RectangleF rectResult = RectangleF.Empty;
			// Every part gets the same sweep: with 4 parts each slice spans 90 degrees, and with
			// one part the sweep is a full 360.
			float anglePerPie = 360.0f / data.Length;
		    ChartPartSorter sorter = new ChartPartSorter(data, this.ChartPartSortMode);
			for (int runner = 0; runner < data.Length; runner++)
			{
				int actualChartPart = sorter[runner];
				double value = data[actualChartPart].ToDouble();
				// CalcSizeRaw maps the value against max and the full size under SizingModel; the
				// result is a diameter, hence the halving for the radius.
				float thisChartPieSize = BaseOneDimChart.CalcSizeRaw(value, this.SizingModel, max, size);
				float thisChartPieRadius = thisChartPieSize / 2;
				RectangleF rectEllipse = new RectangleF(ptCenter.X - thisChartPieRadius,
					ptCenter.Y - thisChartPieRadius, thisChartPieSize, thisChartPieSize);
				// The rectangle from PreparePieSegmentRect is used both for drawing and for the
				// bounds union, so the returned bounds match what is drawn.
				rectEllipse = PreparePieSegmentRect(actualChartPart, rectEllipse, angleRunner, anglePerPie);
			    // Slices with zero radius are not drawn, but their rectangle still joins the
			    // bounds and the angle still advances, keeping later slices in place.
			    if ((graphics != null) && (thisChartPieRadius > 0.0f))
			    {
					ChartPart cp = this.m_chartParts[actualChartPart];
					Brush brush = GetRealBrush(cp.Brush, paintArgs);
			        using (var prep = new PrepareBrushInplaceScope(brush))
			        {
                        prep.PrepareForDrawing(graphics, rectEllipse);
                        graphics.FillPie(prep.Brush, rectEllipse.X, rectEllipse.Y,
							rectEllipse.Width, rectEllipse.Height, angleRunner, anglePerPie);
					}
			        this.PaintSchattierung(graphics, paintArgs, rectEllipse, angleRunner, anglePerPie);
					// A single part in FullPieDisplayModes.Circle is outlined as a plain ellipse,
					// so no radial border line runs from the centre.
					if ((anglePerPie == 360.0f) && (this.FullPieDisplayMode == FullPieDisplayModes.Circle))
					{
						graphics.DrawEllipse(pen, rectEllipse.X,
							rectEllipse.Y, rectEllipse.Width, rectEllipse.Height);
					}
					else
					{
						graphics.DrawPie(pen, rectEllipse.X,
							rectEllipse.Y, rectEllipse.Width, rectEllipse.Height, angleRunner, anglePerPie);
					}
				}
				// next ring
				angleRunner += anglePerPie;
				// The first rectangle seeds the result, so the empty starting value is never part
				// of a union.
				if (rectResult.IsEmpty)
				{
					rectResult = rectEllipse;
				}
				else
				{
					rectResult = RectangleF.Union(rectResult, rectEllipse);
				}
			}
			// Labels are drawn on the graphics returned by End, after all slices, so they sit on
			// top; a null graphics means measuring only, and the bounds come back unlabelled.
			graphics = bmpDrawing.End();
			g = graphics;			
			// labels
			angleRunner = m_StartAngle + 180;

		    if (g == null) return rectResult;
		    for (int runner = 0; runner < data.Length; runner++)
		    {
		        int actualChartPart = sorter[runner];
		        double value = data[actualChartPart].ToDouble();
		        float thisChartPieSize = this.CalcSizeRaw(value);
		        float thisChartPieRadius = thisChartPieSize / 2;
		        float fMidAngle = angleRunner + anglePerPie / 2;
		        float thisChartPieDist = this.GetLabelOriginPercentDistance(thisChartPieRadius);
		        // In the single full-circle case the label goes to the centre.
		        if ((anglePerPie == 360.0f) && (this.FullPieDisplayMode == FullPieDisplayModes.Circle))
		        {
		            thisChartPieDist = 0;
		        }
		        if (this.ShallDrawSegmentLabel(anglePerPie, thisChartPieDist))
		        {
		            // The label origin lies on the slice's bisector: for a mid angle of 45 degrees
		            // and a distance of 30, both offsets are about 21.2.
		            PointF ptLabelOrigin = new PointF(ptCenter.X + (float) Math.Cos(fMidAngle*F)*thisChartPieDist,
		                ptCenter.Y + (float) Math.Sin(fMidAngle*F)*thisChartPieDist);
		            StringFormat format = GetLabelStringFormat(actualChartPart, anglePerPie, fMidAngle);
		            DrawLabel(actualChartPart, g, ptLabelOrigin, data, format.LineAlignment,
		                format.Alignment, paintArgs);
                }
		        angleRunner += anglePerPie;
		    }
            return rectResult;
		}

		/// <summary>
		/// Outside labels sit on the slice's rim; otherwise at two thirds of the radius, e.g. 19.8
		/// for a radius of 30.
		/// </summary>
		protected virtual float GetLabelOriginPercentDistance(float fRadius)
	    {
	        if (PieLabellingPosition == PieLabellingPosition.Outside)
	        {
	            return fRadius;
	        }
	        return fRadius * 0.66f;
	    }

		/// <summary>
		/// Calculates the minimal and the maximal values that will be used as the size indicators
		/// </summary>
		/// <returns></returns>
		public override BaseOneDimChart.ChartSizeSampleMinMaxValues GetChartSizeSampleMinMaxValues(double?[] daten)
		{
			BaseOneDimChart.ChartSizeSampleMinMaxValues result =
				new BaseOneDimChart.ChartSizeSampleMinMaxValues();

			// For empty data or in LastValueIsSizeValue mode, smallest and largest both take the
			// last value, which is 0 for empty data; otherwise they span the data's minimum and
			// maximum.
			IEnumerable<double> data = daten.ToDoubles();
			// for lastvalueissize the last value is used for both
			if ((data.Count() == 0) || (ChartSizeDataInputMode == ChartSizeDataInputModes.LastValueIsSizeValue))
			{
				result.SmallestChartValue = data.LastOrDefault();
				result.LargestChartValue = result.SmallestChartValue;
			}
			else
			{
				result.SmallestChartValue = Minimum.CalcMinimum(data).ToDouble();
				result.LargestChartValue = Maximum.CalcMaximum(data).ToDouble();
			}
			return result;
		}

		/// <summary>
		/// The marker attribute is read before ReadElements hands the reader to the base class.
		/// Without it the loaded start angle is turned by 180 degrees, so 270 becomes 90 and 90
		/// becomes 270.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
			bool bCorrect = h.GetAttribute("WrongStartAngleCorrected", false);
			h.ReadElements(base.ReadXml);
			if (!bCorrect)
			{
				this.m_StartAngle = (this.m_StartAngle + 180) % 360;
			}
		}

		/// <summary>
		/// Always writes the marker as true, so data written here is read back without the 180
		/// degree turn.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
			h.WriteAttributeString("WrongStartAngleCorrected", true);
			h.WriteBaseClass(base.WriteXml);
		}
	}
}
