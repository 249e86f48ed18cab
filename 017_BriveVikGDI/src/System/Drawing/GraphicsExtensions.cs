using System;


using System.Reflection;
using System.ComponentModel;
using System.Runtime.InteropServices;
using BriveVik.GDI.Interop;

namespace System.Drawing
{
    /// <summary>
    /// Static helpers that read private state of a Graphics by reflection; no member here draws or
    /// changes the surface.
    /// </summary>
    public static class GraphicsExtensions
    {
        /// <summary>
		/// interne Image (Bitmap oder Metafile)
		/// </summary>
		[Description("Liefert das Image (Bitmap oder Metafile), sofern die Grafik auf einer Bitmap oder einem Metafile basiert.")]
        public static Image GetBackingImage(this Graphics g)
        {
            FieldInfo fi;

            // Two field names are tried because the private field of Graphics is named differently
            // between runtime builds; neither name is part of a public contract.
            string name1 = "backingImage";
            fi = g.GetType().GetField(name1, BindingFlags.Instance | BindingFlags.NonPublic);

            if (fi == null)
            {
                string name2 = "_backingImage";
                fi = g.GetType().GetField(name2, BindingFlags.Instance | BindingFlags.NonPublic);
            }
            // Only a missing field throws; a Graphics made from a window handle or device context
            // has the field but holds null, so callers get null rather than an exception. Mono's
            // Graphics keeps no reference to its image at all, so there no backing image is known.
            if (fi == null)
            {
                if (Type.GetType("Mono.Runtime") != null)
                    return null;
                throw new InvalidOperationException(
                    "202102192: GetBackingImage failed");
            }

            // The "as" cast yields null when the field holds no Image, so a null return means "no
            // backing image", not failure.
            return fi.GetValue(g) as Image;

        }


        /// <summary>
        /// interne Bitmap zur durch den Graphics-Zeichner bereitgestellten Bitmap
        /// </summary>
        [Description("Liefert die Bitmap, sofern die Grafik auf einer Bitmap basiert.")]
		public static Bitmap GetBackingBitmap(this Graphics g)
        {
			// Returns null both for surfaces with no backing image and for those backed by a
			// Metafile.
			var imgBacking = GetBackingImage(g) as Bitmap;

			return imgBacking;
        }



        /// <summary>
        /// Verrät, ob der Zeichner, abgesehen vom Subtyp, auf ARGB setzt
        /// ( Graphics oder Bitmap machen das )
        /// </summary>
        [Description("Liefert true, wenn die Grafik einen Alphakanal hat. In diesem Fall sollte nicht mit GDI gezeichnet werden.")]
        public static bool HasAlphaChannel(this Graphics g)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            // A real backing bitmap takes precedence; the hybrid registry is only consulted when
            // there is no Bitmap behind the surface.
            Bitmap theBitmap = GetBackingImage(g) as Bitmap;
            if (theBitmap != null)
            {
                // Any pixel format outside this list, including indexed and 24bpp RGB formats,
                // counts as having no alpha channel.
                switch (theBitmap.PixelFormat)
                {
                    case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                    case System.Drawing.Imaging.PixelFormat.Alpha:
                    case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
                    case System.Drawing.Imaging.PixelFormat.PAlpha:

                    case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
                    case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
                        return true;
                }
                return false;
            }

            // Surfaces with neither a backing bitmap nor a registered hybrid entry report false.
            HybridBitmapGraphicsInfo hybinfo = HybridBitmapGraphicsInformations.GetInfo(g);
            if (hybinfo != null)
            {
                // The same format list as above, applied to the format registered for the hybrid
                // surface instead of the surface's own format.
                switch (hybinfo.RealPixelPormat)
                {
                    case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                    case System.Drawing.Imaging.PixelFormat.Alpha:
                    case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
                    case System.Drawing.Imaging.PixelFormat.PAlpha:

                    case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
                    case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
                        return true;
                }
                return false;
            }

            return false;
        }



        /// <summary>
		/// Stereotype für die Anwendungen:
        /// HybridBitmap mit alpha
        /// </summary>
        [Description("Liefert true, wenn die Grafik auf einer Hybrid-Bitmap mit Alpha-Kanal basiert.")]
        public static bool BasedOnAlphaHybridBitmap(this Graphics g)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            // Unlike HasAlphaChannel, a real backing bitmap is ignored here; only a registered
            // hybrid entry can make this true.
            HybridBitmapGraphicsInfo hybinfo = HybridBitmapGraphicsInformations.GetInfo(g);
            if (hybinfo != null)
            {
                switch (hybinfo.RealPixelPormat)
                {
                    case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                    case System.Drawing.Imaging.PixelFormat.Alpha:
                    case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
                    case System.Drawing.Imaging.PixelFormat.PAlpha:

                    case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
                    case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
                        return true;
                }
                return false;
            }

            return false;
        }




        /// <summary>
        /// Liefert die vorgesehene horizontale Auflösung.
        /// (Die tatsächliche Auflösung von g (!=> dpi-x) kann davon abweichen,
        /// da (z.B.) bei GDI die DPI immer 96x96dpi ist.
        /// </summary>
        [Description("Liefert die vorgesehene vertikale Auflösung. Diese kann von der aktuellen Auflösung der Grafik abweichen.")]
        public static float DpiXSpecified(this Graphics g)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            // A registered hybrid entry overrides g.DpiX, so a surface rendering at 96 dpi can
            // still report, say, 300 dpi as intended.
            HybridBitmapGraphicsInfo hybinfo = HybridBitmapGraphicsInformations.GetInfo(g);
            if (hybinfo != null)
            {
                return hybinfo.RealDpiX;
            }

            // Without a registered entry the intended and actual resolution are the same.
            return g.DpiX;
        }

        /// <summary>
        /// Liefert die vorgesehene vertikale Auflösung.
        /// (Die tatsächliche Auflösung von g (!=> dpi-y) kann davon abweichen,
        /// da (z.B.) bei GDI die DPI immer 96x96dpi ist.
        /// </summary>
        [Description("Liefert die vorgesehene horizontale Auflösung. Diese kann von der aktuellen Auflösung der Grafik abweichen.")]
        public static float DpiYSpecified(this Graphics g)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            // Same rule as DpiXSpecified, for the vertical axis.
            HybridBitmapGraphicsInfo hybinfo = HybridBitmapGraphicsInformations.GetInfo(g);
            if (hybinfo != null)
            {
                return hybinfo.RealDpiY;
            }

            return g.DpiY;
        }
    }
}
