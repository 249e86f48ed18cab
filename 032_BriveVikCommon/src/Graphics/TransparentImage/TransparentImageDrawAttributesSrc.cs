/*
 * Holds a fill color, an optional line color and a colorize mode, and turns them into a GDI+
 * ImageAttributes that recolors an image when it is drawn. The ImageAttributes property builds
 * that object on first read and caches it in ia, so later changes to the color fields do not reach
 * the cached object. Equals and GetHashCode compare the settings, not the cached object. Dispose
 * releases the cache, and a later read of ImageAttributes builds a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Common.Graphics.TransparentImage
{
    [DebuggerDisplay("color={color}, colMode={colMode}, Type={GetType()}")]
    public class TransparentImageDrawAttributesSrc : IDisposable
    {
        public Color color;
        public Color colorTransparent;
        /// <summary>
        /// Null means no line color is remapped, and lineColorTransparent then has no effect on
        /// drawing.
        /// </summary>
        public Color? lineColor;
        public Color lineColorTransparent;
        public ColorizeMode colMode;
        public ImageAttributes ia;

        public TransparentImageDrawAttributesSrc(Color color, ColorizeMode colMode, Color colorTransparent)
        {
            this.color = color;
            this.colMode = colMode;
            this.colorTransparent = colorTransparent;
        }

        public TransparentImageDrawAttributesSrc(Color color, ColorizeMode colMode, Color colorTransparent, Color lineColor, Color lineColorTransparent)
            : this(color, colMode, colorTransparent)
        {
            this.lineColor = lineColor;
            this.lineColorTransparent = lineColorTransparent;
        }

        /// <summary>
        /// Maps each placeholder color in the source image to its real color, with the line color
        /// pair first when lineColor is set.
        /// </summary>
        private IEnumerable<ColorMap> GetReplacements()
        {
            if (lineColor.HasValue)
                yield return new ColorMap() { OldColor = lineColorTransparent, NewColor = lineColor.Value };

            yield return new ColorMap() { OldColor = colorTransparent, NewColor = color };
        }

        public ImageAttributes ImageAttributes
        {
            get
            {
                if (ia != null)
                    return ia;

                ia = new ImageAttributes();
                if (colMode != ColorizeMode.None)
                {
                    if (colMode == ColorizeMode.ReplaceOne)
                    {
                        ia.SetRemapTable(GetReplacements().ToArray());
                    }
                    else if (colMode == ColorizeMode.ColorizeAll)
                    {
                        // Each output channel is 60% of the pixel's own channel plus 40% of color,
                        // and alpha is unchanged. For red (255,0,0) on a white pixel this gives
                        // (1, 0.6, 0.6).
                        ColorMatrix cm = new ColorMatrix();
                        cm.Matrix00 = 0.6f;
                        cm.Matrix11 = 0.6f;
                        cm.Matrix22 = 0.6f;
                        cm.Matrix33 = 1.0f;
                        cm.Matrix44 = 1.0f;
                        cm.Matrix40 = color.R / 255.0f * 0.4f;
                        cm.Matrix41 = color.G / 255.0f * 0.4f;
                        cm.Matrix42 = color.B / 255.0f * 0.4f;
                        ia.SetColorMatrix(cm);
                    }
                    else if (colMode == ColorizeMode.ColorizeArea)
                    {
                        // Every pixel's RGB becomes color's RGB, and its alpha is scaled by
                        // color.A. With color.A = 128, an opaque pixel comes out about half
                        // transparent.
                        ColorMatrix cm = new ColorMatrix();
                        cm.Matrix00 = 0;
                        cm.Matrix11 = 0;
                        cm.Matrix22 = 0;
                        cm.Matrix33 = color.A / 255.0f;
                        cm.Matrix44 = 1.0f;
                        cm.Matrix40 = color.R / 255.0f;
                        cm.Matrix41 = color.G / 255.0f;
                        cm.Matrix42 = color.B / 255.0f;
                        cm.Matrix43 = 0;
                        ia.SetColorMatrix(cm);
                    }
                }
                return ia;
            }
        }

        public override bool Equals(object obj)
        {
            TransparentImageDrawAttributesSrc aso = obj as TransparentImageDrawAttributesSrc;
            if (aso == null)
                return false;

            // All five settings must match, so two instances with the same settings count as equal
            // no matter what either has cached.
            if (this.color != aso.color || this.colMode != aso.colMode || this.colorTransparent != aso.colorTransparent)
                return false;

            if (this.lineColor != aso.lineColor)
                return false;

            if (this.lineColorTransparent != aso.lineColorTransparent)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // colorTransparent is left out, which only means more collisions, since equal
            // instances still hash alike.
            int hashCode = color.GetHashCode() ^ colMode.GetHashCode() ^ lineColorTransparent.GetHashCode();
            if (lineColor.HasValue)
                hashCode ^= lineColor.Value.GetHashCode();

            return hashCode;
        }

        public void Dispose()
        {
            if (ia != null)
            {
                ia.Dispose();
                ia = null;
            }
        }
    }
}
