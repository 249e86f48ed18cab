using System;
using System.Linq;

using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Classify;
using BriveVik.Common.Graphics.Transformation;

using BriveVik.Data.Aggregation;
using BriveVik.Charts.Internal;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;


namespace BriveVik.Charts
{
    [DefaultResourceClass(typeof(BriveVik.Charts.Charts))]
	public class SimplePie : BasePie
	{
		/// <summary>
		/// Degrees to radians, e.g. 90 * F is about 1.5708.
		/// </summary>
		private const float F = (float)(Math.PI / 180.0f); //Multiplier für Grad zu Bogenmaß (0,0174533)

        #region Overrides

        /// <summary>
        /// Hides the base member with new, so the icon depends on the static type the call is made
        /// through.
        /// </summary>
        public static new string GetTypeIconXamlDef()
        {
            return Charts.KreissektordiagrammeXaml;
        }

        public static IImage GetTypeIcon(IconProviderArgs args)
        {
            return XamlImageCache.Instance.GetBitmap(typeof(SimplePie).FullName, GetTypeIconXamlDef(), args.Size, args.BackColor);
        }

        static SimplePie()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(SimplePie));

            TypeIconProviders.Register(typeof(SimplePie), a => GetTypeIcon(a));
        }

        public static new string Caption { get { return Charts.Kreissektordiagramme; } }

        #endregion

        #region Breitenberechnung

        /// <summary>
        /// Ermittelt den zusätzlichen Freiraum in %
        /// für Segmentlabels im Verhältnis zum
        /// Durchmesser.
        /// </summary>
        protected virtual float GetLabelOriginPercentDistance(int nChartPart,
            float fSegmentAngleWidth, float fSegmentMidAngle)
        {
            if (PieLabellingPosition == PieLabellingPosition.Outside)
            {
                return
                    nChartPart == ExplodingSector ?
                        1f * ExplodeFactor : 1f;
            }
            
            // A full circle drawn as a plain circle puts its label at the centre.
            if (fSegmentAngleWidth == 360
                && FullPieDisplayMode == FullPieDisplayModes.Circle)
            {
                return 0;
            }

            float fPartialRadiusFactor;

            //Zunächst wird die Größe des Winkels relevant sein,
            //falls der Winkel kleine Winkel kleiner 90 ist.
            //Je kleiner der Winkel desto weiter mußss das Label nach außen
            //Am Rande also da, wo der Innenkreis ist,
            //außen auf dem Außenradius.
            fPartialRadiusFactor = (Math.Max(0, 90 - fSegmentAngleWidth)) / 90;

            //Die Position kann auch durch den Sinus bestimmt sein                    
            //z. B.90, 270
            float fSinFactor = (float)Math.Abs(Math.Sin((double)(fSegmentMidAngle * Math.PI / 180)));

            //Auch hier gilt der höherwertige Faktor
            fPartialRadiusFactor = Math.Max(fPartialRadiusFactor, fSinFactor);

            // A segment covering the whole pie overrides both factors and uses 0.5, giving 0.45 +
            // 0.15 = 0.6.
            if (fSegmentAngleWidth == 360)
            {
                fPartialRadiusFactor = 0.5f;
            }

            if (nChartPart == ExplodingSector)
            {
                fPartialRadiusFactor *= ExplodeFactor;
            }
            
            //Die Mitte ist in der Mitte, daher 45%
            //30 Prozent bis zur Segmentgrenze kommen dann noch hinzu,
            //den Rest zwischen Segmentgrenze und Line bzw. äußerem Kreis
            //nimmt dann das PartialFactor ein.
            return 0.45f + fPartialRadiusFactor * 0.3f;
        }

        #endregion

        
        protected virtual void AfterDrawPie(IGraphics g)
        {
        }

        protected virtual void BeforeDrawPie(IGraphics g)
        {
        }
        /// <summary>
        /// When g is null it only measures and returns the bounding square. Otherwise it paints in
        /// two passes, segments first and then labels, so that no label is covered by a later
        /// segment.
        /// </summary>
        protected override RectangleF PaintChart(IGraphics g, PointF ptCenter,
            double?[] data, PaintChartDrawArgs paintArgs)
        {
            if (CheckAllNull(data))
            {
                return RectangleF.Empty;
            }

            double?[] adjustedData = DoNegativeValueHandling(data);
                        
            //Da der Kreis an jeder Stelle gleichberechtigt ist, müssen hier nur die 
            //Breite und Höhe der Rechtecke festgelegt werden.

            //Das Beste wird sein hier zunächst aus den Daten
            //die Größe des Kreises zu ermitteln.

            float fCircleDiameter = GetChartSize(adjustedData);

            // Guards against NaN or infinite sizes from scaling before any rectangle is built.
            if (!MathEx.IsFinite(fCircleDiameter))
            {
                return RectangleF.Empty;
            }

            // A zero diameter still gets a placeholder pie so the position stays visible.
            if (fCircleDiameter == 0)
            {
                return Paint0Pie(g, ptCenter);
            }

            //Interessant wird der Rest.
            RectangleF rect =
                    new RectangleF(ptCenter.X - fCircleDiameter / 2, ptCenter.Y - fCircleDiameter / 2, fCircleDiameter, fCircleDiameter);
            // Measuring call: it returns before the threshold checks and before
            // GetDataForChartParts, so the measured size can be non-empty for a pie that would not
            // be painted.
            if (g == null)
            {
                return rect;
            }

            if (this.ThresholdMode == ThresholdMode.ThresholdSize)
            {
                //Schwellwert für gesamt
                if (rect.Width < Threshold)
                {
                    return RectangleF.Empty;
                }
            }



            Pen pPen = GetRealPen(BorderPen, paintArgs);

            // The +180 offset is applied the same way in both passes, and the second pass resets
            // it, so labels line up with their segments.
            float fPtrInCircleAngle = m_StartAngle + 180; //ist der Winkel zum Startpunkt
            PointF pTranslate = new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2); //ist der Mittelpunkt des Kreises
            float fChartPartRadiusX = rect.Width / 2, fChartPartRadiusY = rect.Height / 2;//Teile des Radius für das Chartteil, damit wir wissen wohin der Text neben dem Teil maximal soll
            
            // Everything after this, including the sum, uses the per-part data, not the data the
            // diameter was measured on.
            adjustedData = GetDataForChartParts(adjustedData);

            double dblKuchenGr = GetSumme(adjustedData);
            if (ThresholdMode == ThresholdMode.ThresholdValue)
            {
                if (dblKuchenGr < Threshold)
                {
                    return RectangleF.Empty;
                }
            }

            //Alle zu 0
            if (dblKuchenGr == 0)
            {
                // Prevents division by zero in the angle calculation.
                return RectangleF.Empty;
            }

            BeforeDrawPie(g);

            BitmapDrawing bufferedDrawing =
                new BitmapDrawing();

            IGraphics gDraw = bufferedDrawing.Begin(g, rect, ShouldDrawInBitmap(g, paintArgs));

            IGraphicsPath pathBorder =
                gDraw.DrawingFactory.CreateGraphicsPath();

            // Data beyond the defined chart parts is ignored and has no brush.
            int nMaxChartParts = Math.Min(adjustedData.Length, m_chartParts.Count);

            //Sortierung aller Segmente nach der GChartPartSortMode-Property
            ChartPartSorter ordering = new ChartPartSorter(adjustedData, ChartPartSortMode);

            //Einzelsegmente malen
            for (int nIdx = 0; nIdx < nMaxChartParts; nIdx++)
            {
                int nChartPart = ordering[nIdx];
                double segmentData = adjustedData[nChartPart].ToDouble();

                //Alle Daten müssen übertragen werden
                //sonst berechnet er falsch!
                //Sortierung ist trotzdessen wichtig, da,
                //an der Ordnung wesentliches geändert werden müssen.
                if (segmentData == 0)
                {
                    continue;
                }

                // Example: 25 out of a total of 100 gives 90 degrees.
                float fGrWinkel = (float)(segmentData / dblKuchenGr * 360);

                //Rundungsfehler

                fGrWinkel %= 360;
                // A single non-zero segment becomes 360 % 360 = 0, so it is restored to a full
                // circle.
                if (fGrWinkel == 0)
                {
                    fGrWinkel = 360;
                }

                ChartPart charpart = m_chartParts[nChartPart];

                RectangleF rectDef = PreparePieSegmentRect(nChartPart,
                    rect, fPtrInCircleAngle, fGrWinkel);

                Brush brush = GetRealBrush(charpart.Brush, paintArgs);

                using (var scope = new PrepareBrushInplaceScope(brush))
                {
                    scope.PrepareForDrawing(gDraw, rectDef);

                    gDraw.FillPie(scope.Brush
                        , rectDef.X, rectDef.Y, rectDef.Width, rectDef.Height,
                        fPtrInCircleAngle, fGrWinkel);
                }

                // With an exploded sector, each segment is shaded on its own because the segments
                // no longer form one circle.
                if (ExplodingSector >= 0)
                {
                    PaintSchattierung(gDraw, paintArgs, rectDef, fPtrInCircleAngle, fGrWinkel);
                }

                //Dreieck aus Rand und Center erstellen
                if ((this.FullPieDisplayMode == FullPieDisplayModes.Circle) && (fGrWinkel == 360))
                {
                    pathBorder.AddEllipse(rectDef);
                }
                else
                {
                    pathBorder.AddPie(rectDef.X, rectDef.Y, rectDef.Width, rectDef.Height,
                        fPtrInCircleAngle, fGrWinkel);
                }
                
                // Advanced only for drawn segments, so zero values take up no angle.
                fPtrInCircleAngle += fGrWinkel;
            }

            if (ExplodingSector < 0)
            {
                PaintSchattierung(gDraw, paintArgs, rect, 0, 360);
            }

            // Round joins avoid spiky mitres at the pie centre where the thin segment borders
            // meet.
            pPen.LineJoin = LineJoin.Round;
            gDraw.DrawPath(pPen, pathBorder);
            pathBorder.Dispose();

            // Labels are drawn on the graphics returned by End, outside the bitmap buffer, so they
            // are not clipped to rect.
            g = bufferedDrawing.End();

            AfterDrawPie(g);

            // Reset so the label pass follows exactly the same angles as the fill pass.
            fPtrInCircleAngle = m_StartAngle + 180;

            #region Relle Anzeige

            //Einzelsegmente malen
            for (int nIdx = 0; nIdx < nMaxChartParts; nIdx++)
            {
                int nChartPart = ordering[nIdx];
                double segmentData = adjustedData[nChartPart].ToDouble();

                if (segmentData == 0)
                {
                    continue;
                }

                float fGrWinkel = (float)(segmentData / dblKuchenGr * 360);

                //Rundungsfehler

                fGrWinkel %= 360;
                if (fGrWinkel == 0)
                {
                    fGrWinkel = 360;
                }

                ChartPart charpart = m_chartParts[nChartPart];

                float fSegmentArmAngle = fPtrInCircleAngle + fGrWinkel / 2;
                fSegmentArmAngle %= 360;

                float fPercentDistanceToLabel = GetLabelOriginPercentDistance(nChartPart, fGrWinkel, fSegmentArmAngle);

                //Der Prozentwert ist nun der Teil des Radius,
                //der hier malbar ist. (Muß allerdings über die Skalierung
                //gemacht werden!).
                //Somit gilt

                //	Zeichenabstand	=	Größe / 2 * Prozentwert/100

                float fDistanceToCenter = (fCircleDiameter / 2) * fPercentDistanceToLabel;

                // The angle must still advance when a label is skipped, otherwise later labels
                // drift.
                if (!ShallDrawSegmentLabel(fGrWinkel, fCircleDiameter/2))
                {
                    fPtrInCircleAngle += fGrWinkel;
                    continue;
                }

                //Das Segment in dem das Label dargestellt wird, wird für die 
                //Berechnung des Mittelpunktes benötigt.
                RectangleF rectSegment =
                    PreparePieSegmentRect(nChartPart, rect, fPtrInCircleAngle, fGrWinkel);

                PointF ptSegementCenter = rectSegment.GetCenter();
                //Cos ist Rechts/Links
                //Sin ist Oben/Unten
                PointF ptLabelCenter =
                    new PointF(ptSegementCenter.X +
                         (float)(Math.Cos(fSegmentArmAngle * F))
                         * fDistanceToCenter,
                     ptSegementCenter.Y +
                         (float)(Math.Sin(fSegmentArmAngle * F))
                         * fDistanceToCenter);


                StringFormat stringFormat = GetLabelStringFormat(nChartPart, fGrWinkel, fSegmentArmAngle);

                DrawLabel(nChartPart, g, ptLabelCenter, adjustedData, stringFormat.LineAlignment, stringFormat.Alignment, paintArgs);

                fPtrInCircleAngle += fGrWinkel;
            }

            #endregion

            return rect;
        }

        /// <summary>
        /// Negative values are dropped. Both min and max are the same single value: either the last
        /// value or the sum.
        /// </summary>
        public override ChartSizeSampleMinMaxValues GetChartSizeSampleMinMaxValues(double?[] daten)
        {
            var retValue = new ChartSizeSampleMinMaxValues();

            //negativ wird nicht dargestellt daher 
            //solange negative Punkt entfernen
            //bis sie weg sind
            var positiveDatas = from _d in daten.ToDoubles()
                                where _d >= 0
                                select _d;

            if (ChartSizeDataInputMode == ChartSizeDataInputModes.LastValueIsSizeValue)
            {
                retValue.SmallestChartValue = positiveDatas.LastOrDefault();
                retValue.LargestChartValue = retValue.SmallestChartValue;
            }
            else
            {
                retValue.SmallestChartValue = Sum.CalcSum(positiveDatas).ToDouble();
                retValue.LargestChartValue = retValue.SmallestChartValue;
            }
            return retValue;
        }

        protected override double GetPseudoValueForSizeCalculation(double?[] daten)
        {
            // In this branch the last value is taken unfiltered, so it can be negative, unlike in
            // GetChartSizeSampleMinMaxValues.
            if (ChartSizeDataInputMode == ChartSizeDataInputModes.LastValueIsSizeValue)
            {
                return daten.ToDoubles().LastOrDefault();
            }
            else
            {
                //negativ wird nicht dargestellt daher 
                //solange negative Punkt entfernen
                //bis sie weg sind

                var positiveDatas = from _d in daten.ToDoubles()
                                    where _d >= 0
                                    select _d;

                double dblSum = Sum.CalcSum(positiveDatas).ToDouble();            
                return dblSum;
            }

        }
    }
}
