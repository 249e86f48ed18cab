/*
 * Defines the resolved font result (FontName), a substitution entry (ReplaceWith), and
 * ParseFontArray, which turns a text-font list into one installed FontName. The substitution table
 * is static and shared, so its resolution cache covers every ParseFontArray instance. The default
 * font, Segoe UI Regular, is used when nothing resolves.
 */
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public struct FontName
    {
        public FontFamily Family { get; }
        public FontStyle Style { get; }

        /// <summary>
        /// Scaling factor taken from the substitution entry; it is 1.0 when there is no entry.
        /// </summary>
        public float Scaling { get; }

        public FontName(FontFamily family, FontStyle style, float scaling = 1.0f)
        {
            Family = family;
            Style = style;
            Scaling = scaling;
        }
    }

    public struct ReplaceWith
    {
        public string Name { get; }
        public FontStyle Style { get; }
        public float Scaling { get; }

        public ReplaceWith(string name, FontStyle style = FontStyle.Regular, float scaling = 1.0f)
        {
            Name = name;
            Style = style;
            Scaling = scaling;
        }
    }

    public sealed class ParseFontArray
    {
        private readonly ParseTextArray _inner;

        public ParseFontArray(object json)
        {
            _inner = new ParseTextArray(json);
        }

        internal static readonly FontName DefaultFontName = new FontName(FontFamily.GenericSegoeUI, FontStyle.Regular);

        /// <summary>
        /// Keys match exactly, with the dictionary's default comparer. Names not in the table are
        /// tried as they stand. ["Frutiger Neue Condensed Bold", "Arial"] gives bold Verdana at
        /// 0.75 if Verdana resolves; otherwise Arial is tried.
        /// </summary>
        internal static readonly FontNameSubstitution FontNameSubstitution = new FontNameSubstitution(
            DefaultFontName,
            new Dictionary<string, ReplaceWith>
            {
                { "Frutiger Neue", new ReplaceWith("Verdana") },
                { "Frutiger Neue Regular", new ReplaceWith("Verdana") },
                { "Frutiger Neue Bold", new ReplaceWith("Verdana", FontStyle.Bold) },
                { "Frutiger Neue Italic", new ReplaceWith("Verdana", FontStyle.Italic) },
                { "Frutiger Neue Medium", new ReplaceWith("Verdana") },
                { "Frutiger Neue Condensed", new ReplaceWith("Verdana") },
                { "Frutiger Neue Condensed Regular", new ReplaceWith("Verdana") },
                { "Frutiger Neue Condensed Bold", new ReplaceWith("Verdana", FontStyle.Bold, 0.75f) }, // 0.75 factor to save space
                { "Frutiger Neue Condensed Italic", new ReplaceWith("Verdana", FontStyle.Italic) },
                { "Frutiger Neue Condensed Medium", new ReplaceWith("Verdana") },

                { "Roboto Medium", new ReplaceWith("Roboto") },
                { "Roboto Medium Italic", new ReplaceWith("Roboto", FontStyle.Italic) },

                { "Roboto Condensed", new ReplaceWith("Roboto") },
                { "Roboto Condensed Italic", new ReplaceWith("Roboto", FontStyle.Italic) },

                { "Noto Sans ExtraCondensed Light", new ReplaceWith("Segoe UI Light") },
            });


        /// <summary>
        /// An empty or null font list gives DefaultFontName.
        /// </summary>
        public FontName GetValue(ParsingTileParameters parameters)
        {
            string[] fonts = _inner.GetValue(parameters);
            var value = FontNameSubstitution.GetSubstitutedFontName(fonts);

            return value;
        }
    }
}
