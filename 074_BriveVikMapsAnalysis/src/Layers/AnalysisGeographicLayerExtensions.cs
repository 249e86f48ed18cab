/*
 * Prepares an analysis layer from an existing geographic layer. It takes a clone of that layer's
 * logical layer, copies the custom visibility controller once, and then resets the cloned logical
 * layer if it can be reset. Assigning LogicalLayer goes through the analysis layer's own setter,
 * so the mask handling there applies.
 */
using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;

namespace BriveVik.Maps.Analysis.Layers
{
    public static class AnalysisGeographicLayerExtensions
    {
        public static void InitializeFromSourceLayer(this AnalysisGeographicLayer dstLayer, GeographicLayer srcLayer)
        {
            // The source logical layer must implement ICloneable. Otherwise the cast throws
            // InvalidCastException.
            dstLayer.LogicalLayer = (ILogicalLayer)((ICloneable)srcLayer.LogicalLayer).Clone();
            // The controller is copied only on the first call for which the source has one. The
            // flag stops later calls from overwriting a controller that may have been edited
            // since.
            if (!dstLayer.InitializedVisibilityController && srcLayer.CustomVisibilityController != null)
            {
                dstLayer.InitializedVisibilityController = true;
                dstLayer.CustomVisibilityController = srcLayer.CustomVisibilityController.CloneIfClonable();
                // The scale-dependent styles are read from the source layer's logical layer, not
                // from the clone, so the Reset below cannot affect what is copied.
                dstLayer.CustomVisibilityController.CopyFromScaleDependentStyles(srcLayer.LogicalLayer, VisibilityControllerScaleOps.Replace);
            }

            IResetable r = dstLayer.LogicalLayer as IResetable;
            if (r != null && r.CanReset())
            {
                r.Reset();
            }
        }
    }
}
