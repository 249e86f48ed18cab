/*
 * Patches a loaded document in two passes, which Run performs in order: text fonts first, then
 * analysis-layer masks. Each geographic layer is checked for a logical layer that is an
 * aggregation or point-structure text layer. For such a layer, the default style's point-sized
 * font is rewritten in World units by dividing its device size by the layer's GetCmPerCoord value,
 * then snapped so it still shows at a half-point step. Fonts already in Document or World units
 * are skipped, so a patched font is never rescaled a second time. A mask whose projection differs
 * from its area's projection is replaced by a projected copy.
 */
using System;
using System.Xml;

using System.Windows.Forms;

using BriveVik.Easymap.App.Doc;

using BriveVik.Common.Graphics.Metric;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Analysis.Layers;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems {
    class UpgradeFix15 : UpgradeFixItem {
        public UpgradeFix15()
            : base(new Version(0,0), new Version(10, 5, 2)) {
        }

        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader) {
            AggregatSchriftgrößePatchen(doc);
            AbweichendeAnalyselayerMaskenPatchen(doc);
        }

        private void AggregatSchriftgrößePatchen(EMDocument doc) {
            foreach (GeographicLayer gl in doc.NodeManager.FindByType<GeographicLayer>(false)) {
                // Both casts are tried independently on every layer. The gl?. only guards the
                // member access, and layers with any other kind of logical layer are passed over.
                AggregationTextLayer atl = gl?.LogicalLayer as AggregationTextLayer;
                if(atl != null) {
                    AggregatSchriftgrößePatchen(atl, gl.GetCmPerCoord());
                }
                PointStructureLogicalTextLayer pstl = gl?.LogicalLayer as PointStructureLogicalTextLayer;
                if(pstl != null)
                {
                    AggregatSchriftgrößePatchen(pstl, gl.GetCmPerCoord());
                }
            }
        }

        /// <summary>
        /// The size is converted from points to world units using fMeasurementScale and rounded to
        /// the nearest half point.
        /// </summary>
        void AggregatSchriftgrößePatchen(AggregationTextLayer atl, float fMeasurementScale) {
            IMutualTextualStyle StyleDerZuändernSeinSoll = atl.DefaultStyle as IMutualTextualStyle;
            if(StyleDerZuändernSeinSoll == null) {
                return;
            }
            BriveVik.Drawing.Font f = StyleDerZuändernSeinSoll.Font;
            if (f == null || f.Unit == GraphicsUnit.Document || f.Unit == GraphicsUnit.World) {
                return;
            }
            // The point size is converted to device units, and dividing by the scale gives world
            // units. The PointStructureLogicalTextLayer overload below repeats these steps
            // unchanged.
            float fSize = SizeFloatConverter.ChangeUnit(f.Size, SizeFloatConverterMeasurementUnit.Point, SizeFloatConverterMeasurementUnit.Device) / fMeasurementScale;
            fSize = RountPointValue(fSize, fMeasurementScale);
            BriveVik.Drawing.Font f2 = new BriveVik.Drawing.Font(f.FontFamily, fSize, f.Style, GraphicsUnit.World);
            StyleDerZuändernSeinSoll.Font = f2;
        }

        void AggregatSchriftgrößePatchen(PointStructureLogicalTextLayer atl, float fMeasurementScale) {
            IMutualTextualStyle StyleDerZuändernSeinSoll = atl.DefaultStyle as IMutualTextualStyle;
            if (StyleDerZuändernSeinSoll == null) {
                return;
            }
            BriveVik.Drawing.Font f = StyleDerZuändernSeinSoll.Font;
            if (f == null || f.Unit == GraphicsUnit.Document || f.Unit == GraphicsUnit.World) {
                return;
            }
            float fSize = SizeFloatConverter.ChangeUnit(f.Size, SizeFloatConverterMeasurementUnit.Point, SizeFloatConverterMeasurementUnit.Device) / fMeasurementScale;
            fSize = RountPointValue(fSize, fMeasurementScale);
            BriveVik.Drawing.Font f2 = new BriveVik.Drawing.Font(f.FontFamily, fSize, f.Style, GraphicsUnit.World);
            StyleDerZuändernSeinSoll.Font = f2;
        }

        /// <summary>
        /// Snaps a world size to the nearest half point. It multiplies back by the scale to get
        /// device units, converts to points, rounds twice that value, halves it and converts back.
        /// Example: 10.3 pt gives 20.6, which rounds to 21, so the result is 10.5 pt. Math.Round
        /// sends midpoints to the even neighbour, so 10.25 pt gives 20.5, which rounds to 20, so
        /// the result is 10.0 pt.
        /// </summary>
        private static float RountPointValue(float worldValue, float fMeasurementScale) {
            float fTmp = worldValue * fMeasurementScale;
            fTmp = SizeFloatConverter.ChangeUnit(fTmp, SizeFloatConverterMeasurementUnit.Device, SizeFloatConverterMeasurementUnit.Point);
            fTmp = (float)Math.Round(fTmp * 2.0f) / 2.0f;
            fTmp = SizeFloatConverter.ChangeUnit(fTmp, SizeFloatConverterMeasurementUnit.Point, SizeFloatConverterMeasurementUnit.Device);
            float fRet = fTmp / fMeasurementScale;
            return fRet;
        }


        private void AbweichendeAnalyselayerMaskenPatchen(EMDocument doc) {
            // The guards skip any layer whose mask is missing or switched off, and any layer where
            // the area or the mask lacks projection settings. Only a pair with both projections
            // present is ever compared.
            foreach(SelfDrawnAnalysisLayer sdal in doc.NodeManager.FindByType<SelfDrawnAnalysisLayer>(false) ) {
                if(sdal.Mask == null) {
                    continue;
                }
                if(sdal.MaskMode == MaskMode.ShowNoMaskAtAll) {
                    continue;
                }
                if(sdal.GeographicArea == null) {
                    continue;
                }
                if(sdal.GeographicArea.ProjectionSettings == null) {
                    continue;
                }
                if(sdal.Mask.ProjectionSettings == null) {
                    continue;
                }
                if(ProjectionComparer.Instance.Equals(sdal.GeographicArea.ProjectionSettings, sdal.Mask.ProjectionSettings) ) {
                    continue;
                }
                // Reached only when ProjectionComparer finds the two projections unequal. The mask
                // is then replaced by an instance projected into the area's projection settings.
                sdal.Mask = sdal.Mask.GetProjectedInstance(sdal.GeographicArea.ProjectionSettings);
            }
        }
    }
}
