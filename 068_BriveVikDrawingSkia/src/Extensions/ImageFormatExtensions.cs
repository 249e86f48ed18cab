/*
 * Maps four image file formats between the library and Skia's encoder formats, using one
 * dictionary read in both directions.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing.Imaging;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class ImageFormatExtensions
    {
        private static readonly Dictionary<ImageFormat, SKEncodedImageFormat> _map = new Dictionary<ImageFormat, SKEncodedImageFormat>
        {
            {ImageFormat.Png,SKEncodedImageFormat.Png },
            {ImageFormat.Gif,SKEncodedImageFormat.Gif },
            {ImageFormat.Jpeg,SKEncodedImageFormat.Jpeg },
            {ImageFormat.Bmp,SKEncodedImageFormat.Bmp },
        };

        internal static SKEncodedImageFormat ToSkia(this ImageFormat format)
        {
            if (_map.ContainsKey(format))
            {
                return _map[format];
            }
            // Any library format not in the dictionary throws.
            throw new ArgumentException($"{format} not supported!");
        }

        internal static ImageFormat FromSkia(this SKEncodedImageFormat format)
        {
            // Reverse lookup by linear scan over the four entries. A Skia format with no entry
            // returns null instead of throwing, so callers must check the result.
            foreach (var x in _map)
            {
                if (x.Value == format)
                {
                    return x.Key;
                }
            }

            return null;
        }
    }
}
