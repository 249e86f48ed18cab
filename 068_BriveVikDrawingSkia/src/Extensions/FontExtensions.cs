/*
 * Builds Skia fonts and typefaces from library fonts. CreateTypeface asks Skia for the family by
 * name and style. When Skia substitutes another family, it searches a static list of typefaces
 * loaded through RegisterFontFile, so fonts must be registered before the text that uses them is
 * converted. FromFontBrush pairs such a font with the brush's first paint for drawing text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class FontExtensions
    {
        /// <summary>
        /// Horizontal stretch applied only to fonts made for drawing text in FromFontBrush.
        /// </summary>
        private const float DefaultTextScaling = 1.03f;

        /// <summary>
        /// Shared by all calls and only ever appended to.
        /// </summary>
        private static readonly List<SKTypeface> TypeFaces = new List<SKTypeface>();

        private static readonly Dictionary<FontStyle, SKFontStyle> Map = new Dictionary<FontStyle, SKFontStyle>
        {
            { FontStyle.Regular, SKFontStyle.Normal },
            { FontStyle.Italic, SKFontStyle.Italic },
            { FontStyle.Bold, SKFontStyle.Bold },
            { FontStyle.Bold|FontStyle.Italic, SKFontStyle.BoldItalic },
        };


        internal static SKFont ToSkia(this BriveVik.Drawing.Font font)
        {
            return CreateFont(font);
        }

        internal static (SKFont,SKPaint) FromFontBrush(this BriveVik.Drawing.Font font, BriveVik.Drawing.Brush brush)
        {
            // Only the first paint is used, so text drawn with a hatch brush gets the background
            // fill alone.
            var skPaint = brush.ToSkia().First();
            skPaint.IsAntialias = true;

            var sktypeface = CreateFont(font);
            sktypeface.ScaleX = DefaultTextScaling;
            return (sktypeface, skPaint);
        }
        private static SKFont CreateFont(Font font)
        {
            var typeFace = font.CreateTypeface();
            // ScaleX starts at 1 here; FromFontBrush overrides it afterwards.
            return new SKFont(typeFace,font.Size)
            {
                ScaleX = 1,
            };
        }


        private static (SKFontStyleSlant, int, int) ToCompareTuple(this SKFontStyle style)
        {
            return (style.Slant, style.Weight, style.Width);
        }

        public static SKTypeface CreateTypeface(this Font font)
        {
            var desiredStyle = font.Style.ToSkia();

            var typeFace = SKTypeface.FromFamilyName(font.FontFamily.Name, desiredStyle);

            var familyName = font.FontFamily.Name;
            // A differing family name means Skia returned a substitute.
            if (typeFace.FamilyName != familyName)
            {
                // Matches the family case-insensitively and the style by slant, weight and width
                // together. The first registered match wins, and with no match the substitute is
                // kept.
                var typeFaceWithFamilyName = TypeFaces.FirstOrDefault(x =>
                    string.Compare(x.FamilyName, familyName, StringComparison.OrdinalIgnoreCase) == 0
                    && x.FontStyle.ToCompareTuple() == desiredStyle.ToCompareTuple()
                );

                if (typeFaceWithFamilyName != null)
                {
                    typeFace = typeFaceWithFamilyName;
                }
            }

            return typeFace;
        }

        public static void RegisterFontFile(string fileToAdd)
        {
            // Files Skia cannot load give null and are skipped without error.
            var typeFace = SKTypeface.FromFile(fileToAdd);
            if (typeFace != null)
            {
                TypeFaces.Add(typeFace);
            }
        }


        internal static SKFontStyle ToSkia(this FontStyle style)
        {
            // Underline and strikeout are not typeface styles, so they are stripped before the
            // lookup: Bold with Underline maps to Bold.
            var style2 = style & ~(FontStyle.Underline | FontStyle.Strikeout);

            if (Map.TryGetValue(style2, out var ss))
            {
                return ss;
            }

            // Only the regular, bold, italic and bold-italic combinations are mapped.
            throw new ArgumentException($"{style} unknown!");
        }
    }
}
