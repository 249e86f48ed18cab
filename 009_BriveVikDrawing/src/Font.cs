/*
 * Describes a font by family, size, style, unit, character set and vertical flag. Every
 * constructor overload chains into the six-argument one, which is the only place where arguments
 * are checked. After construction, only the three name fields can change: the internal system-font
 * constructor, SetFontName and Clone assign them. Heights are not computed here but asked from a
 * drawing factory, either through a measurement graphics or at a fixed resolution. Unit
 * conversions go through inches in unitConversionDpi.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Font of this drawing layer; mirrors System.Drawing.Font. The back ends cache their native
    /// font on it (CachedObject); metrics come from the drawing factory.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(FontConverter))]
    public sealed class Font : CachedObject, ICloneable
    {
        private readonly FontFamily fontFamily;
        private readonly float size;
        private readonly FontStyle style;
        private readonly GraphicsUnit unit;
        /// <summary>
        /// The initializer is always overwritten, because every constructor ends in the
        /// six-argument one, which assigns this field; the default of 1 really comes from the
        /// overloads that pass 1 themselves.
        /// </summary>
        private readonly byte gdiCharSet = 1;
        private readonly bool gdiVerticalFont;
        /// <summary>
        /// These three fields are the only ones not readonly, and Equals and GetHashCode ignore
        /// them.
        /// </summary>
        private string systemFontName;
        private string name;
        private string originalFontName;

        /// <summary>
        /// Copies family, size, unit, character set and vertical flag but none of the name fields,
        /// so a resolved or system font name is lost; a null prototype throws
        /// NullReferenceException while the arguments are read.
        /// </summary>
        public Font(Font prototype, FontStyle newStyle)
            : this(prototype.FontFamily, prototype.Size, newStyle, prototype.Unit, prototype.GdiCharSet, prototype.GdiVerticalFont)
        {
        }

        public Font(FontFamily family, float emSize, FontStyle style, GraphicsUnit unit)
            : this(family, emSize, style, unit, 1, false)
        {
        }

        public Font(FontFamily family, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet)
            : this(family, emSize, style, unit, gdiCharSet, false)
        {
        }

        public Font(FontFamily family, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet, bool gdiVerticalFont)
        {
            // All overloads reach these checks, so no Font exists with a null family, a size that
            // is not a finite positive number, or the Display unit.
            if (family == null)
                throw new ArgumentNullException("family");
            // For example 0, -2, NaN and PositiveInfinity are refused, while 0.001f is accepted.
            if (float.IsNaN(emSize) || float.IsInfinity(emSize) || emSize <= 0)
                throw new ArgumentException(Locale.GetText("Ungültige Schriftgröße: {0}", emSize), "emSize");
            // unitConversionDpi can convert from and to Display, but this check keeps Display from
            // ever being a font's own unit.
            if (unit == GraphicsUnit.Display)
                throw new ArgumentException(Locale.GetText("GraphicsUnit.Display ist für Schriften nicht erlaubt."), "unit");
            fontFamily = family;
            size = emSize;
            this.style = style;
            this.unit = unit;
            this.gdiCharSet = gdiCharSet;
            this.gdiVerticalFont = gdiVerticalFont;
        }

        /// <summary>
        /// Each string overload builds a new FontFamily, so two fonts made from the same name hold
        /// different family objects; Equals then relies on FontFamily.Equals to match them.
        /// </summary>
        public Font(string familyName, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet, bool gdiVerticalFont)
            : this(new FontFamily(familyName), emSize, style, unit, gdiCharSet, gdiVerticalFont)
        {
        }

        public Font(string familyName, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet)
            : this(new FontFamily(familyName), emSize, style, unit, gdiCharSet, false)
        {
        }

        public Font(FontFamily family, float emSize, FontStyle style)
            : this(family, emSize, style, GraphicsUnit.Point)
        {
        }

        public Font(FontFamily family, float emSize, GraphicsUnit unit)
            : this(family, emSize, FontStyle.Regular, unit)
        {
        }

        public Font(FontFamily family, float emSize)
            : this(family, emSize, FontStyle.Regular, GraphicsUnit.Point)
        {
        }

        public Font(string familyName, float emSize, FontStyle style, GraphicsUnit unit)
            : this(new FontFamily(familyName), emSize, style, unit)
        {
        }

        public Font(string familyName, float emSize, FontStyle style)
            : this(new FontFamily(familyName), emSize, style, GraphicsUnit.Point)
        {
        }

        public Font(string familyName, float emSize, GraphicsUnit unit)
            : this(new FontFamily(familyName), emSize, FontStyle.Regular, unit)
        {
        }

        public Font(string familyName, float emSize)
            : this(new FontFamily(familyName), emSize, FontStyle.Regular, GraphicsUnit.Point)
        {
        }

        /// <summary>
        /// A system font (see SystemFonts), in points.
        /// </summary>
        internal Font(string familyName, float emSize, string systemFontName)
            : this(new FontFamily(familyName), emSize, FontStyle.Regular, GraphicsUnit.Point)
        {
            // Assigned after the chained constructor returns, so a system font is always Regular
            // and measured in points.
            this.systemFontName = systemFontName;
        }

        [Browsable(false)]
        public FontFamily FontFamily
        {
            get { return fontFamily; }
        }

        /// <summary>
        /// The face name the back end resolved (SetFontName), else the family name.
        /// </summary>
        public string Name
        {
            // Before SetFontName is called, or after it is called with a null name, this falls
            // back to the family name.
            get { return name ?? fontFamily.Name; }
        }

        /// <summary>
        /// The name asked for when the back end substituted another face; null otherwise.
        /// </summary>
        [Browsable(false)]
        public string OriginalFontName
        {
            get { return originalFontName; }
        }

        public float Size
        {
            get { return size; }
        }

        [Browsable(false)]
        public float SizeInPoints
        {
            get
            {
                // Point needs no conversion; every other unit is converted at a fixed 96 dpi,
                // which only affects Pixel and World. For example, 16 Pixel is 16 / 96 = 0.1667
                // inch, times 72 gives 12 points.
                if (unit == GraphicsUnit.Point)
                    return size;
                float ret;
                unitConversionDpi(unit, GraphicsUnit.Point, 96f, size, out ret);
                return ret;
            }
        }

        [Browsable(false)]
        public FontStyle Style
        {
            get { return style; }
        }

        public bool Bold
        {
            get { return (style & FontStyle.Bold) != 0; }
        }

        public bool Italic
        {
            get { return (style & FontStyle.Italic) != 0; }
        }

        public bool Underline
        {
            get { return (style & FontStyle.Underline) != 0; }
        }

        public bool Strikeout
        {
            get { return (style & FontStyle.Strikeout) != 0; }
        }

        [TypeConverter(typeof(FontUnitConverter))]
        public GraphicsUnit Unit
        {
            get { return unit; }
        }

        public byte GdiCharSet
        {
            get { return gdiCharSet; }
        }

        public bool GdiVerticalFont
        {
            get { return gdiVerticalFont; }
        }

        [Browsable(false)]
        public bool IsSystemFont
        {
            get { return !string.IsNullOrEmpty(systemFontName); }
        }

        [Browsable(false)]
        public string SystemFontName
        {
            get { return systemFontName; }
        }

        /// <summary>
        /// The line spacing in pixels on the screen, rounded up.
        /// </summary>
        [Browsable(false)]
        public int Height
        {
            // Rounds up to whole pixels, so a height of 15.1 becomes 16, and an exact 15.0 stays
            // 15.
            get { return (int)Math.Ceiling(GetHeight()); }
        }

        /// <summary>
        /// Called by the back ends with the face they really use and the name asked for.
        /// </summary>
        public void SetFontName(string name, string originalFontName)
        {
            this.name = name;
            this.originalFontName = originalFontName;
        }

        /// <summary>
        /// The line spacing in pixels, measured on the measurement graphics of the current
        /// drawing factory.
        /// </summary>
        public float GetHeight()
        {
            // The using block disposes the measurement access even when GetHeight(g) returns from
            // inside it.
            using (var mga = new MeasurementGraphicsAccess())
            {
                var g = mga.Graphics;
                if (g != null)
                    return GetHeight(g);
            }
            // Used when the measurement access has no graphics; the result is then the height at
            // 96 dpi.
            return GetHeight(96f);
        }

        /// <summary>
        /// The line spacing in the page unit of graphics.
        /// </summary>
        public float GetHeight(IGraphics graphics)
        {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            float h;
            // The graphics' own factory is preferred so the height matches the back end that will
            // draw; Factories.Instance is only a fallback.
            var fact = graphics.DrawingFactory ?? Factories.Instance;
            // The factory reports failure by returning false, and this is turned into a
            // DrawingException rather than returning an unset height.
            if (!fact.GdipGetFontHeight(this, graphics, out h))
                throw new Exceptions.DrawingException(Locale.GetText("Die Schrifthöhe konnte nicht bestimmt werden."));
            return h;
        }

        /// <summary>
        /// The line spacing in pixels at the given resolution.
        /// </summary>
        public float GetHeight(float dpi)
        {
            float h;
            // Always asks Factories.Instance, unlike the overload that takes a graphics.
            if (!Factories.Instance.GdipGetFontHeightGivenDPI(this, dpi, out h))
                throw new Exceptions.DrawingException(Locale.GetText("Die Schrifthöhe konnte nicht bestimmt werden."));
            return h;
        }

        /// <summary>
        /// Converts value from one unit to another; World and Pixel use dpi. Based on the unit
        /// conversion of Mono's System.Drawing.Font.
        /// </summary>
        internal static void unitConversionDpi(GraphicsUnit fromUnit, GraphicsUnit toUnit, float dpi, float nSrc, out float nTrgt)
        {
            // Every unit is first converted to inches and then to the target unit. For example,
            // 8.25 Point to Millimeter is 8.25 / 72 = 0.11458 inch, times 25.4 gives about 2.910
            // mm.
            float inchs = 0;
            nTrgt = 0;

            switch (fromUnit)
            {
                case GraphicsUnit.Display:
                    inchs = nSrc / 75f;
                    break;
                case GraphicsUnit.Document:
                    inchs = nSrc / 300f;
                    break;
                case GraphicsUnit.Inch:
                    inchs = nSrc;
                    break;
                case GraphicsUnit.Millimeter:
                    inchs = nSrc / 25.4f;
                    break;
                case GraphicsUnit.Pixel:
                // Pixel and World are the only units that depend on dpi, so here dpi divides, and
                // in the second switch it multiplies.
                case GraphicsUnit.World:
                    inchs = nSrc / dpi;
                    break;
                case GraphicsUnit.Point:
                    inchs = nSrc / 72f;
                    break;
                // An undefined unit value throws here before any target is computed; the same
                // happens for an undefined target unit in the second switch.
                default:
                    throw new ArgumentException("Invalid GraphicsUnit");
            }

            switch (toUnit)
            {
                case GraphicsUnit.Display:
                    nTrgt = inchs * 75;
                    break;
                case GraphicsUnit.Document:
                    nTrgt = inchs * 300;
                    break;
                case GraphicsUnit.Inch:
                    nTrgt = inchs;
                    break;
                case GraphicsUnit.Millimeter:
                    nTrgt = inchs * 25.4f;
                    break;
                case GraphicsUnit.Pixel:
                case GraphicsUnit.World:
                    nTrgt = inchs * dpi;
                    break;
                case GraphicsUnit.Point:
                    nTrgt = inchs * 72;
                    break;
                default:
                    throw new ArgumentException("Invalid GraphicsUnit");
            }
        }

        public object Clone()
        {
            // The clone shares the same FontFamily instance, and the constructor checks pass again
            // because the values came from a valid font.
            var f = new Font(fontFamily, size, style, unit, gdiCharSet, gdiVerticalFont);
            // The name fields are not constructor arguments, so they are copied by hand; without
            // this the clone would lose its system font status and its resolved name.
            f.systemFontName = systemFontName;
            f.name = name;
            f.originalFontName = originalFontName;
            return f;
        }

        /// <summary>
        /// Fonts are equal when family, size, style, unit, character set and vertical flag are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var f = obj as Font;
            if (f == null)
                return false;
            // The three name fields are not compared, so a font whose face the back end
            // substituted still equals a new font with the same settings.
            return f.fontFamily.Equals(fontFamily) && f.size == size && f.style == style && f.unit == unit &&
                   f.gdiCharSet == gdiCharSet && f.gdiVerticalFont == gdiVerticalFont;
        }

        public override int GetHashCode()
        {
            // Rotates style by 13 bits, unit by 26 bits and the size hash by 7 bits, then XORs
            // them with the family hash. All four inputs are also compared in Equals, so equal
            // fonts get equal hashes.
            return unchecked((int)((((uint)style << 13) | ((uint)style >> 19)) ^
                                   (((uint)unit << 26) | ((uint)unit >> 6)) ^
                                   (((uint)size.GetHashCode() << 7) | ((uint)size.GetHashCode() >> 25)))) ^ fontFamily.GetHashCode();
        }

        public override string ToString()
        {
            // Prints the family name, not the resolved Name, and the unit as its number.
            return string.Format(CultureInfo.CurrentCulture, "[{0}: Name={1}, Size={2}, Units={3}, GdiCharSet={4}, GdiVerticalFont={5}]",
                GetType().Name, fontFamily.Name, size, (int)unit, gdiCharSet, gdiVerticalFont);
        }
    }
}
