/*
 * Writes legend list entries as JSON with an extra "image" property that holds a rendered sample
 * of the entry. WriteJson first serializes the entry normally through the same serializer. This
 * works because CanConvert declines every type while _inactive is above zero, so the inner call
 * does not come back into this converter. Sample height, DPI and border colour come from the
 * settings of the serializer's ContractResolver, with 16 pixels, 96 DPI and black as fallbacks.
 * The sample is drawn with GDI+ into a bitmap inset by one pixel and then wrapped as an IImage.
 */
using System;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing;
using static System.Math;
using Pen = BriveVik.Drawing.Pen;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing.Imaging;
using Bitmap = System.Drawing.Bitmap;
using Color = BriveVik.Drawing.Color;
using Graphics = System.Drawing.Graphics;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
    /// <summary>
    /// Konvertiert Objekte der Schnittstelle ILegendListEntry in JSON-Repräsentation
    /// und liefert zusätzlich ein base64-codiertes PNG-Bild des Eintrags (und für die
    /// Größe des Bilds dann auch Standardwerte).
    /// </summary>
    internal class LegendListEntryConverter : WriteOnlyJsonConverter
    {
        /// <summary>
        /// A shared 1×1 transparent image, created on first use and returned for every entry whose
        /// sample height is zero or less.
        /// </summary>
        private static Lazy<IImage> _sEmptyImage = new Lazy<IImage>(CreateEmtyImage);
        /// <summary>
        /// Nesting depth of WriteJson on this instance, which CanConvert reads to stay out of the
        /// inner serialization.
        /// </summary>
        private int _inactive;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            _inactive++;
            try
            {
                JToken intCopy = JToken.FromObject(value, serializer);
                var lle = value as ILegendListEntry;
                // A value that does not serialize to an object is written unchanged and gets no
                // image.
                if (intCopy.Type != JTokenType.Object)
                {
                    intCopy.WriteTo(writer);
                    return;
                }

                var jo = (JObject)intCopy;
                int height = GetDefaultEntryImageSize(serializer, 16);
                int dpi = GetSampleImageDpI(serializer, 96);
                // The black fallback applies only when no settings are reachable; a settings
                // object passes on its own ThemedColorReplacement, which is Color.Empty by
                // default.
                Color baseBorder = GetSampleBorderColor(serializer, Color.Black);

                IImage sample = GetEntrySample(lle, height, dpi, baseBorder);
                if (sample != null)
                    jo.Add("image", ImageSerialization.GetImagePropertyContent(sample, null));
                jo.WriteTo(writer);
            }
            finally
            {
                _inactive--;
            }
        }

        private static int GetDefaultEntryImageSize(JsonSerializer serializer, int defSize)
        {
            var cr = serializer?.ContractResolver as ContractResolver;
            var sets = cr?.LegendDescriptionSerializationSettings;
            return sets?.DefaultEntryImageSize ?? defSize;
        }

        private static int GetSampleImageDpI(JsonSerializer serializer, int defDpI)
        {
            var cr = serializer?.ContractResolver as ContractResolver;
            var sets = cr?.LegendDescriptionSerializationSettings;
            return sets?.EntryImageDpI ?? defDpI;
        }

        private static Color GetSampleBorderColor(JsonSerializer serializer, Color defBorderColor)
        {
            var cr = serializer?.ContractResolver as ContractResolver;
            var sets = cr?.LegendDescriptionSerializationSettings;
            return sets?.ThemedColorReplacement ?? defBorderColor;
        }

        private static IImage CreateEmtyImage()
        {
            var toRet = WFBitmap.Create8(1, 1);
            toRet.SetPixel(0, 0, Color.Transparent);
            return toRet;
        }

        private IImage GetEntrySample(ILegendListEntry lle, int height, int dpi, Color borderColor)
        {
            // The height is capped at 200 pixels, so a display size that converts to 250 pixels
            // gives a 200-pixel sample.
            height = Min(200, GetEntrySampleFixedHeight(lle, height, dpi));
            if (height <= 0)
                return _sEmptyImage.Value;
            
            // lle is not null here, since CanConvert only accepts types that implement
            // ILegendListEntry.
            float width = lle.GetPreferredSampleWidth(height);
            var img = new Bitmap((int)Round(width), height);
            using (var gdi = Graphics.FromImage(img))
            {
                IGraphics g = gdi.FromGDI();
                g.PageUnit = GraphicsUnit.Pixel;
                g.Clear(Color.Transparent);
                g.CompositingQuality = BriveVik.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.SmoothingMode = BriveVik.Drawing.Drawing2D.SmoothingMode.HighQuality;
                const float artificialBorder = 1;
                // One pixel is kept free on each side, so a 32×16 bitmap gives the drawing
                // rectangle (1, 1, 30, 14).
                var rect = new RectangleF(artificialBorder, artificialBorder, img.Width - 2 * artificialBorder, img.Height - 2 * artificialBorder);
                using (var p = new Pen(borderColor, 0))
                {
                    var dsa = new DrawSampleArgs(g, rect, new SampleValueStyle(RectElementAppearance.Normal), p);
                    lle.DrawSample(dsa);
                }
            }
            // The resolution is set after drawing, so it only tags the image; the pixel size stays
            // as drawn.
            img.SetResolution(dpi, dpi);
            return img.FromGDI();
        }

        private int GetEntrySampleFixedHeight(ILegendListEntry lle, int defaultHeight, int dpi)
        {
            var ll = lle as LegendListEntry;
            var dp = ll?.Display;
            // Only a LegendListEntry whose display has a normalized size sets its own height; all
            // other entries use the default height passed in.
            if (dp?.NormalizedSize == null)
                return defaultHeight;
            var size = (int)Round(dp.NormalizedSize.Output.ToPixel(dpi));
            return size;
        }

        public override bool CanConvert(Type objectType)
        {
            if (_inactive > 0)
                return false;
            // The interface is matched by its simple name.
            return objectType.GetInterface(nameof(ILegendListEntry)) != null;
        }
    }
}
