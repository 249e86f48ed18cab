/*
 * Extension helpers on a geographic area that flatten its child tree, collect the logical layers
 * behind its geographic layers, and compute a device output scale. The public enumerators share
 * one lazy recursive walk that skips null or deleted children.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Providers;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined {
    public static class GeographicAreaExtensions {
        #region Constants

        private const double INCH_PER_METER = 39.3701;

        #endregion

        public static IEnumerable<GeographicLayer> GetGeographicLayers(this GeographicArea ga) {
            return ga.InternalGetChildsIncludeGroups<GeographicLayer>();
        }
        public static IEnumerable<WindowlessComponent> GetChildsIncludeGroups(this GeographicArea ga) {
            return ga.InternalGetChildsIncludeGroups<WindowlessComponent>();
        }
        /// <summary>
        /// Compound layers are recursed into and never yielded themselves; other children are
        /// yielded only when they match T, streaming as the caller enumerates.
        /// </summary>
        private static IEnumerable<T> InternalGetChildsIncludeGroups<T>(this WindowlessContainer ga) where T : WindowlessComponent {
            foreach(WindowlessComponent c in ga.Childs)
            if(!c.IsNullOrDeleted()) {
                    if(c is CompoundLayerBase cl)
                    foreach(var t in InternalGetChildsIncludeGroups<T>(cl))
                            yield return t;
                        else if(c is T g)
                            yield return g;
                }
        }
        public static IEnumerable<ILogicalLayer> GetLogicalLayers(this GeographicArea ga) {
            // Layers whose LogicalLayer is null are dropped, so this can yield fewer items than
            // GetGeographicLayers.
            return ga.GetGeographicLayers().Select(gl => gl.LogicalLayer).Where(ConversionExtensions.IsNotNull);
        }

        /// <summary>
        /// Returns the scale for the current output device
        /// according to the specified precalculated coordinates/meter value.
        /// </summary>
        public static double GetOutputScale(this GeographicArea ga, IGraphics graphics) {
            // Pixel to inch transformation...
            double inch_per_pixel = graphics.DpiX * INCH_PER_METER;

            // Transform to output device
            double graphics_scale = 1;
            double scale_device = graphics_scale * inch_per_pixel / graphics.Transform.GetScaleAvg();
            double scale_target = scale_device / ga.CoordinatesPerMeter;
            // The result equals CoordinatesPerMeter divided by device pixels per meter after the
            // transform; at 96 DPI and transform scale 1, scale_device is about 3779.5, so 1
            // coordinate per meter gives about 0.000265.
            double scale = graphics_scale / scale_target;
            return scale;
        }

    }
}
