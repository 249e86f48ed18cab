/*
 * Maps requested font names to installed font families, using a substitution table and caching one
 * result per requested name. The list overload resolves the names in order and returns the first
 * one whose family was found, or the default font if none was. ResolveFont applies the table
 * entry, if there is one, and asks the font manager for the family. ToString turns a resolved
 * FontName back into a "Family Style" string.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Text;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public class FontNameSubstitution
    {
        private readonly FontName _defaultFont;
        private readonly IReadOnlyDictionary<string, ReplaceWith> _subst;
        private readonly FontManager _fontManager;
        /// <summary>
        /// Results are cached even when the name did not resolve, in which case the cached Family
        /// is null.
        /// </summary>
        private readonly ConcurrentDictionary<string, FontName> _substitutedFontForRequested = new ConcurrentDictionary<string, FontName>();


        public FontNameSubstitution(FontName defaultFont, IReadOnlyDictionary<string, ReplaceWith> substitutes)
        {
            _defaultFont = defaultFont;
            _subst = substitutes;
            _fontManager = WinformsFactory.Default.GetFontManager();
        }


        /// <summary>
        /// A null or empty list gives the default font. Select is lazy, so resolution stops at the
        /// first name that resolves.
        /// </summary>
        public FontName GetSubstitutedFontName(IEnumerable<string> fontNames)
        {
            if (fontNames == null)
                return _defaultFont;
            IEnumerable<FontName> resolvedFonts = fontNames.Select(GetSubstitutedFontName);
            // select first with not null font
            foreach (var font in resolvedFonts)
            {
                if (font.Family != null)
                    return font;
            }
            return _defaultFont;
        }


        /// <summary>
        /// Each distinct name is resolved once and then served from the cache.
        /// </summary>
        public FontName GetSubstitutedFontName(string fontToRequest)
        {
            return _substitutedFontForRequested.GetOrAdd(fontToRequest, ResolveFont);
        }


        private FontName ResolveFont(string fontName)
        {
            if (string.IsNullOrEmpty(fontName))
                return _defaultFont;
            float scaling = 1.0f;
            FontStyle fontStyleSubstitute = FontStyle.Regular;
            string fontNameSubstitute = fontName;
            // A table entry replaces the name, style and scaling. Without an entry the name is
            // tried as given, Regular, at scaling 1.0.
            if (_subst.TryGetValue(fontName, out var replaceWith))
            {
                fontNameSubstitute = replaceWith.Name;
                fontStyleSubstitute = replaceWith.Style;
                scaling = replaceWith.Scaling;
            }

            if (_fontManager.TryResolve(fontNameSubstitute, out var fontFamily))
                return new FontName(fontFamily, fontStyleSubstitute, scaling);
            // A null Family marks the name as unresolved, which the list overload skips over.
            return new FontName(null, fontStyleSubstitute, scaling);
        }


        /// <summary>
        /// Bold|Italic gives "Verdana Bold Italic" and Regular gives "Verdana Regular". An
        /// unresolved font gives null.
        /// </summary>
        public string ToString(FontName fontName)
        {
            if (fontName.Family == null)
                return null;
            string styleName = "";
            if (fontName.Style.HasFlag(FontStyle.Bold))
                styleName += "Bold ";
            if (fontName.Style.HasFlag(FontStyle.Italic))
                styleName += "Italic ";
            if (fontName.Style == FontStyle.Regular)
                styleName = "Regular ";

            return $"{fontName.Family?.Name} {styleName.TrimEnd()}";
        }
    }
}
