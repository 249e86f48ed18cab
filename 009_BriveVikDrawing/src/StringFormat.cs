/*
 * Holds text layout settings as plain values with no native handle. The constructors fill defaults
 * or copy another instance, and Clone goes through the copy constructor, so each copy owns its own
 * tab stop and character range arrays. GenericDefault and GenericTypographic build a fresh
 * instance on each read, so callers may change what they get. Tab stops and measurable ranges are
 * stored as copies of what the caller passes.
 */
using System;
using BriveVik.Drawing.Text;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Text layout settings of this drawing layer; mirrors System.Drawing.StringFormat. The back
    /// ends convert it on every use, so it needs no cache.
    /// </summary>
    public sealed class StringFormat : ICloneable, IDisposable
    {
        /// <summary>
        /// Distance of the first tab stop. It stays 0 until SetTabStops is called and is kept when
        /// the stops are reset to null.
        /// </summary>
        private float tabOffset;
        private float[] tabStops;
        private CharacterRange[] measurableCharacterRanges;

        /// <summary>
        /// Casting 0 to StringFormatFlags means no flag is set. Language 0 is passed on as the
        /// digit substitution language.
        /// </summary>
        public StringFormat()
            : this((StringFormatFlags)0, 0)
        {
        }

        public StringFormat(StringFormatFlags options)
            : this(options, 0)
        {
        }

        public StringFormat(StringFormatFlags options, int language)
        {
            FormatFlags = options;
            DigitSubstitutionLanguage = language;
            Alignment = StringAlignment.Near;
            LineAlignment = StringAlignment.Near;
            Trimming = StringTrimming.Character;
            HotkeyPrefix = HotkeyPrefix.None;
            DigitSubstitutionMethod = StringDigitSubstitute.User;
            BaseType = StringFormatBaseType.Default;
        }

        public StringFormat(StringFormat format)
        {
            if (format == null)
                throw new ArgumentNullException("format");
            FormatFlags = format.FormatFlags;
            DigitSubstitutionLanguage = format.DigitSubstitutionLanguage;
            DigitSubstitutionMethod = format.DigitSubstitutionMethod;
            Alignment = format.Alignment;
            LineAlignment = format.LineAlignment;
            Trimming = format.Trimming;
            HotkeyPrefix = format.HotkeyPrefix;
            BaseType = format.BaseType;
            tabOffset = format.tabOffset;
            // Arrays are cloned, not shared, so changing the copy's tab stops or ranges leaves the
            // source untouched.
            tabStops = format.tabStops == null ? null : (float[])format.tabStops.Clone();
            measurableCharacterRanges = format.measurableCharacterRanges == null ? null : (CharacterRange[])format.measurableCharacterRanges.Clone();
        }

        /// <summary>
        /// A new instance on every call (flags FitBlackBox, LineLimit and NoClip, no trimming), so
        /// changing it does not change other users.
        /// </summary>
        public static StringFormat GenericTypographic
        {
            get
            {
                // The object initializer runs after the constructor, so Trimming None replaces the
                // Character default set there. The flags combine to 0x4 | 0x2000 | 0x4000 =
                // 0x6004.
                return new StringFormat(StringFormatFlags.FitBlackBox | StringFormatFlags.LineLimit | StringFormatFlags.NoClip, 0)
                {
                    Trimming = StringTrimming.None,
                    BaseType = StringFormatBaseType.GenericTypographic
                };
            }
        }

        /// <summary>
        /// A new instance on every call.
        /// </summary>
        public static StringFormat GenericDefault
        {
            get { return new StringFormat(); }
        }

        /// <summary>
        /// Which generic format this one was made from; the back ends start from that one.
        /// </summary>
        public StringFormatBaseType BaseType { get; set; }

        public StringFormatFlags FormatFlags { get; set; }

        public StringAlignment Alignment { get; set; }

        public StringAlignment LineAlignment { get; set; }

        public HotkeyPrefix HotkeyPrefix { get; set; }

        public StringTrimming Trimming { get; set; }

        /// <summary>
        /// The setter is private, so outside the constructors only SetDigitSubstitution changes
        /// this, always together with the method.
        /// </summary>
        public int DigitSubstitutionLanguage { get; private set; }

        public StringDigitSubstitute DigitSubstitutionMethod { get; private set; }

        public void SetDigitSubstitution(int language, StringDigitSubstitute substitute)
        {
            DigitSubstitutionLanguage = language;
            DigitSubstitutionMethod = substitute;
        }

        public void SetTabStops(float firstTabOffset, float[] tabStops)
        {
            // Checked before any assignment, so a negative offset leaves the previous offset and
            // stops in place. The exception's message is the parameter name.
            if (firstTabOffset < 0)
                throw new ArgumentException("firstTabOffset");
            tabOffset = firstTabOffset;
            // Passing null clears the stops while the offset just set is kept.
            this.tabStops = tabStops == null ? null : (float[])tabStops.Clone();
        }

        /// <summary>
        /// Null while no tab stops were set.
        /// </summary>
        public float[] GetTabStops(out float firstTabOffset)
        {
            // The offset is always written, also when no stops are set; a fresh instance gives 0.
            firstTabOffset = tabOffset;
            // A copy is returned, so changing the result does not change this format.
            return tabStops == null ? null : (float[])tabStops.Clone();
        }

        public void SetMeasurableCharacterRanges(CharacterRange[] ranges)
        {
            measurableCharacterRanges = ranges == null ? null : (CharacterRange[])ranges.Clone();
        }

        /// <summary>
        /// Null while no ranges were set.
        /// </summary>
        public CharacterRange[] GetMeasurableCharacterRanges()
        {
            return measurableCharacterRanges;
        }

        public object Clone()
        {
            return new StringFormat(this);
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            // Only the flags appear: GenericTypographic prints [StringFormat,
            // FormatFlags=FitBlackBox, LineLimit, NoClip], while a default instance prints
            // FormatFlags=0 because no member is named for 0.
            return "[StringFormat, FormatFlags=" + FormatFlags.ToString() + "]";
        }
    }
}
