/*
 * Scales a signature size by the custom scaling controller's adaption factor, returning the
 * original size when the analysis, its layer or the controller is missing.
 */
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;


namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls {
    public static class SignatureScaleNonlinearGraphicScaleDependentSizeLogic {
        public static float GetSize(Analysis a, IGraphics g, float fOriginalSize) {
            var analyseLayer = a?.AnalyseLayer;
            if (analyseLayer == null || analyseLayer.CustomSignatureScalingController == null) {
                return fOriginalSize;
            }

            // Example: size 8 with factor 1.25 gives 10.
            return fOriginalSize * analyseLayer.CustomSignatureScalingController.GetSignatureScaleAdaption(analyseLayer);
        }
    }
}
