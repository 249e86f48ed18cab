/*
 * Draws the icon for a coupling definition. Tall or square sizes get just a traffic light for the
 * row match quality. Wide sizes get three slots side by side: the light, a geocoder-type symbol
 * and a temporary marker. Lights are cached in a static dictionary shared by all instances, keyed
 * by quality and reused only at the same size. Two static methods convert between match qualities
 * and traffic-light values.
 */
using System.Collections.Generic;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Data.Common.Matching;
using MatchCalculator = BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Data.Common.Matching.UI;
using BriveVik.Easymap.Controls.Properties;
using Factories = BriveVik.Drawing.Factories;
using Size = BriveVik.Drawing.Size;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.Controls.Kopplung
{
    public class KopplungDefinitionIconProvider : IIconProvider
    {
        /// <summary>
        /// The properties below are read on each GetIcon call, so set them before asking for the
        /// icon.
        /// </summary>
        public IRowValuesMatchQualitiesProvider RowValuesMatchQualityProvider { get; set; }

        public GeocoderTypes GeocoderType { get; set; }

        public IconModes IconMode { get; set; }

        public bool IsTemporary { get; set; }

        public IImage GetIcon(IconProviderArgs args)
        {
            // Width equal to height counts as tall, so a square size also returns only the light
            // at full size.
            var aspectHigher = args.Size.Width <= args.Size.Height;
            if (aspectHigher)
            {
                return GetAmpel(RowValuesMatchQualityProvider, args.Size);
            }

            var img = Factories.Instance.CreateBitmap(args.Size.Width, args.Size.Height);
            using (var gr = Factories.Instance.CreateGraphics(img))
            {
                gr.SmoothingMode = SmoothingMode.AntiAlias;
                gr.InterpolationMode = InterpolationMode.HighQualityBicubic;

                // The light slot is at most one third of the width and at most two thirds of the
                // height, both with integer division. Example: for 60×16, 60/3 = 20 and min(16,
                // 20) = 16, then min(16, 16*2/3 = 10) = 10, so the light is 10×16 at x = 0.
                var r = new BriveVik.Drawing.Rectangle(0, 0, System.Math.Min(args.Size.Height, args.Size.Width / 3), args.Size.Height);
                r.Width = System.Math.Min(r.Width, r.Height * 2 / 3);
                var ampel = GetAmpel(RowValuesMatchQualityProvider, r.Size);
                if (ampel != null)
                {
                    gr.DrawImage(ampel, r.Location);
                }

                // The symbol slot is square and starts right after the light. In the 60×16 example
                // it covers x = 10 to 26; types other than the two checked below leave it blank.
                r.Offset(r.Width, 0);
                r.Width = r.Height;
                IBitmap img2 = null;
                if (this.GeocoderType == GeocoderTypes.GeocodeByArea)
                {
                    img2 = XamlImageCache.Instance.GetBitmap(BriveVik.Common.Resources.GeocodeByAreaKey, r.Size, args.BackColor);
                }
                else if (this.GeocoderType == GeocoderTypes.GeocodeByLocation)
                {
                    img2 = XamlImageCache.Instance.GetBitmap(BriveVik.Common.Resources.GeocodeByLatLon, r.Size, args.BackColor);
                }
                if (img2 != null)
                {
                    gr.DrawImage(img2, r.Location);
                }
                // The temporary marker goes into a third square slot (x = 26 to 42 in the example)
                // and is scaled into that rectangle.
                r.Offset(r.Width, 0);

                if (IsTemporary)
                {
                    gr.DrawImage(Resources.TmpVorschlag.FromGDI(), r);
                }

            }
            return img;
        }

        /// <summary>
        /// Returns null for Unknown quality, in which case the wide icon leaves the light slot blank.
        /// </summary>
        private static IImage GetAmpel(IRowValuesMatchQualitiesProvider qualityProvider, Size imageSize)
        {
            // A null provider yields the enum's default value.
            var rowQuality = (qualityProvider?.MatchQuality).GetValueOrDefault();
            if (rowQuality == RowValuesMatchQualities.Unknown) return null;

            if (_images == null)
            {
                // Capacity is the number of quality values, one image per quality.
                _images = new Dictionary<RowValuesMatchQualities, IImage>(System.Enum.GetValues(typeof(RowValuesMatchQualities)).Length);
            }

            IImage result;
            // A cached light is reused only at the exact size requested; otherwise it is redrawn
            // and replaces the entry, so each quality holds the image for the last size asked.
            if (_images.TryGetValue(rowQuality, out result) && result.Size == imageSize)
            {
                return result;
            }

            var ampelPainter = new AmpelPainter();
            var img = ampelPainter.GetImage(imageSize, ToAmpelValue(rowQuality), null);
            result = img;
            _images[rowQuality] = result;
            return result;
        }

        /// <summary>
        /// Unknown, and any value not listed, becomes NoMatch; FromAmpelValue maps NoMatch back to
        /// Unknown, so both directions round-trip.
        /// </summary>
        public static MatchCalculator.AmpelValues ToAmpelValue(RowValuesMatchQualities quality)
        {
            switch (quality)
            {
                case RowValuesMatchQualities.Good:
                    return MatchCalculator.AmpelValues.Green;
                case RowValuesMatchQualities.Medium:
                    return MatchCalculator.AmpelValues.Yellow;
                case RowValuesMatchQualities.Bad:
                    return MatchCalculator.AmpelValues.Red;
                default:
                    return MatchCalculator.AmpelValues.NoMatch;
            }
        }

        public static RowValuesMatchQualities FromAmpelValue(MatchCalculator.AmpelValues ampelValue)
        {
            switch (ampelValue)
            {
                case MatchCalculator.AmpelValues.Green:
                    return RowValuesMatchQualities.Good;
                case MatchCalculator.AmpelValues.Yellow:
                    return RowValuesMatchQualities.Medium;
                case MatchCalculator.AmpelValues.Red:
                    return RowValuesMatchQualities.Bad;
                default:
                    return RowValuesMatchQualities.Unknown;
            }
        }

        /// <summary>
        /// Static, so the cache is shared by every provider instance and lives as long as the type.
        /// </summary>
        private static Dictionary<RowValuesMatchQualities, Drawing.IImage> _images;
    }
}
