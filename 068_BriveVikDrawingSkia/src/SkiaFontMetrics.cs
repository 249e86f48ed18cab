/*
 * Supplies font metrics for a library Font by building a SkiaSharp SKFont from the font's typeface
 * and size and reading its SKFontMetrics once, on first access to any metric, through a Lazy.
 * Ascent, descent and line spacing are then derived from that cached struct.
 */
using BriveVik.Drawing.Skia.Extensions;
using SkiaSharp;
using System;

namespace BriveVik.Drawing.Skia
{
    internal class SkiaFontMetrics : IFontMetrics, IDisposable
    {
        /// <summary>
        /// Deferred metrics; the Skia font is built only when a metric is first read, and the
        /// result is reused afterwards.
        /// </summary>
        private Lazy<SKFontMetrics> _skFontMetrics;

        internal SkiaFontMetrics(Font font)
        {
            // Rejects a null font at once, before the lazy computation could fail later.
            Font = font ?? throw new ArgumentNullException(nameof(font));
            _skFontMetrics = new Lazy<SKFontMetrics>(() =>
            {
                return CreateFontMetrics(Font);
            });
        }

        public void Dispose()
        {
        }

        public Font Font { get; private set; }

        private static SKFontMetrics CreateFontMetrics(Font f)
        {
            var typeface = f.CreateTypeface();
            using var font = new SKFont(typeface, f.Size);
            font.GetFontMetrics(out var metrics);
            return metrics;
        }

        /// <summary>
        /// Skia reports Top above the baseline as negative, so Abs turns, say, -11.5 into a
        /// positive 11.5.
        /// </summary>
        public float Ascent => Math.Abs(_skFontMetrics.Value.Top);

        public float Descent => _skFontMetrics.Value.Bottom;

        /// <summary>
        /// Skia's Ascent is negative, so Descent 3 minus Ascent -9 gives a spacing of 12; leading
        /// is not added.
        /// </summary>
        internal static float GetLineSpacing(SKFontMetrics sKFontMetrics) => sKFontMetrics.Descent - sKFontMetrics.Ascent;

        public float LineSpacing => GetLineSpacing(_skFontMetrics.Value);
    }
}
