/*
 * Upgrades documents up to version 12.2.9999 to the newer style units. First, each GeographicLayer
 * goes through three layer-specific fixes; each fix returns early unless the logical layer is an
 * aggregation, point-structure or MELRANIA layer. Aggregation and point-structure layers get new
 * edit units on their default styles and the signature scale adaption weight 0.8. MELRANIA area
 * text and area symbol layers get their position-arrow pen width converted from coordinates into
 * meters. Then, each analysis has its labelling font rescaled and its labelling and position-arrow
 * styles switched to MetricGeoDistance. The layer pass is called before the analysis pass.
 */
using System;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM123
{
    /// <summary>
    /// Upgradefix für Easymap 12.3.0
    /// - Styling in Stylingdialogen (ausser analysespezifisch)
    /// </summary>
    public class UpgradeFixStyling : UpgradeFixItem
    {        
        #region Constructors
        public UpgradeFixStyling()
            : base(new Version(0, 0), new Version(12, 2, 9999))
        {
        }
        #endregion

        #region Overrides of UpgradeProcessBase

        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {         
            FixLayerStyles(doc);
            FixAnalysisStyles(doc);
        }

        #endregion

        private const float SignatureScaleAdaptionWeight_KaumVergrößern = .8f;
       

        private void FixLayerStyles(EMDocument doc)
        {
            foreach (GeographicLayer gl in doc.NodeManager.FindByType<GeographicLayer>(false))
            {
                FixAggregationLayerStyles(gl);
                FixPointLayerStyles(gl);
                FixMelraniaLayerStyles(gl);
            }
        }

        /// <summary>
        /// Returns the same instance for null or non-AbsoluteMetric styles. Otherwise it returns a
        /// clone whose pen width is divided by coordinatesPerMeter, with EditUnit set to
        /// RelativeScale, and leaves the input untouched.
        /// </summary>
        private static BasicLinearStyle ConvertStyleUnit(BasicLinearStyle style, double coordinatesPerMeter)
        {
            TraceHelper.Assert(style != null, false);
            if (style == null || style.Unit != Units.AbsoluteMetric)
                return style;


            style = style.CloneTyped();
            style.Pen.Width = (float)(style.Pen.Width / coordinatesPerMeter);
            style.EditUnit = Units.RelativeScale;
            return style;
        }

        /// <summary>
        /// Same as the linear overload but divides Size and sets Unit. For example, size 6 with 2
        /// coordinates per meter gives 3.
        /// </summary>
        private static BasicPunctiformStyle ConvertStyleUnit(BasicPunctiformStyle style, double coordinatesPerMeter)
        {
            TraceHelper.Assert(style != null, false);
            if (style == null || style.Unit != Units.AbsoluteMetric)
                return style;


            style = style.CloneTyped();
            style.Size = (float)(style.Size / coordinatesPerMeter);
            style.Unit = Units.RelativeScale;
            return style;
        }

        private static BasicTextualStyle ConvertStyleUnit(BasicTextualStyle style, double coordinatesPerMeter)
        {
            TraceHelper.Assert(style != null, false);
            if (style == null || style.Unit != Units.AbsoluteMetric)
                return style;

            // Only pixel and point fonts are expected; the new size keeps the font's own unit, so
            // 12 points at 4 coordinates per meter becomes 3 points.
            TraceHelper.Assert(style.Font.Unit == GraphicsUnit.Pixel || style.Font.Unit == GraphicsUnit.Point, false);
            style = style.CloneTyped();
            style.Font = style.Font.GetWithNewSize((float)(style.Font.Size / coordinatesPerMeter), style.Font.Unit);
            style.Unit = Units.RelativeScale;
            return style;
        }

        private void FixAggregationLayerStyles(GeographicLayer gl)
        {
            // Returns early for any non-aggregation layer, so the weight at the end is only set
            // for aggregation layers.
            if (!(gl.LogicalLayer is AggregationBaseLayer)) 
                return; 

            var aggLineLayer = gl.LogicalLayer as AggregationLineLayer;
            if (aggLineLayer != null)
            {
                var style = aggLineLayer.DefaultStyle as BasicLinearStyle;
                style.EditUnit = Units.MetricGeoDistance;                 
            }

            var aggPointLayer = gl.LogicalLayer as AggregationPointLayer;
            if (aggPointLayer != null)
            {
                var style = aggPointLayer.DefaultStyle as BasicPunctiformStyle;
                style.EditUnit = Units.MetricGeoDistance;                
            }

            var aggBorderLayer = gl.LogicalLayer as AggregationBorderLayer;
            if (aggBorderLayer != null)
            {
                var style = aggBorderLayer.DefaultStyle as BasicLinearStyle; 
                style.EditUnit = Units.MetricGeoDistance;                 
                
                style = aggBorderLayer.OutwardStyle as BasicLinearStyle;
                style.EditUnit = Units.MetricGeoDistance;                 
            }

            // The else keeps a district-locations text layer from also reaching the general text
            // branch, in case it is an AggregationTextLayer too; that branch would set
            // RelativeScale instead of MetricGeoDistance.
            var distrLocationsTextLayer = gl.LogicalLayer as DistrictLocationsTextLayer;
            if (distrLocationsTextLayer != null)
            {
                var style = distrLocationsTextLayer.DefaultStyle as BasicTextualStyle;
                style.EditUnit = Units.MetricGeoDistance;                
            }
            else
            {
                var textLayer = gl.LogicalLayer as AggregationTextLayer;
                if (textLayer != null)
                {
                    var style = textLayer.DefaultStyle as BasicTextualStyle;
                    style.EditUnit = Units.RelativeScale;            
                }
            }
             
            // Set for every aggregation layer, whether or not one of the style branches above
            // matched.
            gl.SetSignatureScaleAdaptionWeight(SignatureScaleAdaptionWeight_KaumVergrößern);
        }

       
        private void FixPointLayerStyles(GeographicLayer gl)
        {
            if (!(gl.LogicalLayer is PointStructureLogicalLayer))
                return;

            var pointLayer = gl.LogicalLayer as PointStructureLogicalPointLayer;
            if (pointLayer != null)
            {
                var style = pointLayer.DefaultStyle as BasicPunctiformStyle;
                style.EditUnit = Units.MetricGeoDistance;                
            }

            var textLayer = gl.LogicalLayer as PointStructureLogicalTextLayer;
            if (textLayer != null)
            {
                var style = textLayer.DefaultStyle as BasicTextualStyle;
                style.EditUnit = Units.MetricGeoDistance;
            }

            gl.SetSignatureScaleAdaptionWeight(SignatureScaleAdaptionWeight_KaumVergrößern);
        }
 
        /// <summary>
        /// Unlike ConvertStyleUnit, this changes the existing style object in place rather than a
        /// clone.
        /// </summary>
        private void FixMelraniaLayerStyles(GeographicLayer gl)
        {
            MelraniaLogicalLayer melraniaLayer = gl.LogicalLayer as MelraniaLogicalLayer;
            if (melraniaLayer == null)
                return; 

            BasicLinearStyle styleAllgemein = null;
            MelraniaAreatextLayer melraniaAreaTextLayer = gl.LogicalLayer as MelraniaAreatextLayer;
            if (melraniaAreaTextLayer != null)
            {
                styleAllgemein = melraniaAreaTextLayer.StylePosArrows as BasicLinearStyle;
            }

            MelraniaAreasymbolLayer melraniaAreaSymLayer = gl.LogicalLayer as MelraniaAreasymbolLayer;
            if (melraniaAreaSymLayer != null)
            {
                styleAllgemein = melraniaAreaSymLayer.StylePosArrows as BasicLinearStyle;
            }


            // Only area text and area symbol layers have position arrows; other MELRANIA layers are
            // left unchanged.
            if (styleAllgemein == null) return;

            styleAllgemein.EditUnit = Units.RelativeScale;
            // Without projection settings the factor is 1 and the width stays as it is. Otherwise,
            // for example, width 2 at an average of 4 coordinates per meter becomes 0.5.
            double coordinatesPerMeter = melraniaLayer.ProjectionSettings == null ? 1 : DistanceCalculation.GetCenterpointCoordinatesPerMeter(melraniaLayer.ParentPlacement, melraniaLayer.ProjectionSettings).Average;
            styleAllgemein.Pen.Width  = (float)(styleAllgemein.Pen.Width / coordinatesPerMeter);          
        }

        private void FixAnalysisStyles(EMDocument doc)
        {
            foreach (Maps.Analysis.Analysis a in doc.AnalysisManager.FindByType<Maps.Analysis.Analysis>(false)) 
            {
                FixAnalysisLabellingStyles(a);                
                FixAnalysisOrgPosStyles(a);
            }
        }

        private void FixAnalysisLabellingStyles(Maps.Analysis.Analysis a)
        {
            ILabelledAnalysis labelledAnalysis = a as ILabelledAnalysis; 
            if (labelledAnalysis == null || labelledAnalysis.LabellingStyle == null)
                return;

            // The factor is the length of one millimeter in DTP points, 72 / 25.4 ≈ 2.835. So a
            // 10-unit font becomes about 28.35 before the unit is switched to MetricGeoDistance.
            float labelSizeScale = (float)1.0.ChangeUnit(MetricUnit.Millimeter, MetricUnit.DTP_Points);
            labelledAnalysis.LabellingStyle.Font = labelledAnalysis.LabellingStyle.Font.Scale(labelSizeScale);
            labelledAnalysis.LabellingStyle.SetUnit(Units.MetricGeoDistance, true);
            labelledAnalysis.LabellingStyle.SetAllowUserEditUnit(0, true);               
        }

        private void FixAnalysisOrgPosStyles(Maps.Analysis.Analysis a)
        {
            ILayerBoundPointAnalysis multipolarAnalysis = a as ILayerBoundPointAnalysis;
            // Only analyses that implement ILayerBoundPointAnalysis and have a position-arrow
            // style are changed; all others pass through.
            if (multipolarAnalysis == null || multipolarAnalysis.StylePosArrows == null)
                return;

            multipolarAnalysis.StylePosArrows.SetUnit(Units.MetricGeoDistance, true);
            multipolarAnalysis.StylePosArrows.SetAllowUserEditUnit(1, true);     
        }
    }
}
