/*
 * Builds small legend icons for map styles by recoloring vector templates. GetIcon picks a builder
 * by the style's interface. The style-based overloads take representative pen or brush colors and
 * can pass them through a ColorTransformation, while the color-based overloads choose a Resources
 * template, normal or topographic. Every path ends in GetResultIcon, which parses the template as
 * a XamlImage, replaces its black and magenta with the two given colors via CreateColorMap, and
 * renders a bitmap of the requested size.
 */
using System.Collections.Generic;

using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Common;
using BriveVik.Maps.Layout.Properties;
using Resources = BriveVik.Maps.Layout.Properties.Resources;

namespace BriveVik.Maps.Layout.Styles
{
    public static class IconSupport
    {
        /// <summary>
        /// Maps a style color to the color drawn in the icon; the style-based overloads skip it
        /// when it is null and use the raw color.
        /// </summary>
        public delegate Color ColorTransformation(Color c);

        /// <summary>
        /// Erzeugt ein Bitmap, das ein Symbol für den Style darstellt.
        /// </summary>
        /// <param name="style">Style des Objekts</param>
        public static IImage GetIcon(IStyle style, IconProviderArgs args, bool topographic = false)
        {
            // Every color taken from the style goes through AutoInvert with args.BackColor before
            // recoloring.
            ColorTransformation ct = c => c.AutoInvert(args.BackColor);

            // The checks run in a fixed order, so a style implementing several interfaces gets the
            // first match: linear, then punctiform, textual, areal. A style matching none yields
            // null.
            var linearStyle = style as ILinearStyle;
            if (linearStyle != null)
                return GetLinearIcon(linearStyle, args.Size, topographic, ct);

            var punctiformStyle = style as IPunctiformStyle;
            if (punctiformStyle != null)
                return GetPointIcon(punctiformStyle, args.Size, ct);

            var textualStyle = style as ITextualStyle;
            if (textualStyle != null)
                return GetTextualIcon(textualStyle, args.Size, topographic, ct);

            var arealStyle = style as IArealStyle;
            if (arealStyle != null)
                return GetArealIcon(arealStyle, args.Size, topographic, ct);

            return null;
        }

        /// <summary>
        /// Lazily yields two mappings, black to cReplaceBlack and magenta to cReplaceMagenta;
        /// nothing is built until TransformColors enumerates the sequence.
        /// </summary>
        private static IEnumerable<ColorMap> CreateColorMap(Color cReplaceBlack, Color cReplaceMagenta)
        {
            var cm = new ColorMap();
            {
                cm.OldColor = Color.Black;
                cm.NewColor = cReplaceBlack;
            }
            yield return cm;

            {
                // A fresh ColorMap is created so the mapping already yielded keeps its black entry
                // instead of being overwritten.
                cm = new ColorMap();
                cm.OldColor = Color.Magenta;
                cm.NewColor = cReplaceMagenta;
                yield return cm;
            }
        }

        static Color XamlLineColor = ColorTranslator.FromHtml("#ff323232");

        public static IImage GetLinearIcon(ILinearStyle style, Size s, bool topographic, ColorTransformation colorTransformation)
        {
            // A style without a pen gets a transparent line color; the template's magenta is
            // mapped to black, so only its black parts take the line color.
            Color cLine = style.Pen != null ? style.Pen.Color : Color.Transparent;
            if (colorTransformation != null)
                cLine = colorTransformation(cLine);
            return GetLinearIcon(cLine, s, topographic);
        }

        public static IImage GetLinearIcon(Color cLine, Size s, bool topographic)
        {
            string strXaml = Resources.Typ_Linienlayer;
            if (topographic)
                strXaml = Resources.Typ_TopoLinienlayer;

            return GetResultIcon(cLine, Color.Black, strXaml, s);
        }

        public static IImage GetResultIcon(Color cReplaceBlack, Color cReplaceMagenta, string xamlDef, Size s)
        {
            var image = new XamlImage(xamlDef);
            if (image == null)
                return null;

            // The recolored intermediate image is disposed right after GetBitmap returns.
            using (var img = image.TransformColors(
                CreateColorMap(cReplaceBlack, cReplaceMagenta)))
                return img.GetBitmap(s, false);
        }

        public static IImage GetArealIcon(Color cLine, Color cFill, Size s, bool topographic)
        {
            string strXaml = Resources.Typ_Flachenlayer;
            if (topographic)
                strXaml = Resources.Typ_TopoFlachenlayer;

            return GetResultIcon(cLine, cFill, strXaml, s);
        }

        public static IImage GetArealIcon(IArealStyle ars, Size s, bool topographic, ColorTransformation colorTransformation)
        {
            // Without a pen the outline falls back to DarkGray, or to transparent for topographic
            // icons; without a brush the fill is transparent.
            Color defaultColor = topographic ? Color.Transparent : Color.DarkGray;

            Color cFill = ars.Brush == null ? Color.Transparent : ars.Brush.GetRepresentativeColor();
            Color cLine = ars.Pen == null ? defaultColor : ars.Pen.Color;

            if (colorTransformation != null)
            {
                cFill = colorTransformation(cFill);
                cLine = colorTransformation(cLine);
            }

            string strXaml = Resources.Typ_Flachenlayer;
            if (topographic)
                strXaml = Resources.Typ_TopoFlachenlayer;

            return GetResultIcon(cLine, cFill, strXaml, s);
        }

        public static IImage GetTextualIcon(Color cText, Color cFill, Size s, bool topographic)
        {
            string strXaml = Resources.Typ_Textlayer;
            if (topographic)
                strXaml = Resources.Typ_Topotextlayer;
            return GetResultIcon(cText, cFill, strXaml, s);
        }

        public static IImage GetTextualIcon(ITextualStyle ts, Size s, bool topographic, ColorTransformation colorTransformation)
        {
            // Text icons use only the brush's representative color; the magenta slot is always
            // transparent, unlike the color-based overload.
            Color cText = ts.Brush.GetRepresentativeColor();
            if (colorTransformation != null)
                cText = colorTransformation(cText);

            string strXaml = Resources.Typ_Textlayer;
            if (topographic)
                strXaml = Resources.Typ_Topotextlayer;
            return GetResultIcon(cText, Color.Transparent, strXaml, s);
        }

        public static IImage GetLabelledPointIcon(Color cText, Color cPoint, Size s)
        {
            string strXaml = Resources.Typ_Dekolayer;
            // The template's black takes the point color and its magenta the text color, the
            // reverse of the parameter order.
            return GetResultIcon(cPoint, cText, strXaml, s);
        }

        public static IImage GetPointIcon(Color cPoint, Size s)
        {
            string strXaml = Resources.Typ_Punktlayer;
            return GetResultIcon(cPoint, Color.Black, strXaml, s);
        }

        public static IImage GetPointIcon(IPunctiformStyle style, Size s, ColorTransformation colorTransformation)
        {
            // Only a BasicPunctiformStyle with an EditBrush supplies a color; any other punctiform
            // style gets black before the transformation.
            var bps = style as BasicPunctiformStyle;
            
            Color cFill = Color.Black;
            if (bps != null && (bps.EditBrush != null))
                cFill = bps.EditBrush.GetRepresentativeColor();

            if (colorTransformation != null)
                cFill = colorTransformation(cFill);

            return GetPointIcon(cFill, s);
        }
    }
}
