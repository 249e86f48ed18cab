/*
 * Carries one vector tile feature through rendering: its layer name, target graphics, warp
 * transformation, properties, path, closed flag, context object and the feature itself. Each
 * setter is private, so the values are fixed by the constructor.
 */
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using static BriveVik.Maps.VectorTiles.Graphics.Internal.VectorTileFeatureConversion;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;

namespace BriveVik.Maps.VectorTiles.Graphics.Internal
{
    public class RenderFeatureArgs
    {
        public RenderFeatureArgs(string layer, IGraphics graphics, CoordinateTransformation warpTransformation, IReadOnlyDictionary<string, object> properties, IGraphicsPath path, bool isClosed, object context, IVectorTileFeature vtf)
        {
            this.Graphics = graphics;
            WarpTransformation = warpTransformation;
            this.Properties = properties;
            Path = path;
            Layer = layer;
            IsClosed = isClosed;
            Context = context;
            VectorTileFeature = vtf;
        }

        public string Layer { get; private set; }
        public IGraphics Graphics { get; private set; }
        public IReadOnlyDictionary<string, object> Properties { get; private set; }
        public IGraphicsPath Path { get; private set; }
        public bool IsClosed { get; private set; }
        public CoordinateTransformation WarpTransformation { get; private set; }
        /// <summary>
        /// Context is untyped; its meaning depends on whoever supplies it.
        /// </summary>
        public object Context { get; private set; }
        public IVectorTileFeature VectorTileFeature { get; private set; }
    }
}
