/*
 * Formats and parses double and float values according to a chosen number type: plain number,
 * percent, currency, scientific, user pattern, text, or a special format such as scaled thousands,
 * degrees, lengths, areas, seconds as durations and ISBN masks. FormatString builds a .NET custom
 * numeric format string from the decimal places, the thousands flag and the escaped additional
 * text, and caches it until Invalidate clears it; every setter that affects the output calls
 * Invalidate. InternalFormat handles what one pattern cannot express (degrees, unit conversion,
 * negative decimal places, seconds) before handing the rest to the base class. ConvertFrom
 * reverses the formatting per number type, and the settings round-trip through XML attributes or a
 * legacy semicolon string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Interfaces;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.FormatSettings;

namespace BriveVik.Data.FormatSettings
    {
    /// <summary>
    /// Format setting for floating-point numbers.
    /// </summary>
    [ConvertAlwaysAttribute(ConvertAlwaysMode.ParseAlways)]
    public class FliesskommazahllFormatSetting : BaseFormatSetting, IRoundingFormatSetting, BriveVik.Data.Common.Winforms.IFormatSettingUI
        {
        /// <summary>
        /// The built-in default number of decimal places.
        /// </summary>
        public const Int32 DefDefaultDezimalstellen = 2;
        /// <summary>
        /// The built-in default for the thousands separator.
        /// </summary>
        public const bool DefDefaultTausendertrennzeichen = true;
        /// <summary>       
        /// The built-in default additional text.
        /// </summary>
        public const String DefDefaultAditionalText = "";

        /// <summary>
        /// The default number of decimal places.
        /// </summary>
        public static int DefaultDezimalstellen = DefDefaultDezimalstellen;
        /// <summary>
        /// The default for the thousands separator.
        /// </summary>
        public static bool DefaultTausendertrennzeichen = DefDefaultTausendertrennzeichen;
        /// <summary>
        /// The default additional text.
        /// </summary>
        public static string DefaultAditionalText = DefDefaultAditionalText;

        /// <summary>
        /// The number of decimal places.
        /// </summary>
        private Int32 m_Dezimalstellen = DefaultDezimalstellen;
        /// <summary>
        /// Whether the thousands separator is used.
        /// </summary>
        private bool m_Tausendertrennzeichen = DefaultTausendertrennzeichen;
        /// <summary>
        /// The additional text, stored escaped.
        /// </summary>
        private String m_AditionalText = DefaultAditionalText;

        /// <summary> 
        /// Initializes a new instance of the <see cref="FliesskommazahllFormatSetting" /> class.
        /// </summary>
        public FliesskommazahllFormatSetting()
            {
            // Copies the static defaults at construction time, so changing the static Default
            // fields later affects only instances created afterwards; the field initializers above
            // read the same statics.
            m_Dezimalstellen = DefaultDezimalstellen;
            m_Tausendertrennzeichen = DefaultTausendertrennzeichen;
            m_AditionalText = DefaultAditionalText;
            
            // New instances format as a plain number; the NumberType setter also clears the cached
            // format string.
            NumberType = NumberType.Zahl;
            }
        /// <summary>
        /// Initializes a new instance of the <see cref="FliesskommazahllFormatSetting" /> class.
        /// </summary>
        /// <param name="dezimalstellen">The dezimalstellen.</param>
        /// <param name="tausendertrennzeichen">if set to <c>true</c> [tausendertrennzeichen].</param>
        public FliesskommazahllFormatSetting(int dezimalstellen, bool tausendertrennzeichen): this()
            {
            // Assigns the fields directly rather than through the properties, so no equality check
            // or invalidation runs, and a negative value is stored as given.
            m_Dezimalstellen = dezimalstellen;
            m_Tausendertrennzeichen = tausendertrennzeichen;
            }

        /// <summary>
        /// Initializes a new instance of the <see cref="FliesskommazahllFormatSetting" /> class.
        /// </summary>
        /// <param name="nt">The nt.</param>
        /// <param name="dezimalstellen">The dezimalstellen.</param>
        /// <param name="tausendertrennzeichen">if set to <c>true</c> [tausendertrennzeichen].</param>
        public FliesskommazahllFormatSetting(NumberType nt, int dezimalstellen, bool tausendertrennzeichen): this(dezimalstellen, tausendertrennzeichen)
            {
            // Set after the chained constructors so it overrides the Zahl type chosen by the
            // parameterless constructor.
            NumberType = nt;
            }

        /// <summary>
        /// Initializes a new instance of the <see cref="FliesskommazahllFormatSetting" /> class.
        /// </summary>
        /// <param name="st">The st.</param>
        public FliesskommazahllFormatSetting(SonderformatType st) : this(NumberType.Sonderformat, st.GetDefaultDezimalstellen(), st.AllowEditTausender())
            {
            // The chained constructor has already set NumberType to Sonderformat and taken
            // decimals and thousands flag from st; the property setter then applies st's defaults
            // again, and returns early if st equals the field's current value, which for a fresh
            // instance is the enum's default value.
            SonderformatType = st;
            }

        /// <summary>
        /// Gets or sets the type of the app specific fliesskommazahll format setting.
        /// </summary>
        /// <value>
        /// The type of the app specific fliesskommazahll format setting.
        /// </value>
        public static Type AppSpecificFliesskommazahllFormatSettingType { get; set; }
        /// <summary>
        /// Creates the app specific.
        /// </summary>
        /// <returns></returns>
        public static FliesskommazahllFormatSetting CreateAppSpecific()
            {
            // Without a registered subtype a plain instance is returned; setting
            // AppSpecificFliesskommazahllFormatSettingType makes every instance created through
            // this method use a derived class instead.
            if (AppSpecificFliesskommazahllFormatSettingType == null)
                {
                return new FliesskommazahllFormatSetting();
                }
            else
                {
                // Activator.CreateInstance needs a public parameterless constructor on the
                // registered type; a type that does not derive from this class yields null through
                // the as-cast and is reported by the exception below instead of an
                // InvalidCastException.
                FliesskommazahllFormatSetting result = Activator.CreateInstance(AppSpecificFliesskommazahllFormatSettingType) as FliesskommazahllFormatSetting;
                if (result == null)
                    {
                    throw new InvalidOperationException("107394720: Invalid Type fpr AppSpecificFliesskommazahllFormatSettingType");
                    }
                return result;
                }
            }
        /// <summary>
        /// Clears this instance.
        /// </summary>
        public override void Clear()
            {
            // Only decimal places, thousands flag and additional text return to the current static
            // defaults; NumberType, special format type, user pattern, currency culture and
            // special-format text keep their values.
            m_Dezimalstellen = DefaultDezimalstellen;
            m_Tausendertrennzeichen = DefaultTausendertrennzeichen;
            m_AditionalText = DefaultAditionalText;
            // Clears the cached format string so the next FormatString read reflects the reset
            // values.
            Invalidate();
            }
        private NumberType _NumberType;
        /// <summary>
        /// Gets or sets the number type.
        /// </summary>
        public NumberType NumberType
            {
            get
                {
                return this._NumberType;
                }
            set
                {
                // Invalidates even when the same value is assigned again, unlike the
                // Dezimalstellen and Tausendertrennzeichen setters.
                this._NumberType = value;
                Invalidate();
                }
            }
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override String Name
            {
            get
                {
                // The display name comes from the resources, so it follows the UI culture.
                return FormatSettings_Resources.Fliesskommazahl;
                }
            }
        /// <summary>
        /// Gets the supported types.
        /// </summary>
        /// <value>The supported types.</value>
        public override Type[] SupportedTypes
            {
            get
                {
                // A new array is built on each read, so a caller changing the returned array does
                // not affect this instance.
                return new Type[] { typeof(double), typeof(float) };
                }
            }
        /// <summary>
        /// Determines whether [is type supported] [the specified TYPE].
        /// </summary>
        /// <param name="t">The type.</param>
        /// <returns>
        ///   <c>true</c> if [is type supported] [the specified TYPE]; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsTypeSupported(Type t)
            {
            // A null type is reported as unsupported instead of throwing.
            if (t == null)
                {
                return false;
                }
            for (int i = 0; i < SupportedTypes.Length; i++)
                {
                Type cl = SupportedTypes[i];
                // double and float are sealed value types, so the IsSubclassOf test never matches
                // and in practice only typeof(double) and typeof(float) themselves return true.
                if (t.IsSubclassOf(cl) || cl == t)
                    {
                    return true;
                    }
                }
            return false;
            }

        /// <summary>
        /// Gets the type of the default.
        /// </summary>
        /// <value>The type of the default.</value>
        public override Type DefaultType
            {
            get
                {
                // ConvertFrom uses this as the target type when no property descriptor supplies
                // one.
                return typeof(double);
                }
            }
        /// <summary>
        /// Gets the format alignment.
        /// </summary>
        /// <value>The format alignment.</value>
        public override FormatAlignment FormatAlignment
            {
            get
                {
                // Numbers are right-aligned regardless of number type.
                return FormatAlignment.Right;
                }
            }
        /// <summary>
        /// Gets or sets the adtitionaltext.
        /// </summary>
        /// <value>
        /// The adtitionaltext.
        /// </value>
        public String AditionalText
            {
            get
                {
                // Undoes the setter's escaping: a backslash that is not itself escaped is dropped
                // and the next character kept, so stored \k\g reads as kg, and a stored pair of
                // backslashes reads as one backslash.
                String str = "";
                bool next_newline = false;
                foreach (char c in m_AditionalText)
                    {
                    if (c == '\\' && !next_newline)
                        {
                        next_newline = true;
                        }
                    else
                        {
                        str += c;
                        next_newline = false;
                        }
                    }
                return str;

                }
            set
                {
                /* Da ist ein ganz böser Fehler. Der Backslash muss extra angehangen werden.
                 * Da das alles gemacht ist, NICHT ÄNDERN
                 * Keine Ahnung wer diesen Bockmist gemacht hat.*/
                String str = "";
                // Each character gets a backslash in front because a backslash in a .NET custom
                // numeric format string makes the next character literal; letters such as 0, #, %,
                // E or a comma in the text are then printed as is instead of being read as format
                // symbols. For example kg is stored as \k\g and a space as backslash-space. A null
                // value becomes an empty string.
                if (value != null)
                    {
                    foreach (char c in value)
                        {
                        str += "\\" + c;
                        }
                    }
                // The escaped form is what FormatString appends, what Equals compares and what
                // WriteXml stores under the Text attribute.
                m_AditionalText = str;
                Invalidate();
                }
            }
        /// <summary>
        /// Gets or sets the dezimalstellen.
        /// </summary>
        /// <value>The dezimalstellen.</value>
        public Int32 Dezimalstellen
            {
            get
                {
                return m_Dezimalstellen;
                }
            set
                {
                // Assigning the current value is a no-op and keeps the cached pattern. Negative
                // values are accepted: GetDefaultNumberFormat then writes no decimal point and
                // InternalFormat rounds through ProcessNegDezimalstellen.
                if (m_Dezimalstellen == value)
                    {
                    return;
                    }
                m_Dezimalstellen = value;
                Invalidate();
                }
            }
        /// <summary>
        /// Gets or sets a value indicating whether [tausendertrennzeichen].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [tausendertrennzeichen]; otherwise, <c>false</c>.
        /// </value>
        public bool Tausendertrennzeichen
            {
            get
                {
                return m_Tausendertrennzeichen;
                }
            set
                {
                // Skips invalidation when the flag does not change.
                if (m_Tausendertrennzeichen == value)
                    {
                    return;
                    }
                m_Tausendertrennzeichen = value;
                Invalidate();
                }
            }

        private string _UserFormat;
        /// <summary>
        /// Gets or sets the user format.
        /// </summary>
        /// <value>The user format.</value>
        public string UserFormat
            {
            get
                {
                // Filled lazily from the decimal places and thousands flag as they are at the
                // first read; afterwards the stored pattern stays as it is even if those settings
                // change, until a new value is assigned. Reads from Equals, GetHashCode and
                // WriteXml also fill it.
                if (_UserFormat == null)
                    {
                    _UserFormat = GetDefaultNumberFormat();
                    }
                return _UserFormat;
                }
            set
                {
                // Assigning null makes the next read compute the default pattern again.
                _UserFormat = value;
                Invalidate();
                }
            }

        private SonderformatType _SonderformatType;
        /// <summary>
        /// Gets or sets the type of the sonderformat.
        /// </summary>
        /// <value>The type of the sonderformat.</value>
        public SonderformatType SonderformatType
            {
            get
                {
                return _SonderformatType;
                }
            set
                {
                // Re-assigning the same type leaves decimals and thousands flag untouched, so
                // changes made after choosing the type survive.
                if (_SonderformatType == value)
                    {
                    return;
                    }
                // Only the field is written here; the code below then overwrites the decimal
                // places with the type's default if that default is not negative, and switches the
                // thousands separator off for types that do not allow editing it. Choosing a type
                // whose default is 3 therefore sets Dezimalstellen to 3 even if 2 was set before.
                SetSonderformatTypeCore(value);
                int defDez = value.GetDefaultDezimalstellen();
                if (defDez >= 0)
                    {
                    this.Dezimalstellen = defDez;
                    }
                if (!value.AllowEditTausender())
                    {
                    this.Tausendertrennzeichen = false;
                    }
                Invalidate();
                }
            }

        /// <summary>
        /// Sets the type of the sonderformat type core.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetSonderformatTypeCore(SonderformatType value)
            {
            // Sets the type without applying its default decimals and thousands flag and without
            // invalidating the cache; ReadXml relies on this so stored decimals are kept, and the
            // Invalidate call comes from the SonderformatTextzusatz setter that follows there.
            _SonderformatType = value;
            }

        /// <summary>
        /// The default text appended to special formats.
        /// </summary>
        public const String DefaultSonderformatTextzusatz = null;
        private String _SonderformatTextzusatz;
        /// <summary>
        /// Gets or sets the sonderformat textzusatz.
        /// </summary>
        /// <value>
        /// The sonderformat textzusatz.
        /// </value>
        public String SonderformatTextzusatz
            {
            get
                {
                // Null is kept apart from empty: unlike AditionalText, an unset special-format
                // text reads back as null.
                if (_SonderformatTextzusatz == null)
                    {
                    return null;
                    }
                // Same unescaping as the AditionalText getter, so stored \T\s\d reads as Tsd.
                String str = "";
                bool next_newline = false;
                foreach (char c in _SonderformatTextzusatz)
                    {
                    if (c == '\\' && !next_newline)
                        {
                        next_newline = true;
                        }
                    else
                        {
                        str += c;
                        next_newline = false;
                        }
                    }
                return str;
                }
            set
                {
                /* Da ist ein ganz böser Fehler. Der Backslash muss extra angehangen werden.
                 * Da das alles gemacht ist, NICHT ÄNDERN
                 * Keine Ahnung wer diesen Bockmist gemacht hat.*/
                String str = "";
                // Escapes every character as the AditionalText setter does;
                // GetMultipliedNumberFormat appends this escaped form directly to the pattern.
                if (value != null)
                    {
                    foreach (char c in value)
                        {
                        str += "\\" + c;
                        }
                    _SonderformatTextzusatz = str;
                    }
                else
                    {
                    // Null stays null so WriteXml can omit the attribute when it equals the null
                    // default.
                    _SonderformatTextzusatz = null;
                    }
                Invalidate();
                }
            }
        private String _FormatString;
        /// <summary>
        /// Invalidates this instance.
        /// </summary>
        public virtual void Invalidate()
            {
            // Only the cached format string is cleared, not the lazily filled UserFormat; an
            // override that skips the base call leaves FormatString returning the old pattern.
            _FormatString = null;
            }

        /// <summary>
        /// Gets the default number format.
        /// </summary>
        /// <returns></returns>
        protected String GetDefaultNumberFormat()
            {
            // The local variable shadows the cached field of the same name, so building the
            // pattern here never touches the cache. With separator and 2 places the result is
            // #,0.00; with 0 or negative places it is #,0; without separator and 3 places it is
            // 0.000.
            String _FormatString = "";
            if (m_Tausendertrennzeichen)
                {
                _FormatString += "#,";
                }
            _FormatString += "0" + (m_Dezimalstellen > 0 ? "." : "");
            // One zero per decimal place, so the value is always shown with exactly that many
            // digits, padded with zeros.
            for (int i = 1; i <= m_Dezimalstellen; i++)
                {
                _FormatString += "0";
                }
            return _FormatString;
            }

        /// <summary>
        /// Gets the multiplied number format.
        /// </summary>
        /// <param name="mult1000">The mult1000.</param>
        /// <param name="useZusatz">if set to <c>true</c> [use zusatz].</param>
        /// <returns></returns>
        protected String GetMultipliedNumberFormat(int mult1000, bool useZusatz)
            {
            // Each comma directly before the decimal point divides the value by 1000, a rule of
            // .NET custom numeric format strings. With separator, 2 places and mult1000 of 2 the
            // pattern is #,0,,.00, so 2500000 is shown as 2.50.
            String _FormatString = String.Empty;
            if (m_Tausendertrennzeichen)
                {
                _FormatString += "#,";
                }
            _FormatString += "0";
            for (int i = 0; i < mult1000; i++)
                {
                _FormatString += ",";
                }
            // The decimal point is added even when there are no decimal places, unlike in
            // GetDefaultNumberFormat.
            _FormatString += ".";
            for (int i = 1; i <= m_Dezimalstellen; i++)
                {
                _FormatString += "0";
                }
            // The stored special-format text is already escaped; the leading backslash-space adds
            // a literal space before it, so a millions pattern with text Mio becomes #,0,,.00\
            // \M\i\o.
            if (useZusatz && !String.IsNullOrEmpty(_SonderformatTextzusatz))
                {
                _FormatString += @"\ " + _SonderformatTextzusatz;
                }
            return _FormatString;
            }

        /// <summary>
        /// Gets the format string.
        /// </summary>
        /// <value>The format string.</value>
        public override string FormatString
            {
            get
                {
                // Returns the cached pattern until Invalidate sets the field back to null.
                if (_FormatString != null)
                    {
                    return _FormatString;
                    }
                // Pre-setting the cache to empty means the branches that return an empty literal
                // still leave an empty pattern cached.
                _FormatString = "";
                switch (NumberType)
                    {
                    case NumberType.Text:
                        // Text uses no numeric pattern.
                        _FormatString = "";
                        return _FormatString;
                    case NumberType.Prozent:
                        // The % in a custom numeric format multiplies the value by 100, so with 2
                        // places 0.125 is shown as 12.50 %; ConvertFrom divides by 100 again when
                        // the percent sign is present.
                        _FormatString = GetDefaultNumberFormat();
                        _FormatString += " %";
                        _FormatString += m_AditionalText;
                        return _FormatString;
                    case NumberType.Waehrung:
                        // The standard currency format c takes symbol and digit count from the
                        // provider, which PrepareFormatProvider replaces with the configured
                        // currency culture; the decimal places setting is not part of this
                        // pattern.
                        _FormatString = "c";
                        return _FormatString;
                    case NumberType.Wissenschaft:
                        // Scientific format builds the number part without the thousands
                        // separator, and the stored setting is put back right afterwards.
                        bool tausendertrennzeichen = m_Tausendertrennzeichen;
                        m_Tausendertrennzeichen = false;
                        _FormatString = GetDefaultNumberFormat();
                        m_Tausendertrennzeichen = tausendertrennzeichen;
                        // E+00 writes the exponent with its sign and at least two digits, so with
                        // 2 places 12345 becomes 1.23E+04.
                        _FormatString += "E+00";
                        _FormatString += m_AditionalText;
                        return _FormatString;
                    case NumberType.Benutzerdefiniert:
                        // Uses the assigned pattern, or the lazily computed default pattern if
                        // none was assigned.
                        _FormatString = UserFormat;
                        return _FormatString;
                    case NumberType.Sonderformat:
                        _FormatString = "";
                        switch (SonderformatType)
                            {
                            case SonderformatType.Tausend:
                                // Tausend, Millionen and Milliarden divide by 1000, 1000000 and
                                // 1000000000 through one, two or three trailing commas and add the
                                // special-format text.
                                _FormatString = GetMultipliedNumberFormat(1, true);
                                return _FormatString;
                            case SonderformatType.Millionen:
                                _FormatString = GetMultipliedNumberFormat(2, true);
                                return _FormatString;
                            case SonderformatType.Milliarden:
                                _FormatString = GetMultipliedNumberFormat(3, true);
                                return _FormatString;
                            case SonderformatType.GradAutoFormat:
                                // The automatic degree and metre types and the two unit-converting
                                // types below return an empty pattern; InternalFormat formats
                                // double and float values of these types itself.
                                return "";
                            case SonderformatType.GradDezimal:
                                _FormatString = GetDefaultNumberFormat();
                                // The degree sign is escaped so it prints literally; this case
                                // leaves the switch with break and reaches the shared return
                                // below.
                                _FormatString += " \\°";
                                break;
                            case SonderformatType.MeterAutoFormat:
                                return "";
                            case SonderformatType.Meter:
                                _FormatString = GetDefaultNumberFormat();
                                // Unit suffixes are escaped letter by letter so that no letter is
                                // taken as a format symbol.
                                _FormatString += " \\m";
                                return _FormatString;
                            case SonderformatType.Kilometer:
                                // The value is in metres and the single trailing comma divides it
                                // by 1000, so 2500 is shown as 2.50 km with 2 places.
                                _FormatString = GetMultipliedNumberFormat(1, false);
                                _FormatString += " \\k\\m";
                                return _FormatString;
                            case SonderformatType.KilometerAlsKilometer:
                                // Here the value is already in kilometres, so the default pattern
                                // is used without scaling.
                                _FormatString = GetDefaultNumberFormat();
                                _FormatString += " \\k\\m";
                                return _FormatString;
                            case SonderformatType.KilometerAlsMeter:
                                return "";
                            case SonderformatType.Quadratmeter:
                                _FormatString = GetDefaultNumberFormat();
                                _FormatString += " \\m\\²";
                                return _FormatString;
                            case SonderformatType.Quadratkilometer:
                                // Square metres are divided by 1000000 through two trailing
                                // commas, so 2500000 is shown as 2.50 km² with 2 places.
                                _FormatString = GetMultipliedNumberFormat(2, false);
                                _FormatString += " \\k\\m\\²";
                                return _FormatString;
                            case SonderformatType.QuadratkilometerAlsQuadratkilometer:
                                _FormatString = GetDefaultNumberFormat();
                                _FormatString += " \\k\\m\\²";
                                break;
                            case SonderformatType.QuadratkilometerAlsQuadratmeter:
                                return "";
                            case SonderformatType.ISBN_A:
                                // Each # takes one digit of the value and the dashes are literal;
                                // the letters ISBN are escaped.
                                _FormatString = @"I\S\B\N #-###-#####-#";
                                break;
                            case SonderformatType.ISBN_B:
                                _FormatString = @"I\S\B\N #-####-####-#";
                                break;
                            case SonderformatType.ISBN_C:
                                _FormatString = @"I\S\B\N #-#####-###-#";
                                break;
                            default:
                                // Types without a case here, including the seconds types and
                                // GradDDMMSS, get an empty pattern; InternalFormat formats those
                                // types itself.
                                _FormatString = "";
                                break;
                            }
                        return _FormatString;
                    case NumberType.Zahl:
                        // Plain number: default pattern followed by the escaped additional text,
                        // so with text " kg" the pattern is #,0.00\ \k\g.
                        _FormatString = GetDefaultNumberFormat();
                        _FormatString += m_AditionalText;
                        return _FormatString;
                    default:
                        // Unknown number types produce an empty pattern.
                        _FormatString = "";
                        return _FormatString;
                    }
                }
            }

        /// <summary>
        /// Prepares the format provider.
        /// </summary>
        /// <param name="formatProvider">The format provider.</param>
        /// <returns></returns>
        protected override IFormatProvider PrepareFormatProvider(IFormatProvider formatProvider)
            {
            // Only the currency type changes the provider, and only when a currency culture was
            // set; its NumberFormat then supplies symbol, separators and currency digits.
            switch (_NumberType)
                {
                case NumberType.Waehrung:
                    if (_CurrencyCulture == null)
                        {
                        return formatProvider;
                        }
                    return _CurrencyCulture.NumberFormat;
                default:
                    // All other types use whatever the base class prepares.
                    return base.PrepareFormatProvider(formatProvider);
                }
            }

        private bool FormatAsGrad()
            {
            // True only for the three special degree types; it decides whether InternalFormat
            // tries DegreeFormatter first.
            switch (_NumberType)
                {
                case NumberType.Sonderformat:
                    return SonderformatType == SonderformatType.GradAutoFormat || SonderformatType == SonderformatType.GradDDMMSS || SonderformatType == SonderformatType.GradDezimal;
                default:
                    return false;
                }
            }

        /// <summary>
        /// Format the specified object.
        /// </summary>
        /// <param name="o">The object.</param>
        /// <param name="formatProvider">The format provider.</param>
        /// <returns></returns>
        protected override string InternalFormat(object o, IFormatProvider formatProvider)
            {
            // Degree values are converted to double and narrowed to float before DegreeFormatter
            // formats them; if the value is not a double or float or the conversion fails,
            // formatting goes on with the steps below.
            if (FormatAsGrad())
                {
                if (o is double || o is float)
                    {
                    double result;
                    if (BriveVik.Common.Conversion.LTConvert.TryToDouble(o, out result))
                        {
                        float resultF = (float)result;
                        switch (_SonderformatType)
                            {
                            case SonderformatType.GradAutoFormat:
                                // The automatic degree type follows the global
                                // DegreeFormatter.UseDecimalDegree flag and takes that form's
                                // default decimal places, not this instance's Dezimalstellen.
                                return DegreeFormatter.FormatAsDegree(resultF, DegreeFormatter.UseDecimalDegree, DegreeFormatter.UseDecimalDegree ? SonderformatType.GradDezimal.GetDefaultDezimalstellen() : SonderformatType.GradDDMMSS.GetDefaultDezimalstellen());
                            case SonderformatType.GradDDMMSS:
                                // DDMMSS and decimal degrees use the configured decimal places.
                                return DegreeFormatter.FormatAsDegree(resultF, false, m_Dezimalstellen);
                            case SonderformatType.GradDezimal:
                                return DegreeFormatter.FormatAsDegree(resultF, true, m_Dezimalstellen);
                            }
                        }
                    }
                }

            // Unit conversion runs before the fixed-factor cases below, so those are reached only
            // when HandleNonMetric returns null, that is when the display unit equals the source
            // unit or the value is not a double or float.
            var handleNonMetric = HandleNonMetric(o);
            if (handleNonMetric != null)
                {
                return FormatMultiplied(o, handleNonMetric.Item1, handleNonMetric.Item2, formatProvider);
                }
            if (_NumberType == NumberType.Sonderformat && this.SonderformatType == SonderformatType.MeterAutoFormat)
                {
                if (o is double || o is float)
                    {
                    // Automatic metre formatting is handed entirely to
                    // SizeFloatConverterAutoMetric, which receives neither the provider nor this
                    // instance's decimal places.
                    return SizeFloatConverterAutoMetric.Instance.ConvertToString(o);
                    }
                }
            if (_NumberType == NumberType.Sonderformat)
                {
                if (this.SonderformatType == SonderformatType.KilometerAlsMeter)
                    {
                    if (o is double || o is float)
                        {
                        // A kilometre value is multiplied by 1000 and shown with a metre suffix,
                        // so 2.5 becomes 2,500.00 m with separator and 2 places in an English
                        // culture.
                        return this.FormatMultiplied(o, 1000, @"\m", formatProvider);
                        }
                    }
                }
            if (_NumberType == NumberType.Sonderformat)
                {
                if (this.SonderformatType == SonderformatType.QuadratkilometerAlsQuadratmeter)
                    {
                    if (o is double || o is float)
                        {
                        // Square kilometres times 1000000 give square metres, so 0.5 becomes
                        // 500,000.00 m².
                        return this.FormatMultiplied(o, 1000000, @"\m\²", formatProvider);
                        }
                    }
                }
            // Rounding for negative decimal places happens before the time conversion; both steps
            // may return a different object than they received.
            o = ProcessNegDezimalstellen(o);
            o = ProcessTimeSpan(o);
            if (_NumberType == NumberType.Sonderformat)
                {
                switch (this.SonderformatType)
                    {
                    case SonderformatType.SekundenAlsSekunden:
                    case SonderformatType.SekundenAlsMinuten:
                    case SonderformatType.SekundenAlsStunden:
                    case SonderformatType.SekundenAlsTimespan:
                    case SonderformatType.SekundenAlsUhrzeit:
                        // The seconds types skip the base formatting: ProcessTimeSpan has turned
                        // the value into a TimeSpan, into DBNull, or left it unchanged, and
                        // FormatTimeSpan shows anything but a TimeSpan as an empty string.
                        return FormatTimeSpan(o, formatProvider); // umgehe den letztlichen Problemfall mit der Doppelten vorhandenen Leerstelle im Format
                    }
                }
            // All remaining cases are formatted by the base class.
            String res = base.InternalFormat(o, formatProvider);
            return res;
            }


        public string FormatMultiplied(object o, double multiply, string extension, IFormatProvider formatProvider)
            {
            double val = Convert.ToDouble(o);
            val *= multiply;
            double oVal = val;
            // The pattern is built fresh on each call and not cached; the extension is expected
            // already escaped and is separated from the number by a space. Factor 1000 with
            // extension \m and pattern #,0.00 turns 1.2 into 1,200.00 m.
            String formatVal = GetDefaultNumberFormat() + @" " + extension;
            return oVal.ToString(formatVal, formatProvider);
            }

        public Tuple<double, String> HandleNonMetric(object o)
            {

            // Null means no conversion: returned for non-special types, for values other than
            // double or float, and when the display unit equals the source unit.
            if (_NumberType != NumberType.Sonderformat)
                {
                return null;
                }

            if (!(o is double || o is float))
                {
                return null;
                }

            String valueIdent = null;
            double valueSteigerung = 1;

            MetricUnit sourceUnit = MetricUnit.Meter;
            MetricUnit newUnit = MetricUnit.Meter;
            bool quadrat = false;

            // Display units are read from the application-wide size settings at formatting time,
            // so changing those settings changes the output without any cached pattern being
            // cleared.
            AppDisplaySizeSettings sizeSetting = AppDisplaySizeSettings.Current;

            // Special types not listed keep Meter as both source and target and therefore return
            // null below.
            switch (this.SonderformatType)
                {
                case SonderformatType.Meter:
                    sourceUnit = MetricUnit.Meter;
                    newUnit = sizeSetting.GeographicUnit.ToMetricUnit();
                    break;
                case SonderformatType.Kilometer:
                    sourceUnit = MetricUnit.Meter;
                    newUnit = sizeSetting.LargeRangeGeographicUnit.ToMetricUnit();
                    break;
                case SonderformatType.KilometerAlsKilometer:
                    sourceUnit = MetricUnit.Kilometer;
                    newUnit = sizeSetting.LargeRangeGeographicUnit.ToMetricUnit();
                    break;
                case SonderformatType.KilometerAlsMeter:
                    sourceUnit = MetricUnit.Kilometer;
                    newUnit = sizeSetting.GeographicUnit.ToMetricUnit();
                    break;
                case SonderformatType.Quadratkilometer:
                    quadrat = true;
                    sourceUnit = MetricUnit.Meter;
                    newUnit = sizeSetting.LargeRangeGeographicUnit.ToMetricUnit();
                    break;
                case SonderformatType.QuadratkilometerAlsQuadratkilometer:
                    quadrat = true;
                    sourceUnit = MetricUnit.Kilometer;
                    newUnit = sizeSetting.LargeRangeGeographicUnit.ToMetricUnit();
                    break;
                case SonderformatType.QuadratkilometerAlsQuadratmeter:
                    quadrat = true;
                    sourceUnit = MetricUnit.Kilometer;
                    newUnit = sizeSetting.GeographicUnit.ToMetricUnit();
                    break;
                }

            if (sourceUnit == newUnit)
                {
                return null;
                }

            // The factor is found by converting 1.0 from the source to the target unit; for areas
            // it is squared, so a linear factor of 1000 becomes 1000000, and the label is turned
            // into its square form.
            valueSteigerung = (1.0).ChangeUnit(sourceUnit, newUnit);
            valueIdent = MetricUnitExtensions.ToString(newUnit);
            if (quadrat)
                {
                valueSteigerung = Math.Pow(valueSteigerung, 2);
                valueIdent = QuadratSizeFloatConverter.ToQuadratUnit(valueIdent);
                }

            // Item1 is the multiplier and Item2 the unit label, which InternalFormat passes to
            // FormatMultiplied as factor and extension.
            return new Tuple<double, string>(valueSteigerung, valueIdent);
            }

        public object ProcessNegDezimalstellen(object o)
            {
            // Only negative decimal places trigger rounding; zero or more returns the value
            // unchanged.
            if (this.Dezimalstellen >= 0)
                {
                return o;
                }

            if (!(o is IConvertible))
                {
                return o;
                }
            // ReSharper disable once PossibleNullReferenceException
            // ReSharper disable once SuspiciousTypeConversion.Global
            if (o is string || (o as IConvertible).IsNullOrDBNull())
                {
                return o;
                }

            double d;
            // Numbers are passed with the positive place count to MathEx.GlaettenFix, so
            // Dezimalstellen of -2 passes 2, and the result is converted back to the input's own
            // type so a float stays a float.
            if (BriveVik.Common.Conversion.LTConvert.TryToDouble(o, out d))
                {
                d = System.MathEx.GlaettenFix(d, -this.Dezimalstellen);
                return Convert.ChangeType(d, o.GetType());
                }

            // Values that LTConvert cannot turn into a double are returned unchanged.
            return o;
            }

        public object ProcessTimeSpan(object o)
            {
            // Only the five seconds-based special types convert; all others return the value
            // unchanged.
            if (_NumberType != NumberType.Sonderformat)
                {
                return o;
                }

            switch (this.SonderformatType)
                {
                case SonderformatType.SekundenAlsSekunden:
                case SonderformatType.SekundenAlsMinuten:
                case SonderformatType.SekundenAlsStunden:
                case SonderformatType.SekundenAlsTimespan:
                case SonderformatType.SekundenAlsUhrzeit:
                    break;
                default:
                    return o;
                }

            if (o == null || o is DBNull)
                {
                return o;
                }

            // Values of any other type, including decimal and long, become DBNull and are later
            // shown as an empty string.
            if (!(o is double || o is float || o is int))
                {
                return DBNull.Value;
                }

            try
                {
                // The number is read as seconds, so 3725 becomes 1 hour, 2 minutes and 5 seconds;
                // a value too large for TimeSpan throws OverflowException, which is mapped to
                // DBNull.
                TimeSpan time = TimeSpan.FromSeconds(Convert.ToDouble(o));
                o = time;
                return o;
                }
            catch (OverflowException)
                {
                return DBNull.Value;
                }
            }

        public string FormatTimeSpan(object o, IFormatProvider formatProvider)
            {
            TimeSpan time;
            if (o is TimeSpan)
                {
                time = (TimeSpan)o;
                }
            else
                {
                // Anything ProcessTimeSpan did not turn into a TimeSpan yields an empty string.
                return String.Empty;
                }

            if (this._SonderformatType == SonderformatType.SekundenAlsStunden)
                {
                // Total hours are floored so days fold into the hour count: 3725 seconds give 01h
                // 02m 05s and 90000 seconds give 25h 00m 00s.
                int ges_std = (int)(Math.Floor(time.TotalHours));
                return String.Format(formatProvider, "{0:d2}h {1:d2}m {2:d2}s", ges_std, time.Minutes, time.Seconds);
                }
            else if (this._SonderformatType == SonderformatType.SekundenAlsMinuten)
                {
                // Total minutes are floored, so 3725 seconds give 62m 05s.
                int ges_min = (int)(Math.Floor(time.TotalMinutes));
                return String.Format(formatProvider, "{0:d2}m {1:d2}s", ges_min, time.Seconds);
                }
            else if (this._SonderformatType == SonderformatType.SekundenAlsTimespan)
                {
                // The g format is the culture-dependent short form, which shows a day part only
                // when there is one.
                return time.ToString("g", formatProvider);
                }
            else
                {
                // The clock and remaining types share the whole-day count.
                int ges_tage = (int)(Math.Floor(time.TotalDays));
                if (this._SonderformatType == SonderformatType.SekundenAlsUhrzeit)
                    {
                    if (ges_tage >= 1)
                        {
                        // The clock form puts the day count first once at least one day has
                        // passed, so 90000 seconds give 1.01:00; seconds are never shown.
                        return String.Format(formatProvider, "{2}.{0:d2}:{1:d2}", time.Hours, time.Minutes, ges_tage);
                        }
                    else
                        {
                        // Below one day only hours and minutes appear, so 3725 seconds give 01:02.
                        return String.Format(formatProvider, "{0:d2}:{1:d2}", time.Hours, time.Minutes);
                        }
                    }
                else
                    {
                    // From InternalFormat this is reached only for SekundenAlsSekunden; days,
                    // hours, minutes and seconds are listed, so 3725 seconds give 0d 01h 02m 05s.
                    return String.Format(formatProvider, "{0}d {1:d2}h {2:d2}m {3:d2}s", ges_tage, time.Hours, time.Minutes, time.Seconds);
                    }
                }
            }

        public bool ShouldEditFormattedValue()
            {
            // True for the same five seconds types that InternalFormat shows as durations.
            return _NumberType == NumberType.Sonderformat && (this._SonderformatType == SonderformatType.SekundenAlsMinuten || this._SonderformatType == SonderformatType.SekundenAlsStunden || this._SonderformatType == SonderformatType.SekundenAlsSekunden || this._SonderformatType == SonderformatType.SekundenAlsTimespan || this._SonderformatType == SonderformatType.SekundenAlsUhrzeit);
            }

        private CultureInfo _CurrencyCulture;
        public string CurrencyCultureName
            {
            get
                {
                // Without a currency culture the current culture's name is reported, so WriteXml
                // and Equals see that name rather than an empty value, and after a write and a
                // read the instance holds that culture explicitly.
                if (_CurrencyCulture != null)
                    {
                    return _CurrencyCulture.Name;
                    }
                return CultureInfo.CurrentCulture.Name;
                }
            set
                {
                // Invalidates before the culture is created, so the cache is cleared even if the
                // CultureInfo constructor below throws for an unknown name; the previous culture
                // is then kept.
                this.Invalidate();
                if (String.IsNullOrEmpty(value))
                    {
                    _CurrencyCulture = null;
                    return;
                    }
                _CurrencyCulture = new CultureInfo(value);
                }
            }

        #region ReadWriteXml

        public override void ReadXml(XmlReader reader)
            {
            // Attributes are read in a fixed order: NumberType first, then decimals and thousands
            // flag through their properties, and the additional text straight into the field
            // because it is stored in escaped form.
            LTXmlReaderHelper help = new LTXmlReaderHelper(reader);
            this.NumberType = (NumberType)(object)help.GetAttribute("NumberType", (Enum)NumberType.Zahl);
            this.Dezimalstellen = help.GetAttribute("Dezimalstellen", DefDefaultDezimalstellen);
            this.Tausendertrennzeichen = help.GetAttribute("Tausendertrennzeichen", DefDefaultTausendertrennzeichen);
            this.m_AditionalText = help.GetAttribute("Text", DefDefaultAditionalText);
            // An unknown culture name is ignored and leaves the culture as it was.
            try
                {
                this.CurrencyCultureName = help.GetAttribute("CurrencyCultureName", (String)null);
                }
            catch
                {
                }
            // A positive LCID attribute takes precedence over the name read above; 0 or a missing
            // attribute leaves the name in effect.
            int lcid = help.GetAttribute("CurrencyCultureLCID", 0);
            if (lcid > 0)
                {
                try
                    {
                    this.CurrencyCultureName = new CultureInfo(lcid).Name;
                    }
                catch
                    {
                    }
                }
            // The field is read directly with its current value as default, so without the
            // attribute an unset pattern stays null and the lazy default still applies.
            this._UserFormat = help.GetAttribute("UserFormat", this._UserFormat);
            // SetSonderformatTypeCore is used instead of the property so the decimals and
            // thousands flag read above are not replaced by the type's defaults.
            this.SetSonderformatTypeCore((SonderformatType)(object)help.GetAttribute("SonderformatType", (Enum)SonderformatType.Tausend));
            // The property setter escapes the plain text that WriteXml wrote through the getter,
            // and its Invalidate call also clears any pattern cached before the type was set.
            this.SonderformatTextzusatz = help.GetAttribute("SonderformatTextzusatz", DefaultSonderformatTextzusatz);

            // Child elements are then handed to the base class's ReadXml.
            help.ReadElements(base.ReadXml);
            }

        public override void WriteXml(XmlWriter writer)
            {
            LTXmlWriterHelper help = new LTXmlWriterHelper(writer);

            // Mirrors ReadXml: the additional text is written escaped from the field, the
            // special-format text plain through its getter.
            help.WriteAttributeString("NumberType", this.NumberType);
            help.WriteAttributeString("Dezimalstellen", this.Dezimalstellen, DefDefaultDezimalstellen, false);
            help.WriteAttributeString("Tausendertrennzeichen", this.Tausendertrennzeichen, DefDefaultTausendertrennzeichen, false);
            help.WriteAttributeString("Text", this.m_AditionalText, DefDefaultAditionalText, false);
            // Neither getter returns null: the culture name falls back to the current culture and
            // the pattern is computed and stored on first read, so both attributes are written
            // even when unset.
            help.WriteAttributeString("CurrencyCultureName", this.CurrencyCultureName);
            help.WriteAttributeString("UserFormat", this.UserFormat);
            help.WriteAttributeString("SonderformatType", this.SonderformatType);
            help.WriteAttributeString("SonderformatTextzusatz", this.SonderformatTextzusatz, DefaultSonderformatTextzusatz, false);

            // Base class state is written after this class's attributes.
            help.WriteBaseClass(base.WriteXml);
            }
        #endregion

        public override void LoadState(String val)
            {
            // Null or empty state leaves the instance unchanged.
            if (String.IsNullOrEmpty(val))
                {
                return;
                }
            // Text starting with < is treated as the XML form produced by SaveState.
            if (val.StartsWith("<"))
                {
                LTXmlReaderHelper.DeserializeSerializableObject(this, val, null);
                return;
                }
            // Otherwise the form decimals;thousands with an optional third base64 part is
            // expected; 3;False sets 3 places without separator, and fewer than two parts change
            // nothing.
            String[] spl = val.Split(";".ToCharArray());
            if (spl.GetLength(0) <= 1)
                {
                return;
                }
            // Convert.ToInt32 and Convert.ToBoolean throw on malformed parts, after any earlier
            // assignment has already taken effect.
            Dezimalstellen = Convert.ToInt32(spl[0]);
            Tausendertrennzeichen = Convert.ToBoolean(spl[1]);
            if (spl.Length > 2)
                {
                // The optional third part is decoded with the system default encoding and assigned
                // to the stored field directly, without the per-character escaping the
                // AditionalText setter applies.
                m_AditionalText = Encoding.Default.GetString(Convert.FromBase64String(spl[2]));
                }
            }
        public override String SaveState()
            {
            // Always saves the XML form, so LoadState reads it back through the < branch.
            return LTXmlWriterHelper.SerializeSerializableObject(this, null);
            }

        public override String ToString()
            {
            // Display text is the type name, optionally followed by a colon and a detail: currency
            // symbol and culture name, the user pattern, the special type name, or the decimal
            // places; text has no detail, so only the type name is returned.
            NumberTypeConverter convNumberType = new NumberTypeConverter();
            var numberType = convNumberType.ConvertToString(this.NumberType);
            String setting = "";
            switch (NumberType)
                {
                case NumberType.Waehrung:

                    // CurrencyCultureName falls back to the current culture, so an unset currency
                    // shows the current culture's symbol and name.
                    CultureInfo culture = new CultureInfo(this.CurrencyCultureName);
                    setting = String.Format("{0} - {1}", culture.NumberFormat.CurrencySymbol, culture.DisplayName);
                    break;
                case NumberType.Benutzerdefiniert:
                    setting = this.UserFormat;
                    break;
                case NumberType.Sonderformat:
                    SonderformatTypeConverter convSonderformatType = new SonderformatTypeConverter();
                    setting = convSonderformatType.ConvertToString(this.SonderformatType);
                    break;
                case NumberType.Text:
                    break;
                default:
                    // A plain number with 2 places gives the type name, a colon, 2 and the
                    // localized word from the resources.
                    setting = String.Format("{0} {1}", m_Dezimalstellen, FormatSettings_Resources.Dezimalstellen);
                    break;
                }
            if (String.IsNullOrEmpty(setting))
                {
                return numberType;
                }
            return String.Format("{0}: {1}", numberType, setting);
            }

        public override bool Equals(object obj)
            {
            FliesskommazahllFormatSetting eq = obj as FliesskommazahllFormatSetting;
            // Exact runtime types must match, so a derived app-specific instance never equals a
            // plain one with the same settings.
            if (eq == null || eq.GetType() != this.GetType())
                {
                return false;
                }

            // Equals may not include a base.Equals
            if (this.NumberType != eq.NumberType)
                {
                return false;
                }
            if (this.Dezimalstellen != eq.Dezimalstellen)
                {
                return false;
                }
            if (this.Tausendertrennzeichen != eq.Tausendertrennzeichen)
                {
                return false;
                }
            // The stored, escaped form of the additional text is compared.
            if (this.m_AditionalText != eq.m_AditionalText)
                {
                return false;
                }
            // Compared through the getter, so an unset currency culture equals one set explicitly
            // to the current culture.
            if (this.CurrencyCultureName != eq.CurrencyCultureName)
                {
                return false;
                }
            if (this._SonderformatType != eq._SonderformatType)
                {
                return false;
                }
            if (this.SonderformatTextzusatz != eq.SonderformatTextzusatz)
                {
                return false;
                }
            // Reading UserFormat on both sides fills unset patterns with their defaults, so an
            // unset pattern equals an explicitly assigned default one.
            if (!Object.Equals(this.UserFormat, eq.UserFormat))
                {
                return false;
                }
            return true;
            }

        public override int GetHashCode()
            {
            // XOR over the same values Equals compares, so equal instances get equal hash codes;
            // since any setter changes the hash, an instance used as a dictionary key must not be
            // changed while stored.
            Int32 result = 0;
            result ^= NumberType.GetHashCode();
            result ^= this.Dezimalstellen.GetHashCode();
            result ^= this.Tausendertrennzeichen.GetHashCode();
            result ^= (this.m_AditionalText == null ? 0 : this.m_AditionalText.GetHashCode());
            result ^= (this.CurrencyCultureName == null ? 0 : this.CurrencyCultureName.GetHashCode());
            result ^= (this.UserFormat == null ? 0 : this.UserFormat.GetHashCode());
            result ^= this._SonderformatType.GetHashCode();
            result ^= (this.SonderformatTextzusatz == null ? 0 : this.SonderformatTextzusatz.GetHashCode());
            return result;
            }

        /// <summary>
        /// Gets the rounded value if a IRoundingFormatSetting.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public object GetRoundedValue(Object obj)
            {
            // Null passes through as null.
            if (obj == null)
                {
                return null;
                }

            if (obj is Single)
                {
                // Rounds by formatting with the fixed-point F specifier and parsing back, both in
                // the current culture, so with 2 places 3.14159 becomes 3.14.
                return Convert.ToSingle(((Single)obj).ToString("F" + m_Dezimalstellen.ToString()));
                }
            else if (obj is Double)
                {
                return Convert.ToDouble(((Double)obj).ToString("F" + m_Dezimalstellen.ToString()));
                }
            else
                {
                // Types other than float and double, including decimal and int, throw.
                throw new Exception("Type Not Supported");
                }
            }

        /// <summary>
        /// Gets the page on which the decimal places and the thousands separator are set.
        /// </summary>
        public BriveVik.Common.Controls.Wizard.WizardPage SettingsControl
            {
            get
                {
                // Each read creates a new settings page bound to this instance.
                return new FliesskommazahlFormatSettingControl(this);
                }
            }

        /// <summary>
        /// Converter bestimmt ob in den angegebenen <paramref name="sourceType" /> konvertiert werden kann.
        /// </summary>
        /// <param name="context">Contexte.</param>
        /// <param name="sourceType">Quell-Typ.</param>
        /// <returns>
        /// true wenn in den Zieltyp konvertiert werden kann, sonst false.
        /// </returns>
        public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
            // DateTime is accepted only for the clock type, which ConvertFrom turns into an
            // HH:mm:ss string; otherwise only strings can be converted.
            if (this.NumberType == NumberType.Sonderformat && this.SonderformatType == SonderformatType.SekundenAlsUhrzeit)
                {
                if (sourceType == typeof(DateTime))
                    {
                    return true;
                    }
                }

            if (sourceType != typeof(String))
                {
                return false;
                }
            return true;
            }

        /// <summary>
        /// Konvertiert vom angegebenen Typ zum Zieltyp des Formatsettings.
        /// </summary>
        /// <param name="context">Contexte.</param>
        /// <param name="culture">Cultur.</param>
        /// <param name="value">Wert zu konvertieren.</param>
        /// <returns>
        /// Konvertierter Wert entsprechend des Zieltyps.
        /// </returns>
        /// <exception cref="System.FormatException">
        /// </exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
            // The target type defaults to double and becomes the bound property's type when the
            // context supplies a property descriptor, so a float property receives a float.
            Type t = this.DefaultType;
            if (context != null && context.PropertyDescriptor != null)
                {
                t = context.PropertyDescriptor.PropertyType;
                }

            // Contexts of this interface take a shorter path: null and blank strings give 0.0 as a
            // double whatever the target type, other non-strings throw NotSupportedException, and
            // strings go straight to Convert.ChangeType with no number-type handling.
            if (context is IBaseValueProvidingTypeDescriptorContext)
                {
                if (value == null)
                    {
                    return 0.0;
                    }
                if (!(value is string))
                    {
                    throw new NotSupportedException();
                    }
                if (String.IsNullOrWhiteSpace((String)value))
                    {
                    return 0.0;
                    }
                return Convert.ChangeType(value, t, culture);
                }


            // Outside that path null also yields 0.0.
            if (value == null)
                {
                return 0.0;
                }

            if (this.NumberType == NumberType.Sonderformat && this.SonderformatType == SonderformatType.SekundenAlsUhrzeit)
                {
                if (value is DateTime)
                    {
                    // For the clock type a DateTime is reduced to its time of day as HH:mm:ss,
                    // which the special-format parser then reads.
                    value = ((DateTime)value).ToString("HH:mm:ss");
                    }
                }

            // Anything still not a string is rejected with the localized format error.
            if (!(value is String))
                {
                throw new FormatException(string.Format(FormatSettings_Resources.FmtError, FormatSettings_Resources.NumTypeZahl));
                }
            var str = (String)value;
            if (String.IsNullOrWhiteSpace(str))
                {
                return 0.0;
                }
            // Blank input gives 0.0; other input is trimmed before parsing.
            str = str.Trim();

            try
                {
                double val;
                if (this.NumberType == NumberType.Zahl)
                    {
                    // A trailing additional text is removed first; for double targets TryParse
                    // with NumberStyles.Any accepts currency symbols, thousands separators,
                    // parentheses and exponents, and other targets or failed parses fall back to
                    // Convert.ChangeType, which throws FormatException on bad input.
                    str = this.RemoveAdditionalTextFromValue(str);
                    double v;
                    if (t == typeof(double) && double.TryParse(str, NumberStyles.Any, culture, out v))
                        {
                        return v;
                        }
                    return Convert.ChangeType(str, t, culture);
                    }
                else
                    if (this.NumberType == NumberType.Text)
                    {
                    // Text accepts the same number input but removes no additional text.
                    double v;
                    if (t == typeof(double) && double.TryParse(str, NumberStyles.Any, culture, out v))
                        {
                        return v;
                        }
                    return Convert.ChangeType(str, t, culture);
                    }
                else
                    if (this.NumberType == NumberType.Prozent)
                    {
                    str = this.RemoveAdditionalTextFromValue(str);
                    // The percent sign is looked up in the current culture while parsing uses the
                    // passed culture; trailing percent signs and spaces are trimmed and the value
                    // divided by 100 only if a sign was present, so 12.5 % gives 0.125 while 12.5
                    // gives 12.5.
                    Boolean isprocent = str.IndexOf(CultureInfo.CurrentCulture.NumberFormat.PercentSymbol) >= 0;
                    val = double.Parse(str.TrimEnd(CultureInfo.CurrentCulture.NumberFormat.PercentSymbol[0], ' '), culture);
                    if (isprocent)
                        {
                        val /= 100;
                        }
                    return Convert.ChangeType(val, t, culture);
                    }
                else
                        if (this.NumberType == NumberType.Waehrung)
                    {
                    // Currency input is parsed with currency rules in the configured currency
                    // culture, or the passed culture if none is set, so symbol and its placement
                    // are accepted.
                    val = double.Parse(str, NumberStyles.Currency, (this._CurrencyCulture ?? culture));
                    return Convert.ChangeType(val, t, culture);
                    }
                else
                            if (this.NumberType == NumberType.Wissenschaft)
                    {
                    str = this.RemoveAdditionalTextFromValue(str);
                    // Scientific input allows exponents, thousands separators and a trailing sign,
                    // so 1.23E+04 parses to 12300.
                    val = double.Parse(str, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, culture);
                    return Convert.ChangeType(val, t, culture);
                    }
                else
                                if (this.NumberType == NumberType.Sonderformat)
                    {
                    // Special formats parse through SonderformatParser with the currency culture
                    // or the passed culture; if it cannot produce the target type, the generic
                    // parse below runs instead.
                    SonderformatParser sfp = new SonderformatParser(this.SonderformatType);
                    sfp.Culture = this._CurrencyCulture ?? culture;
                    if (sfp.CanParse(t))
                        {
                        return sfp.Parse(str, t);
                        }
                    }

                // Fallback for the remaining cases: strip the additional text and parse with the
                // default double styles.
                str = this.RemoveAdditionalTextFromValue(str);

                val = double.Parse(str, culture);
                return Convert.ChangeType(val, t, culture);
                }
            catch (FormatException fe)
                {
                // Only FormatException is rewrapped with the localized message; other exceptions,
                // such as OverflowException or InvalidCastException from Convert.ChangeType, pass
                // through unchanged.
                throw new FormatException(string.Format(FormatSettings_Resources.FmtError, FormatSettings_Resources.NumTypeZahl), fe);
                }
            }
        /// <summary>
        /// Removes the additional text from value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private String RemoveAdditionalTextFromValue(string value)
            {
            // The plain additional text is trimmed before the comparison, so with text " kg" the
            // input 12.5 kg becomes "12.5 ", whose trailing space number parsing accepts; EndsWith
            // here is case- and culture-sensitive, and input not ending with the text is returned
            // unchanged.
            String text = String.IsNullOrEmpty(AditionalText) ? null : AditionalText.Trim();
            if (text != null && value.EndsWith(text))
                {
                value = value.Substring(0, value.Length - text.Length);
                }
            return value;
            }
        }
    }
