/*
 * Converts a wrap mode into a pair of Skia shader tile modes. The first item governs the X axis
 * and the second the Y axis, as TileFlipX mirroring only the first shows.
 */
using System;
using BriveVik.Drawing.Drawing2D;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    internal static class WrapModeExtensions
    {
        internal static ValueTuple<SKShaderTileMode, SKShaderTileMode> ToSkia(this WrapMode wrapMode)
        {
            switch (wrapMode)
            {
                case WrapMode.Tile:
                    return new ValueTuple<SKShaderTileMode, SKShaderTileMode>(SKShaderTileMode.Repeat,
                        SKShaderTileMode.Repeat);
                // Flipping on one axis becomes Mirror on that axis only, while the other axis
                // keeps Repeat.
                case WrapMode.TileFlipX:
                    return new ValueTuple<SKShaderTileMode, SKShaderTileMode>(SKShaderTileMode.Mirror,
                        SKShaderTileMode.Repeat);
                case WrapMode.TileFlipY:
                    return new ValueTuple<SKShaderTileMode, SKShaderTileMode>(SKShaderTileMode.Repeat,
                        SKShaderTileMode.Mirror);
                case WrapMode.TileFlipXY:
                    return new ValueTuple<SKShaderTileMode, SKShaderTileMode>(SKShaderTileMode.Mirror, SKShaderTileMode.Mirror);
                // Clamp applies to both axes, which stretches the edge pixels outward.
                case WrapMode.Clamp:
                    return new ValueTuple<SKShaderTileMode, SKShaderTileMode>(SKShaderTileMode.Clamp, SKShaderTileMode.Clamp);
                default:
                    // nameof fills the message argument here, so the message is just the parameter
                    // name.
                    throw new ArgumentException(nameof(wrapMode));
            }
        }
    }
}
