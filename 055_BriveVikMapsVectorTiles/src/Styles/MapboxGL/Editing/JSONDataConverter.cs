/*
 * Extension helpers that convert between the style JSON's text values and drawing objects.
 * ParseColor reads colour text in the compact "rgb(r,g,b)" form, and ParseBrush and ParsePen build
 * on it. ToJsonColor and the brush and pen methods write the same form back, with opacity split
 * out as a 0–1 float. Numbers are read and written with the invariant culture, so decimal points
 * survive any system locale.
 */
using Newtonsoft.Json.Linq;
using BriveVik.Common;
using BriveVik.Drawing;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using Brush = BriveVik.Drawing.Brush;
using Color = BriveVik.Drawing.Color;
using Pen = BriveVik.Drawing.Pen;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Editing
{
    public static class JSONDataConverter
    {
        /// <summary>
        /// Returns value, boxed as object, only when item is null; otherwise returns item itself,
        /// whatever its type.
        /// </summary>
        public static object SetIfNull<T>(this object item, T value)
        {
            if (item == null)
            {
                return value;
            }

            return item;
        }

        public static Brush ParseBrush(this string item, byte opacity)
        {
            return new SolidBrush(ParseColor(item, opacity));
        }

        public static Pen ParsePen(this string item, byte opacity, float width)
        {
            return new Pen(ParseColor(item, opacity)) { Width = width };
        }

        public static bool TryParseOpacity(this string item, out byte opacity)
        {
            // The fraction is scaled by 255 and truncated by the cast: 0.5 gives 127.5, stored as
            // 127, and 1 gives 255.
            if (double.TryParse(item, NumberStyles.Any, CultureInfo.InvariantCulture, out double vDouble))
            {
                opacity = (byte)(255 * vDouble);
                return true;
            }

            opacity = 0;
            return false;
        }

        public static bool TryParseFloat(this string item, out float value)
        {
            if (float.TryParse(item, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                return true;
            }

            return false;
        }

        public static string ToJValueInvariantString(this object token)
        {
            // JValues are formatted with the invariant culture, so a float such as 1.5 stays
            // "1.5"; other tokens use their own ToString, and null stays null.
            JValue jValue = token as JValue;
            if (jValue != null)
            {
                return jValue.ToString(CultureInfo.InvariantCulture);
            }
            else if(token == null)
            {
                return null;
            }
            else
            {
                return token.ToString();
            }
        }

        public static Color ParseColor(this string item, byte opacity)
        {
            try
            {
                // Only the exact form without spaces matches: "rgb(255,100,100)" yields 255, 100
                // and 100, while "rgb(255, 100, 100)" finds no match.
                string regex = @"rgb\((\d{1,3}),(\d{1,3}),(\d{1,3})\)";

                MatchCollection matches = Regex.Matches(item, regex);
                // First throws when nothing matched; Skip(1) drops group 0, the whole match,
                // leaving the three captured numbers.
                var values = matches.Cast<Match>().First().Groups.Cast<Group>().Skip(1).Select(i => int.Parse(i.Value)).ToArray();

                if (values.Length != 3)
                {
                    throw new ArgumentException("Wrong number of values");
                }

                return Color.FromArgb(opacity, values[0], values[1], values[2]);
            }
            catch (Exception e)
            {
                throw new ArgumentException("Wrong format", e);
            }
        }

        public static string ToJsonColor(this BriveVik.Drawing.Color rgb)
        {
            var result = $"rgb({rgb.R:0},{rgb.G:0},{rgb.B:0})";

            return result;
        }

        public static (string color, float opacity) ToJsonColorAndOpacity(this Brush brush)
        {
            if (brush is SolidBrush solid)
            {
                // Alpha becomes a fraction, so A = 51 gives 0.2.
                return (solid.Color.ToJsonColor(), solid.Color.A / 255f);
            }

            throw new ArgumentException("Only SolidBrush is supported");
        }


        public static string ToJson(this float f)
        {
            return f.ToString(CultureInfo.InvariantCulture);
        }

        public static (string color, float opacity, string width) ToJsonWidthColorAndOpacity(this Pen inPen)
        {
            if (inPen is Pen p)
            {
                return (p.Color.ToJsonColor(), p.Color.A / 255f, p.Width.ToString(CultureInfo.InvariantCulture));
            }

            throw new ArgumentException("Only Pen is supported");
        }

        public static object[] Append(this object[] array, params object[] item)
        {
            // Builds a new array and leaves the input array as it was.
            return array.Concat(item).ToArray();
        }

        public static MapBoxStyleTypes ToMapBoxStyleType(this string item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // Hyphens are dropped and case is ignored, so "line" parses to MapBoxStyleTypes.Line
            // and a hyphenated name matches a member written without the hyphen; a name with no
            // matching member makes Enum.Parse throw.
            item = item.Replace("-", "");

            return (MapBoxStyleTypes)Enum.Parse(typeof(MapBoxStyleTypes), item, true);
        }
    }
}
