/*
 * Runs two independent passes over the document and is given the version range 0.0 to 10.5.2
 * through its base constructor. The first pass finds every geographic layer whose logical layer is
 * an aggregation text layer or a point-structure text layer. It then rewrites that layer's default
 * text-style font from a physical unit into world units, using the layer's
 * centimetres-per-coordinate scale and rounding to half points. The second pass reprojects the
 * mask of each self-drawn analysis layer whose mask projection differs from the projection of the
 * layer's geographic area.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM105
{
    // Umstellen der Schriftgröße der Textelemente in Aggregationsebenen auf Welteinheiten
    // Umprojizieren abweichender Masken von Analyseebenen auf das Koordinatensystem der Ebene
    internal class UpgradeFix15 : UpgradeFixItem
    {
        public UpgradeFix15()
            : base(new Version(0, 0), new Version(10, 5, 2)) { }

        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            AggregatSchriftgrößePatchen(doc);
            AbweichendeAnalyselayerMaskenPatchen(doc);
        }

        private void AggregatSchriftgrößePatchen(EMDocument doc)
        {
            foreach (GeographicLayer gel in doc.NodeManager.FindByType<GeographicLayer>(false))
            {
                // The null-conditional check also skips null entries returned by the search.
                if (gel?.LogicalLayer is AggregationTextLayer atl)
                {
                    // Layers of both text layer types are handled, and a layer could match both
                    // checks. The scale value is passed along and used to convert the font size
                    // to world units.
                    this.AggregatSchriftgrößePatchen(atl, gel.GetCmPerCoord());
                }

                if (gel?.LogicalLayer is PointStructureLogicalTextLayer pstl)
                {
                    this.AggregatSchriftgrößePatchen(pstl, gel.GetCmPerCoord());
                }
            }
        }

        private void AggregatSchriftgrößePatchen(AggregationTextLayer atl,float fMeasurementScale)
        {
            // Only default styles that implement IMutualTextualStyle carry a font that can be
            // replaced here; any other style is left alone.
            if (!(atl.DefaultStyle is IMutualTextualStyle textStyle))
            {
                return;
            }

            Font font = textStyle.Font;
            // Fonts already in World units are skipped, so running this again does not convert
            // them a second time; Pixel fonts and missing fonts are left unchanged.
            if (font == null || font.Unit == GraphicsUnit.World || font.Unit == GraphicsUnit.Pixel)
            {
                return;
            }

            // The point size is converted to world units with the measurement scale, so the
            // visual size is kept.
            float worldSize = RountPointValue(font.Size.ChangeUnit(MetricUnit.PointUnits, MetricUnit.Centimeters) / fMeasurementScale, fMeasurementScale);
            // A new Font is built and assigned rather than the old one being changed, keeping
            // family and style and switching only size and unit.
            Font f = new Font(font.FontFamily, worldSize, font.Style, GraphicsUnit.World);
            textStyle.Font = f;
        }
        private void AggregatSchriftgrößePatchen(PointStructureLogicalTextLayer atl, float fMeasurementScale)
        {
            if (!(atl.DefaultStyle is IMutualTextualStyle textStyle))
            {
                return;
            }

            Font font = textStyle.Font;
            if (font == null || font.Unit == GraphicsUnit.World || font.Unit == GraphicsUnit.Pixel)
            {
                return;
            }

            // Same conversion as the aggregation overload. Example: 10 pt is about 0.3528 cm; at a
            // scale of 0.01 cm per coordinate that gives about 35.28 world units, which rounds
            // back to exactly 10 pt.
            float worldSize = RountPointValue(font.Size.ChangeUnit(MetricUnit.PointUnits, MetricUnit.Centimeters) / fMeasurementScale, fMeasurementScale);
            Font f = new Font(font.FontFamily, worldSize, font.Style, GraphicsUnit.World);
            textStyle.Font = f;
        }

        /// <summary>
        /// Snaps a world-unit size to the nearest half point on paper: world to cm via the scale,
        /// cm to points, round, then back the same way.
        /// </summary>
        private static float RountPointValue(float worldValue, float fMeasurementScale)
        {
            float cm1 = worldValue*fMeasurementScale;
            float p1 = cm1.ChangeUnit(MetricUnit.Centimeters, MetricUnit.PointUnits);
            // Doubling, rounding and halving gives 0.5 pt steps: 10.3 pt becomes 20.6, then 21,
            // then 10.5 pt. Math.Round rounds halves to even, so 10.25 pt becomes 10.0 pt.
            p1 = (float)(Math.Round((p1 * 2)) / 2);
            cm1 = p1.ChangeUnit(MetricUnit.PointUnits, MetricUnit.Centimeters);
            float ret = cm1 / fMeasurementScale;
            return ret;
        }

        private void AbweichendeAnalyselayerMaskenPatchen(EMDocument doc)
    {
        foreach (SelfDrawnAnalysisLayer sal in doc.NodeManager.FindByType<SelfDrawnAnalysisLayer>(false))
        {
            // The mask is only replaced when it exists, masking is not UnmaskedFullWorld, both
            // projections are known, and ProjectionComparer reports them as different.
            if (sal.Mask != null && sal.MaskMode != MaskMode.UnmaskedFullWorld && sal.GeographicArea?.ProjectionSettings != null && sal.Mask.ProjectionSettings != null &&   !ProjectionComparer.Instance.Equals(sal.GeographicArea.ProjectionSettings, sal.Mask.ProjectionSettings))
            {
                // The layer gets a new mask instance projected into the area's coordinate system;
                // the check above keeps matching masks untouched.
                sal.Mask = sal.Mask.GetProjectedInstance(sal.GeographicArea.ProjectionSettings);
            }

        }
        }
    }
}
