using System;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;

namespace BriveVik.Maps.VectorTiles.Graphics
{
    /// <summary>
    /// Per-render settings shared by drawing and picking.
    /// </summary>
    public class RenderContext
    {
        public double Maßstab { get; set; }

        public Zoom ZoomLevel { get; set; }

        /// <summary>
        /// Scale factor aka output resolution multiplier.
        /// Used for zooming vector tiles and keeping the labels right size.
        /// Use this if resolution of data and output don't match.
        /// </summary>
        public SizeF OutputScale { get; set; }

        public Func<Color, Color> ColorTransformation { get; set; }
    }
}
