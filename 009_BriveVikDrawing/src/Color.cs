/*
 * Holds a colour as a packed ARGB number plus a flag word recording whether it is empty, built
 * from components, known, named or a system colour, together with a known-colour index and an
 * optional name. The factories fill these fields: FromArgb validates and packs channels,
 * FromKnownColor and the colour properties defer to the KnownColors table, and FromName falls back
 * to a named transparent black. Value fills in a known colour's number from the table while it is
 * still zero, and Name is computed lazily; both caches write into the struct instance being read.
 * Equality weighs the number and the flags, and names only for named colours.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Drawing
{
    /// <summary>
    /// ARGB colour of this drawing layer; mirrors System.Drawing.Color (empty, known, named and
    /// system colours). The back ends convert it with ToGDI/FromGDI through ToArgb/FromArgb.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ColorConverter))]
    public struct Color : IEquatable<Color>
    {
        /// <summary>
        /// Bits of the state field; they combine, so a FromName fallback carries ARGB | Named.
        /// Empty is the absence of every bit, which FromArgb and FromName never produce.
        /// </summary>
        [Flags]
        internal enum ColorType : short
        {
            Empty = 0,
            /// <summary>
            /// Marks colours whose number may come from the KnownColors table; Value tests this bit
            /// before filling a zero value.
            /// </summary>
            Known = 1,
            ARGB = 2,
            /// <summary>
            /// Added by FromName to a fallback colour that carries a free-form name.
            /// </summary>
            Named = 4,
            /// <summary>
            /// Nothing in this struct sets this bit, so IsSystemColor reflects only the state the
            /// KnownColors table gives.
            /// </summary>
            System = 8
        }

        /// <summary>
        /// All fields zero: state has no bits, so IsEmpty is true, and ToArgb gives 0 just as
        /// FromArgb(0) does; == still tells the two apart through its IsEmpty check.
        /// </summary>
        public static readonly Color Empty = new Color();

        // The packed value is alpha<<24 | red<<16 | green<<8 | blue.
        private long value;
        /// <summary>
        /// Set of ColorType bits, tested with masks by the Is properties and compared with 0 by
        /// IsEmpty.
        /// </summary>
        internal short state;
        /// <summary>
        /// Index into KnownColor; Value reads it when the Known bit is set, Name when a named bit
        /// is set, and ToKnownColor returns it as is.
        /// </summary>
        internal short knownColor;
        /// <summary>
        /// Null until FromName assigns it or Name computes and caches it; once set it also enters
        /// GetHashCode.
        /// </summary>
        internal string name;

        /// <summary>
        /// FromArgb stores its int sum sign-extended, so an alpha of 128 or more gives a negative
        /// long, while a number filled in from the table is masked to 0..0xFFFFFFFF; ToArgb and the
        /// channel properties cut to 32 bits or one byte and read both forms alike.
        /// </summary>
        internal long Value
        {
            // The filled number is written into this instance, so later reads skip the lookup, but
            // a copy taken before the first read still holds 0. Example of the mask: if the
            // table's ToArgb returns -1, the widening to long sets all 64 bits and the mask leaves
            // 4294967295. A known colour whose table number is itself 0 is looked up again on
            // every read.
            get
            {
                // A known colour created without a value takes it from the table.
                if (value == 0 && IsKnownColor)
                    value = KnownColors.FromKnownColor((KnownColor)knownColor).ToArgb() & 0xFFFFFFFF;
                return value;
            }
            // Within this struct only FromArgb calls the setter; it writes the raw number without
            // touching state, so flags must be set separately.
            set { this.value = value; }
        }

        /// <summary>
        /// Opaque shorthand: alpha is fixed at 255 and the three channels still go through the
        /// 0..255 checks.
        /// </summary>
        public static Color FromArgb(int red, int green, int blue)
        {
            return FromArgb(255, red, green, blue);
        }

        public static Color FromArgb(int alpha, int red, int green, int blue)
        {
            // Validation comes before packing, so any channel outside 0..255 throws
            // ArgumentException naming the first failing one, in the order alpha, red, green,
            // blue.
            CheckARGBValues(alpha, red, green, blue);
            // Starts from the default value, so knownColor stays 0 and name stays null.
            Color color = new Color();
            // Only the ARGB bit: the result is neither empty, known nor named, even when its
            // channels match a named colour.
            color.state = (short)ColorType.ARGB;
            // Example: FromArgb(255, 255, 0, 0) gives (int)0xFF000000 = -16777216, plus 255 << 16
            // = 16711680, for -65536; A reads (byte)(-65536 >> 24) = 255, R 255, G and B 0.
            color.Value = (int)((uint)alpha << 24) + (red << 16) + (green << 8) + blue;
            return color;
        }

        public static Color FromArgb(int alpha, Color baseColor)
        {
            // Keeps only the base colour's red, green and blue, so its name and its known or
            // system flags are dropped; the new alpha is range-checked like any FromArgb call.
            return FromArgb(alpha, baseColor.R, baseColor.G, baseColor.B);
        }

        public static Color FromArgb(int argb)
        {
            // Each shift is masked with 0xFF so the sign bits that >> carries in for negative
            // input never reach a channel. Example: argb = -65536 gives alpha 255, red 255, green
            // 0, blue 0, which repacks to -65536; as every channel then lies in 0..255, this
            // overload cannot throw.
            return FromArgb((argb >> 24) & 0x0FF, (argb >> 16) & 0x0FF, (argb >> 8) & 0x0FF, argb & 0x0FF);
        }

        /// <summary>
        /// hue in degrees, luminance and saturation between 0 and 1; opaque.
        /// </summary>
        public static Color FromHLS(float hue, float luminance, float saturation)
        {
            // The conversion itself lives in ColorExtensions.FromHLSA; this overload only fixes
            // alpha at 255.
            return ColorExtensions.FromHLSA(hue, luminance, saturation, 255);
        }

        /// <summary>
        /// Alpha is a byte here, so it is within 0..255 by its type.
        /// </summary>
        public static Color FromHLSA(float hue, float luminance, float saturation, byte alpha)
        {
            return ColorExtensions.FromHLSA(hue, luminance, saturation, alpha);
        }

        /// <summary>
        /// This struct never sets knownColor or the Known bit itself; those come from the
        /// KnownColors table.
        /// </summary>
        public static Color FromKnownColor(KnownColor color)
        {
            return KnownColors.FromKnownColor(color);
        }

        /// <summary>
        /// A name that is no known colour gives transparent black carrying that name.
        /// </summary>
        public static Color FromName(string name)
        {
            KnownColor kc;
            // Matching ignores case. Enum.TryParse also accepts numeric text, so IsDefined keeps
            // only values that are members of KnownColor; a null name skips both tests and takes
            // the fallback.
            if (name != null && Enum.TryParse(name, true, out kc) && Enum.IsDefined(typeof(KnownColor), kc))
                return KnownColors.FromKnownColor(kc);
            // Fallback: a zero number with the ARGB bit, to which the name and the Named bit are
            // added, so IsNamedColor is true. Two such colours are equal only when their names
            // match exactly, since == compares Name with ordinal string equality; FromName with
            // Foo and with foo, neither known, are unequal.
            Color d = FromArgb(0);
            d.name = name;
            d.state |= (short)ColorType.Named;
            return d;
        }

        public int ToArgb()
        {
            // Casting the long to int keeps its low 32 bits, so a sign-extended number from
            // FromArgb and a masked one from the table yield the same int.
            return (int)Value;
        }

        /// <summary>
        /// Compares only the ARGB values, not names or kinds as == does.
        /// </summary>
        public bool IsSameARGB(Color other)
        {
            // Example: Color.Empty and FromArgb(0) both give 0 here, while == reports them
            // different.
            return ToArgb() == other.ToArgb();
        }

        /// <summary>
        /// Returns the stored index whatever the state; for colours from FromArgb or a FromName
        /// fallback it is 0 cast to KnownColor.
        /// </summary>
        public KnownColor ToKnownColor()
        {
            return (KnownColor)knownColor;
        }

        /// <summary>
        /// Only the Known bit counts, so a FromName fallback is named but not known.
        /// </summary>
        public bool IsKnownColor
        {
            get { return (state & ((short)ColorType.Known)) != 0; }
        }

        public bool IsSystemColor
        {
            get { return (state & ((short)ColorType.System)) != 0; }
        }

        /// <summary>
        /// True for either the Known or the Named bit, so known colours and FromName fallbacks both
        /// count as named; Name, ToString and == branch on this.
        /// </summary>
        public bool IsNamedColor
        {
            get { return (state & (short)(ColorType.Known | ColorType.Named)) != 0; }
        }

        /// <summary>
        /// Tests equality with 0 rather than one bit, so only a colour whose state has no bits at
        /// all is empty; FromArgb(0) is not.
        /// </summary>
        public bool IsEmpty
        {
            get { return state == (short)ColorType.Empty; }
        }

        /// <summary>
        /// Each channel shifts the packed number down and keeps its low byte through the byte cast,
        /// which makes the sign of Value irrelevant; see the FromArgb example.
        /// </summary>
        public byte A
        {
            get { return (byte)(Value >> 24); }
        }

        public byte R
        {
            get { return (byte)(Value >> 16); }
        }

        public byte G
        {
            get { return (byte)(Value >> 8); }
        }

        /// <summary>
        /// No shift is needed: the byte cast keeps the lowest eight bits.
        /// </summary>
        public byte B
        {
            get { return (byte)Value; }
        }

        public string Name
        {
            get
            {
                // Computed once and cached in this instance: a named colour with no stored name
                // asks KnownColors for the name of its index, anything else gets ToArgb in
                // lower-case hex with no prefix or leading zeros, so -65536 becomes ffff0000,
                // FromArgb(0, 0, 0, 255) becomes ff and Empty becomes 0.
                if (name == null)
                {
                    if (IsNamedColor)
                        name = KnownColors.GetName(knownColor);
                    else
                        name = string.Format("{0:x}", ToArgb());
                }
                return name;
            }
        }

        public override int GetHashCode()
        {
            // XORs Value with its upper half, the state bits and the index shifted right by 16,
            // then mixes in the name's hash when a name is stored.
            int hc = (int)(Value ^ (Value >> 32) ^ state ^ (knownColor >> 16));
            if (name != null)
                hc ^= name.GetHashCode();
            return hc;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a Color, null included, is unequal; a boxed Color goes
            // through the typed overload and so through ==.
            return obj is Color && Equals((Color)obj);
        }

        public bool Equals(Color other)
        {
            return this == other;
        }

        public static bool operator ==(Color left, Color right)
        {
            // Checks run cheapest first: the packed numbers, then the named, system and empty
            // flags, with names last; the Known bit is never compared directly, only through
            // IsNamedColor.
            if (left.Value != right.Value)
                return false;
            // Example: a FromName fallback and FromArgb(0) share the number 0 but differ here, so
            // they are unequal.
            if (left.IsNamedColor != right.IsNamedColor)
                return false;
            if (left.IsSystemColor != right.IsSystemColor)
                return false;
            // Separates Color.Empty from FromArgb(0), which pass every earlier check.
            if (left.IsEmpty != right.IsEmpty)
                return false;
            if (left.IsNamedColor)
            {
                // Then both are named (see previous check) and so we need to compare them
                // but otherwise we don't as it kills performance (Name calls String.Format)
                if (left.Name != right.Name)
                    return false;
            }
            return true;
        }

        public static bool operator !=(Color left, Color right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            // Empty is tested first, so an empty colour never reaches Name, which would otherwise
            // give the hex text 0.
            if (IsEmpty)
                return "Color [Empty]";
            // Use the property here, not the field.
            if (IsNamedColor)
                return "Color [" + Name + "]";
            // Colours that are not named list the four channels as decimal numbers in the current
            // culture; FromArgb(255, 255, 0, 0) gives Color [A=255, R=255, G=0, B=0].
            return string.Format(CultureInfo.CurrentCulture, "Color [A={0}, R={1}, G={2}, B={3}]", A, R, G, B);
        }

        /// <summary>
        /// Inclusive range 0..255 per channel, checked red, green, blue in turn; the first channel
        /// out of range is reported and the rest are not examined.
        /// </summary>
        private static void CheckRGBValues(int red, int green, int blue)
        {
            if ((red > 255) || (red < 0))
                throw CreateColorArgumentException(red, "red");
            if ((green > 255) || (green < 0))
                throw CreateColorArgumentException(green, "green");
            if ((blue > 255) || (blue < 0))
                throw CreateColorArgumentException(blue, "blue");
        }

        /// <summary>
        /// Returns the exception for the caller to throw; its text holds the bad value and the
        /// channel name, so red = 300 yields a message beginning '300' is not a valid value for
        /// 'red'.
        /// </summary>
        private static ArgumentException CreateColorArgumentException(int value, string color)
        {
            return new ArgumentException(string.Format("'{0}' is not a valid value for '{1}'. '{1}' should be greater or equal to 0 and less than or equal to 255.", value, color));
        }

        /// <summary>
        /// Alpha is checked first, so a call with both alpha and red out of range reports alpha.
        /// </summary>
        private static void CheckARGBValues(int alpha, int red, int green, int blue)
        {
            if ((alpha > 255) || (alpha < 0))
                throw CreateColorArgumentException(alpha, "alpha");
            CheckRGBValues(red, green, blue);
        }

        /// <summary>
        /// Every colour property below does a fresh table lookup on each read; nothing is cached in
        /// this struct, and the fields of the result are whatever KnownColors.FromKnownColor sets.
        /// </summary>
        public static Color Transparent
        {
            get { return KnownColors.FromKnownColor(KnownColor.Transparent); }
        }

        /// <summary>
        /// The colour properties run in alphabetical order and each passes its own KnownColor
        /// member, so adding one needs a matching member in that enumeration.
        /// </summary>
        public static Color AliceBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.AliceBlue); }
        }

        public static Color AntiqueWhite
        {
            get { return KnownColors.FromKnownColor(KnownColor.AntiqueWhite); }
        }

        public static Color Aqua
        {
            get { return KnownColors.FromKnownColor(KnownColor.Aqua); }
        }

        public static Color Aquamarine
        {
            get { return KnownColors.FromKnownColor(KnownColor.Aquamarine); }
        }

        public static Color Azure
        {
            get { return KnownColors.FromKnownColor(KnownColor.Azure); }
        }

        public static Color Beige
        {
            get { return KnownColors.FromKnownColor(KnownColor.Beige); }
        }

        public static Color Bisque
        {
            get { return KnownColors.FromKnownColor(KnownColor.Bisque); }
        }

        public static Color Black
        {
            get { return KnownColors.FromKnownColor(KnownColor.Black); }
        }

        public static Color BlanchedAlmond
        {
            get { return KnownColors.FromKnownColor(KnownColor.BlanchedAlmond); }
        }

        public static Color Blue
        {
            get { return KnownColors.FromKnownColor(KnownColor.Blue); }
        }

        public static Color BlueViolet
        {
            get { return KnownColors.FromKnownColor(KnownColor.BlueViolet); }
        }

        public static Color Brown
        {
            get { return KnownColors.FromKnownColor(KnownColor.Brown); }
        }

        public static Color BurlyWood
        {
            get { return KnownColors.FromKnownColor(KnownColor.BurlyWood); }
        }

        public static Color CadetBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.CadetBlue); }
        }

        public static Color Chartreuse
        {
            get { return KnownColors.FromKnownColor(KnownColor.Chartreuse); }
        }

        public static Color Chocolate
        {
            get { return KnownColors.FromKnownColor(KnownColor.Chocolate); }
        }

        public static Color Coral
        {
            get { return KnownColors.FromKnownColor(KnownColor.Coral); }
        }

        public static Color CornflowerBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.CornflowerBlue); }
        }

        public static Color Cornsilk
        {
            get { return KnownColors.FromKnownColor(KnownColor.Cornsilk); }
        }

        public static Color Crimson
        {
            get { return KnownColors.FromKnownColor(KnownColor.Crimson); }
        }

        public static Color Cyan
        {
            get { return KnownColors.FromKnownColor(KnownColor.Cyan); }
        }

        public static Color DarkBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkBlue); }
        }

        public static Color DarkCyan
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkCyan); }
        }

        public static Color DarkGoldenrod
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkGoldenrod); }
        }

        public static Color DarkGray
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkGray); }
        }

        public static Color DarkGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkGreen); }
        }

        public static Color DarkKhaki
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkKhaki); }
        }

        public static Color DarkMagenta
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkMagenta); }
        }

        public static Color DarkOliveGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkOliveGreen); }
        }

        public static Color DarkOrange
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkOrange); }
        }

        public static Color DarkOrchid
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkOrchid); }
        }

        public static Color DarkRed
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkRed); }
        }

        public static Color DarkSalmon
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkSalmon); }
        }

        public static Color DarkSeaGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkSeaGreen); }
        }

        public static Color DarkSlateBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkSlateBlue); }
        }

        public static Color DarkSlateGray
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkSlateGray); }
        }

        public static Color DarkTurquoise
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkTurquoise); }
        }

        public static Color DarkViolet
        {
            get { return KnownColors.FromKnownColor(KnownColor.DarkViolet); }
        }

        public static Color DeepPink
        {
            get { return KnownColors.FromKnownColor(KnownColor.DeepPink); }
        }

        public static Color DeepSkyBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.DeepSkyBlue); }
        }

        public static Color DimGray
        {
            get { return KnownColors.FromKnownColor(KnownColor.DimGray); }
        }

        public static Color DodgerBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.DodgerBlue); }
        }

        public static Color Firebrick
        {
            get { return KnownColors.FromKnownColor(KnownColor.Firebrick); }
        }

        public static Color FloralWhite
        {
            get { return KnownColors.FromKnownColor(KnownColor.FloralWhite); }
        }

        public static Color ForestGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.ForestGreen); }
        }

        public static Color Fuchsia
        {
            get { return KnownColors.FromKnownColor(KnownColor.Fuchsia); }
        }

        public static Color Gainsboro
        {
            get { return KnownColors.FromKnownColor(KnownColor.Gainsboro); }
        }

        public static Color GhostWhite
        {
            get { return KnownColors.FromKnownColor(KnownColor.GhostWhite); }
        }

        public static Color Gold
        {
            get { return KnownColors.FromKnownColor(KnownColor.Gold); }
        }

        public static Color Goldenrod
        {
            get { return KnownColors.FromKnownColor(KnownColor.Goldenrod); }
        }

        public static Color Gray
        {
            get { return KnownColors.FromKnownColor(KnownColor.Gray); }
        }

        public static Color Green
        {
            get { return KnownColors.FromKnownColor(KnownColor.Green); }
        }

        public static Color GreenYellow
        {
            get { return KnownColors.FromKnownColor(KnownColor.GreenYellow); }
        }

        public static Color Honeydew
        {
            get { return KnownColors.FromKnownColor(KnownColor.Honeydew); }
        }

        public static Color HotPink
        {
            get { return KnownColors.FromKnownColor(KnownColor.HotPink); }
        }

        public static Color IndianRed
        {
            get { return KnownColors.FromKnownColor(KnownColor.IndianRed); }
        }

        public static Color Indigo
        {
            get { return KnownColors.FromKnownColor(KnownColor.Indigo); }
        }

        public static Color Ivory
        {
            get { return KnownColors.FromKnownColor(KnownColor.Ivory); }
        }

        public static Color Khaki
        {
            get { return KnownColors.FromKnownColor(KnownColor.Khaki); }
        }

        public static Color Lavender
        {
            get { return KnownColors.FromKnownColor(KnownColor.Lavender); }
        }

        public static Color LavenderBlush
        {
            get { return KnownColors.FromKnownColor(KnownColor.LavenderBlush); }
        }

        public static Color LawnGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.LawnGreen); }
        }

        public static Color LemonChiffon
        {
            get { return KnownColors.FromKnownColor(KnownColor.LemonChiffon); }
        }

        public static Color LightBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightBlue); }
        }

        public static Color LightCoral
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightCoral); }
        }

        public static Color LightCyan
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightCyan); }
        }

        public static Color LightGoldenrodYellow
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightGoldenrodYellow); }
        }

        public static Color LightGray
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightGray); }
        }

        public static Color LightGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightGreen); }
        }

        public static Color LightPink
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightPink); }
        }

        public static Color LightSalmon
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightSalmon); }
        }

        public static Color LightSeaGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightSeaGreen); }
        }

        public static Color LightSkyBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightSkyBlue); }
        }

        public static Color LightSlateGray
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightSlateGray); }
        }

        public static Color LightSteelBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightSteelBlue); }
        }

        public static Color LightYellow
        {
            get { return KnownColors.FromKnownColor(KnownColor.LightYellow); }
        }

        public static Color Lime
        {
            get { return KnownColors.FromKnownColor(KnownColor.Lime); }
        }

        public static Color LimeGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.LimeGreen); }
        }

        public static Color Linen
        {
            get { return KnownColors.FromKnownColor(KnownColor.Linen); }
        }

        public static Color Magenta
        {
            get { return KnownColors.FromKnownColor(KnownColor.Magenta); }
        }

        public static Color Maroon
        {
            get { return KnownColors.FromKnownColor(KnownColor.Maroon); }
        }

        public static Color MediumAquamarine
        {
            get { return KnownColors.FromKnownColor(KnownColor.MediumAquamarine); }
        }

        public static Color MediumBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.MediumBlue); }
        }

        public static Color MediumOrchid
        {
            get { return KnownColors.FromKnownColor(KnownColor.MediumOrchid); }
        }

        public static Color MediumPurple
        {
            get { return KnownColors.FromKnownColor(KnownColor.MediumPurple); }
        }

        public static Color MediumSeaGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.MediumSeaGreen); }
        }

        public static Color MediumSlateBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.MediumSlateBlue); }
        }

        public static Color MediumSpringGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.MediumSpringGreen); }
        }

        public static Color MediumTurquoise
        {
            get { return KnownColors.FromKnownColor(KnownColor.MediumTurquoise); }
        }

        public static Color MediumVioletRed
        {
            get { return KnownColors.FromKnownColor(KnownColor.MediumVioletRed); }
        }

        public static Color MidnightBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.MidnightBlue); }
        }

        public static Color MintCream
        {
            get { return KnownColors.FromKnownColor(KnownColor.MintCream); }
        }

        public static Color MistyRose
        {
            get { return KnownColors.FromKnownColor(KnownColor.MistyRose); }
        }

        public static Color Moccasin
        {
            get { return KnownColors.FromKnownColor(KnownColor.Moccasin); }
        }

        public static Color NavajoWhite
        {
            get { return KnownColors.FromKnownColor(KnownColor.NavajoWhite); }
        }

        public static Color Navy
        {
            get { return KnownColors.FromKnownColor(KnownColor.Navy); }
        }

        public static Color OldLace
        {
            get { return KnownColors.FromKnownColor(KnownColor.OldLace); }
        }

        public static Color Olive
        {
            get { return KnownColors.FromKnownColor(KnownColor.Olive); }
        }

        public static Color OliveDrab
        {
            get { return KnownColors.FromKnownColor(KnownColor.OliveDrab); }
        }

        public static Color Orange
        {
            get { return KnownColors.FromKnownColor(KnownColor.Orange); }
        }

        public static Color OrangeRed
        {
            get { return KnownColors.FromKnownColor(KnownColor.OrangeRed); }
        }

        public static Color Orchid
        {
            get { return KnownColors.FromKnownColor(KnownColor.Orchid); }
        }

        public static Color PaleGoldenrod
        {
            get { return KnownColors.FromKnownColor(KnownColor.PaleGoldenrod); }
        }

        public static Color PaleGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.PaleGreen); }
        }

        public static Color PaleTurquoise
        {
            get { return KnownColors.FromKnownColor(KnownColor.PaleTurquoise); }
        }

        public static Color PaleVioletRed
        {
            get { return KnownColors.FromKnownColor(KnownColor.PaleVioletRed); }
        }

        public static Color PapayaWhip
        {
            get { return KnownColors.FromKnownColor(KnownColor.PapayaWhip); }
        }

        public static Color PeachPuff
        {
            get { return KnownColors.FromKnownColor(KnownColor.PeachPuff); }
        }

        public static Color Peru
        {
            get { return KnownColors.FromKnownColor(KnownColor.Peru); }
        }

        public static Color Pink
        {
            get { return KnownColors.FromKnownColor(KnownColor.Pink); }
        }

        public static Color Plum
        {
            get { return KnownColors.FromKnownColor(KnownColor.Plum); }
        }

        public static Color PowderBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.PowderBlue); }
        }

        public static Color Purple
        {
            get { return KnownColors.FromKnownColor(KnownColor.Purple); }
        }

        public static Color Red
        {
            get { return KnownColors.FromKnownColor(KnownColor.Red); }
        }

        public static Color RosyBrown
        {
            get { return KnownColors.FromKnownColor(KnownColor.RosyBrown); }
        }

        public static Color RoyalBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.RoyalBlue); }
        }

        public static Color SaddleBrown
        {
            get { return KnownColors.FromKnownColor(KnownColor.SaddleBrown); }
        }

        public static Color Salmon
        {
            get { return KnownColors.FromKnownColor(KnownColor.Salmon); }
        }

        public static Color SandyBrown
        {
            get { return KnownColors.FromKnownColor(KnownColor.SandyBrown); }
        }

        public static Color SeaGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.SeaGreen); }
        }

        public static Color SeaShell
        {
            get { return KnownColors.FromKnownColor(KnownColor.SeaShell); }
        }

        public static Color Sienna
        {
            get { return KnownColors.FromKnownColor(KnownColor.Sienna); }
        }

        public static Color Silver
        {
            get { return KnownColors.FromKnownColor(KnownColor.Silver); }
        }

        public static Color SkyBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.SkyBlue); }
        }

        public static Color SlateBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.SlateBlue); }
        }

        public static Color SlateGray
        {
            get { return KnownColors.FromKnownColor(KnownColor.SlateGray); }
        }

        public static Color Snow
        {
            get { return KnownColors.FromKnownColor(KnownColor.Snow); }
        }

        public static Color SpringGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.SpringGreen); }
        }

        public static Color SteelBlue
        {
            get { return KnownColors.FromKnownColor(KnownColor.SteelBlue); }
        }

        public static Color Tan
        {
            get { return KnownColors.FromKnownColor(KnownColor.Tan); }
        }

        public static Color Teal
        {
            get { return KnownColors.FromKnownColor(KnownColor.Teal); }
        }

        public static Color Thistle
        {
            get { return KnownColors.FromKnownColor(KnownColor.Thistle); }
        }

        public static Color Tomato
        {
            get { return KnownColors.FromKnownColor(KnownColor.Tomato); }
        }

        public static Color Turquoise
        {
            get { return KnownColors.FromKnownColor(KnownColor.Turquoise); }
        }

        public static Color Violet
        {
            get { return KnownColors.FromKnownColor(KnownColor.Violet); }
        }

        public static Color Wheat
        {
            get { return KnownColors.FromKnownColor(KnownColor.Wheat); }
        }

        public static Color White
        {
            get { return KnownColors.FromKnownColor(KnownColor.White); }
        }

        public static Color WhiteSmoke
        {
            get { return KnownColors.FromKnownColor(KnownColor.WhiteSmoke); }
        }

        public static Color Yellow
        {
            get { return KnownColors.FromKnownColor(KnownColor.Yellow); }
        }

        /// <summary>
        /// Compare these with IsSameARGB when only the channels matter, since == also weighs the
        /// named, system and empty flags, which a FromArgb colour with the same channels does not
        /// share with a named one.
        /// </summary>
        public static Color YellowGreen
        {
            get { return KnownColors.FromKnownColor(KnownColor.YellowGreen); }
        }
    }
}
