/*
 * Draws one stacked bar per data row: positive values are stacked from the top down to a zero
 * line, and negative values continue below it, each in the order set by ChartPartSortMode.
 * PaintChart first measures the total height from the scaled values and optionally shifts the bar
 * so the zero line sits on the given centre. Without graphics it returns rotated bounds and draws
 * nothing. Otherwise it draws inside a rotation about the original centre and a buffered bitmap,
 * then adds labels and the zero line. Sizing uses the sum of the values, and XML adds nothing
 * beyond the base class.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Classify;

using BriveVik.Data.Aggregation;
using BriveVik.Charts.Internal;

using BriveVik.Drawing;


namespace BriveVik.Charts
{
    [DefaultResourceClass(typeof(BriveVik.Charts.Charts))]
    public class StackedBar : BaseBar
    {
        #region Overrides

        public static new string GetTypeIconXamlDef()
        {
            return Charts.BalkendiagrammeGestapeltXaml;
        }

        public static IImage GetTypeIcon(IconProviderArgs args)
        {
            return XamlImageCache.Instance.GetBitmap(typeof(StackedBar).FullName, GetTypeIconXamlDef(), args.Size, args.BackColor);
        }

        static StackedBar()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(StackedBar));

            TypeIconProviders.Register(typeof(StackedBar), a => GetTypeIcon(a));
        }

        public static new string Caption { get { return Charts.SaeulendiagrammeGestapelt; } }

        /// <summary>
        /// Sizing works from the summed values, which matches GetPseudoValueForSizeCalculation
        /// below.
        /// </summary>
        public override BaseOneDimChart.CalcSizeMode ChartCalcSizeMode
        {
            get
            {
                return BaseOneDimChart.CalcSizeMode.Sum;
            }
        }

        #endregion


        protected override double GetPseudoValueForSizeCalculation(double?[] daten)
        {
            //Gestapelt kommen alle Daten zum Tragen für die Größenberechnung.

            IEnumerable<double> afoundDoubles = daten.ToDoubles();

            //negativ wird behandelt, darum abstand aus
            double dblSum = Sum.CalcSum(afoundDoubles).ToDouble();

            return dblSum;
        }

        protected override RectangleF PaintChart(IGraphics g, PointF ptCenter,
            double?[] data, PaintChartDrawArgs paintArgs)
        {
            if (CheckAllNull(data))
            {
                return RectangleF.Empty;
            }

            // A row whose length differs from PartCount is not drawn, because the loops below
            // index data and ChartParts by part position.
            if (data.Length != PartCount)
            {
                return RectangleF.Empty;
            }

            if (ThresholdMode == ThresholdMode.ThresholdValue)
            {
                if (GetSumme(data) < Threshold)
                {
                    return RectangleF.Empty;
                }
            }

            #region Festlegen der Skalierung und Ausrichtung

            //Die Hauptgröße ist die Breite
            float fBreiteHaupt = m_fBreite;
            float fBreiteHauptLeft = ptCenter.X - fBreiteHaupt / 2;

            float fHoeheHaupt = 0;
            float fHoeheAbstand = 0;

            //Hier bitte auch die Summe der negativen Felder beachten

            #region Gesamthöhe = Summe aller Teilhöhen


            for (int nIdx = 0; nIdx < PartCount; nIdx++)
            {
                //Skalierung durchführen
                double dblVal = ScaleValue(data[nIdx].ToDouble());                

                //negativ muß beachtet werden auch die Höhe wird angepasst
                if (data[nIdx] >= 0)
                {
                    // Heights are proportional: a scaled value equal to ReferenceValue yields
                    // ReferenceSize. Negative values add their magnitude to fHoeheAbstand instead.
                    fHoeheHaupt += (float)(dblVal / ReferenceValue * ReferenceSize);
                }
                else
                {
                    fHoeheAbstand += (float)(Math.Abs(dblVal) / ReferenceValue * ReferenceSize);
                }
            }

            float fHoeheGes = fHoeheHaupt + fHoeheAbstand;

            #endregion

            #region Schwellwert der Gesamtgröße wird geprüft

            if (ThresholdMode == ThresholdMode.ThresholdSize)
            {
                //Schwellwert für gesamt
                if (fHoeheGes < Threshold)
                {
                    return RectangleF.Empty;
                }
            }

            #endregion

            // The positive share of the total height, so the bar shifts until the zero line lies on
            // the given centre.
            float fCenter = fHoeheGes > 0 ? fHoeheHaupt / fHoeheGes : 0.5f;
            // Example: a positive height of 60 and a negative height of 20 give a total of 80, a
            // share of 0.75 and an offset of 20. The centre moves up 20, so the bar top lies 60
            // above the original centre and the zero line falls exactly on it.
            float fCenteroffset = (fCenter - 0.5f) * fHoeheGes;
            // The unshifted centre is kept as the rotation pivot for drawing and for the returned
            // bounds.
            PointF ptTrueCenter = ptCenter;
            if (this.VerticalCenter == VerticalCenterOptions.CenterOnNullline)
            {
                ptCenter.Y = ptCenter.Y - fCenteroffset;
            }

            RectangleF rectBars =
                new RectangleF(ptCenter.X - fBreiteHaupt / 2, ptCenter.Y - fHoeheGes / 2, fBreiteHaupt, fHoeheGes);

            if (g == null)
            {
                // Without graphics only the bounds are wanted, rotated by the orientation angle
                // about the original centre.
                return Rotation.RotateBounds(rectBars, Orientation.GetAngle(),
                    ptTrueCenter);
            }

            #endregion

            #region GDI+ Initialsierung

            Pen pPen = GetRealPen(BorderPen, paintArgs);

            //Richtung bestimmen
            Rotation r = new Rotation(Orientation.GetAngle());
            IGraphics g1 = g;
            
            // All drawing up to EndRotation happens in coordinates rotated about the original
            // centre, so the layout code below only works along the Y axis.
            r.StartRotation(g1, ptTrueCenter);

            #endregion
                       
            PointF[] coordinates = new PointF[PartCount];
            //Start des XOffsets

            float fYTop = ptCenter.Y - fHoeheGes / 2;
            //Kennlinie einzeichnen
            float fKennlinie = 0;
            float fFontHalbFontSize = Font.Size / 2;

            #region Bitmap

            var bufferedDrawing =
                new BitmapDrawing();

            // Segments are drawn on g2, which may be a bitmap buffer over rectBars when
            // ShouldDrawInBitmap says so; End returns the graphics that drawing continues on.
            var g2 = bufferedDrawing.Begin(g1, rectBars, ShouldDrawInBitmap(g, paintArgs));

            #endregion

            #region Zeichnungsteil mit definierter Reihenfolge

            var ordering = new ChartPartSorter(data, ChartPartSortMode);

            //Zuerst immer vom positiv aus zeichnen
            for (int nSign = 1; nSign >= -1; nSign -= 2)
            {
                #region Positiven Teil vom NullLine malen

                // The outer loop runs twice, first for the positive sign and then for the negative
                // one, so negative segments continue below the positive stack. A value that scales
                // to zero has sign 0 and is drawn in neither pass.
                for (int nIdx = 0; nIdx < PartCount; nIdx++)
                {
                    int nInDataPos = ordering[nIdx];
                    if (!data[nInDataPos].HasValue)
                    {
                        continue;
                    }

                    double dblDatum = ScaleValue(data[nInDataPos].Value);
                    if (Math.Sign(dblDatum) != nSign)
                    {
                        continue;
                    }

                    float fHoeheSingle = (float)(Math.Abs(dblDatum / ReferenceValue) * ReferenceSize);

                    ChartPart charpart = ChartParts[nInDataPos];

                    Brush brush = GetRealBrush(charpart.Brush, paintArgs);

                    using (var scope = new PrepareBrushInplaceScope(brush))
                    {
                        scope.PrepareForDrawing(g2, rectBars);

                        g2.FillRectangle(scope.Brush
                            , fBreiteHauptLeft, fYTop, fBreiteHaupt, fHoeheSingle);
                    }

                    PaintSchattierung(g2, paintArgs,
                        new RectangleF(fBreiteHauptLeft, fYTop, fBreiteHaupt, fHoeheSingle));

                    g2.DrawRectangle(pPen, fBreiteHauptLeft, fYTop, fBreiteHaupt, fHoeheSingle);
                    // The point is stored by data position, not by draw position, so the label
                    // loop can index it directly; it marks the bottom centre of the segment.
                    coordinates[nInDataPos] = new PointF(ptCenter.X, fYTop + fHoeheSingle);
                    fYTop += fHoeheSingle;
                }

                if (nSign == 1)
                {
                    // After the positive pass, fYTop is the bottom of the positive stack, which is
                    // where the zero line is drawn.
                    fKennlinie = fYTop;
                }

                #endregion

            }


            g1 = bufferedDrawing.End();

            #endregion


            #region Beschriftung

            for (int nIdx = 0; nIdx < PartCount; nIdx++)
            {
                if (data[nIdx] != 0)
                {
                    DrawBarLabel(nIdx, g, coordinates[nIdx], data, paintArgs);
                }
            }

            #endregion

            #region Nulllinie im negativen Bereich

            fYTop -= fHoeheAbstand;

            // The zero line runs from one bar width left of the centre to one bar width right of
            // it, so it is twice as long as the bar is wide.
            g1.DrawLine(pPen, ptCenter.X - (fBreiteHaupt * 1 / 1), fKennlinie, ptCenter.X + (fBreiteHaupt * 1 / 1), fKennlinie);

            #endregion

            // A bar with no height, for example when all values are zero, takes its height from
            // the zero-size rectangle so the returned bounds are not flat.
            if (rectBars.Height == 0)
            {
                //Rechteck nehmen
                rectBars.Height = Get0SizeRect(g, ptCenter).Height;
            }

            rectBars = r.RotateBounds(rectBars);
            // This restores the graphics state set up by StartRotation, after the bounds have been
            // converted with the same rotation.
            r.EndRotation(g1);

            return rectBars;
        }

        #region Serialisierung

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // Reading and writing delegate entirely to the base class; this type stores no XML
            // elements of its own.
            helper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteBaseClass(base.WriteXml);
        }

        #endregion
    }
}
