/*
 * Translates between the library's pixel formats and Skia color and alpha type pairs through one
 * shared table, so both directions agree. ToSkia throws for any format outside the table. FromSkia
 * searches the table in reverse and falls back to Undefined.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing.Imaging;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class PixelFormatExtensions
    {
        /// <summary>
        /// Both 32-bit formats share the Bgra8888 layout and differ only in alpha type, Opaque for
        /// Rgb and Premul for Argb, which is what lets FromSkia tell them apart.
        /// </summary>
        private static readonly Dictionary<PixelFormat, ValueTuple<SKColorType, SKAlphaType>> _map =
            new Dictionary<PixelFormat, ValueTuple<SKColorType, SKAlphaType>>
            {
                {PixelFormat.Format32bppRgb, new ValueTuple<SKColorType, SKAlphaType>(SKColorType.Bgra8888, SKAlphaType.Opaque)},
                {
                    PixelFormat.Format32bppArgb,
                    new ValueTuple<SKColorType, SKAlphaType>(SKColorType.Bgra8888, SKAlphaType.Premul)
                }
            };

        internal static ValueTuple<SKColorType, SKAlphaType> ToSkia(this PixelFormat format)
        {
            if (_map.ContainsKey(format))
            {
                return _map[format];
            }

            // Any format missing from the table, Undefined included, ends here.
            throw new ArgumentException($"{format} is not supported");
        }

        /// <summary>
        /// The pixel format whose layout is the given one; Undefined for a layout not mapped above.
        /// </summary>
        internal static PixelFormat FromSkia(this SKImageInfo info)
        {
            // Linear scan: the first entry whose color type and alpha type both match wins, so
            // Bgra8888 with Premul yields Format32bppArgb.
            foreach (var pair in _map)
            {
                if (pair.Value.Item1 == info.ColorType && pair.Value.Item2 == info.AlphaType)
                {
                    return pair.Key;
                }
            }

            return PixelFormat.Undefined;
        }
    }
}
