/*
 * Describes how floating-point values are shown and rounded: decimal places, an optional group
 * separator, a number type with a special-format kind, an additional text and an optional culture.
 * FormatString turns the places and separator flag into a .NET custom numeric pattern, which
 * BaseFormatSetting.Format applies. GetRoundedValue rounds a float or double to the same number of
 * places. State travels two ways: a short "places;flag" string for SaveState, LoadState and Clone,
 * and XML attributes covering every field. The settings page edits this instance directly.
 */
using System;
using System.Globalization;
using System.Xml;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Xml;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data.FormatSettings
{
    public class FliesskommazahllFormatSetting : BaseFormatSetting, IRoundingFormatSetting, BriveVik.Data.Common.Winforms.IFormatSettingUI
    {
        int m_Dezimalstellen = 2;
        bool m_Tausendertrennzeichen = true;
        /// <summary>
        /// The additional text, stored escaped.
        /// </summary>
        string m_AditionalText = "";

        #region Standardeinstellung
        /// <summary>
        /// Only the parameterless constructor reads these, so changing them affects instances
        /// created afterwards; Clear uses the fixed values 2 and true instead.
        /// </summary>
        public static int DefaultDezimalstellen = 2;
        public static bool DefaultTausendertrennzeichen = true;
        #endregion

        public FliesskommazahllFormatSetting()
        {
            m_Dezimalstellen = DefaultDezimalstellen;
            m_Tausendertrennzeichen = DefaultTausendertrennzeichen;
        }
        /// <summary>
        /// this() runs first and applies the static defaults, which the arguments then overwrite.
        /// </summary>
        public FliesskommazahllFormatSetting(int dezimalstellen, bool tausendertrennzeichen)
            : this()
        {
            m_Dezimalstellen = dezimalstellen;
            m_Tausendertrennzeichen = tausendertrennzeichen;
        }

        /// <summary>
        /// A special format (Sonderformat) of the given type.
        /// </summary>
        public FliesskommazahllFormatSetting(SonderformatType sonderformatType)
            : this()
        {
            // Decimal places and separator stay at the static defaults.
            _NumberType = NumberType.Sonderformat;
            _SonderformatType = sonderformatType;
        }


        #region IFormatSetting Members
        /// <summary>
        /// Resets only the decimal places, separator and text; NumberType, SonderformatType and the
        /// culture keep their values.
        /// </summary>
        public override void Clear()
        {
            this.m_Dezimalstellen = 2;
            this.m_Tausendertrennzeichen = true;
            this.m_AditionalText = "";
        }
        public override string Name
        {
            get { return FormatSettings_Resources.Fliesskommazahl; }
        }

        public override Type[] SupportedTypes
        {
            get { return new Type[] { typeof(double), typeof(float) }; }
        }

        public override bool IsTypeSupported(Type t)
        {
            foreach (Type st in this.SupportedTypes)
                if (t.IsSubclassOf(st) || st == t)
                    return true;
            return false;
        }

        public override Type DefaultType
        {
            get { return typeof(double); }
        }

        public override FormatAlignment FormatAlignment
        {
            get { return FormatAlignment.Right; }
        }

        public int Dezimalstellen
        {
            get { return m_Dezimalstellen; }
            set { m_Dezimalstellen = value; }
        }

        public bool Tausendertrennzeichen
        {
            get { return m_Tausendertrennzeichen; }
            set { m_Tausendertrennzeichen = value; }
        }

        /// <summary>
        /// Starts at the enum's default value; ReadXml sets Zahl when the attribute is missing.
        /// </summary>
        private NumberType _NumberType;
        /// <summary>
        /// Gets or sets the number type.
        /// </summary>
        public NumberType NumberType
        {
            get { return this._NumberType; }
            set { this._NumberType = value; }
        }

        private SonderformatType _SonderformatType = SonderformatType.Tausend;
        /// <summary>
        /// Gets or sets the kind of special format, used when NumberType is Sonderformat.
        /// </summary>
        public SonderformatType SonderformatType
        {
            get { return this._SonderformatType; }
            set { this._SonderformatType = value; }
        }

        /// <summary>
        /// Gets or sets the additional text. Each character is stored behind a backslash so that,
        /// once appended to a .NET custom numeric format string, it is printed literally; for
        /// example "kg" is stored as "\k\g". The getter strips one backslash before each character.
        /// </summary>
        public String AditionalText
        {
            get
            {
                String str = "";
                bool next_newline = false;
                foreach (char c in m_AditionalText)
                {
                    // The flag keeps the character after a dropped backslash, so two stored
                    // backslashes yield one and an escaped backslash survives.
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
                String str = "";
                // null is stored as the empty string.
                if (value != null)
                {
                    foreach (char c in value)
                    {
                        str += "\\" + c;
                    }
                }
                m_AditionalText = str;
            }
        }

        private CultureInfo _CurrencyCulture;
        /// <summary>
        /// Without its own culture, the name follows the current thread culture. An unknown
        /// culture name makes new CultureInfo throw, and the previous culture is then kept.
        /// </summary>
        public string CurrencyCultureName
        {
            get
            {
                if (_CurrencyCulture != null)
                    return _CurrencyCulture.Name;
                return CultureInfo.CurrentCulture.Name;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    _CurrencyCulture = null;
                    return;
                }
                _CurrencyCulture = new CultureInfo(value);
            }
        }

        /// <summary>
        /// With 2 places and the separator on, this gives "#,0.00", so 1234.5 prints as "1,234.50"
        /// in the invariant culture. With the separator off it gives "0.00". Zero or negative
        /// places add no digits after the point.
        /// </summary>
        public override string FormatString
        {
            get
            {
                string format = "";
                if (this.m_Tausendertrennzeichen)
                    format += "#,";
                format += "0.";
                for (int i = 1; i <= this.m_Dezimalstellen; i++)
                    format += "0";
                return format;
            }
        }

        /// <summary>
        /// Each call builds a new page bound to this instance.
        /// </summary>
        public WizardPage SettingsControl
        {
            get { return new FliesskommazahlFormatSettingControl(this); }
        }
        #endregion

        #region IXmlSerializable Members

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            this.Dezimalstellen = helper.GetAttribute("Dezimalstellen", this.Dezimalstellen);
            this.Tausendertrennzeichen = helper.GetAttribute("Tausendertrennzeichen", this.Tausendertrennzeichen);
            // GetAttribute returns Enum here, and the cast through object unboxes it to the
            // concrete enum. Missing NumberType and SonderformatType fall back to Zahl and
            // Tausend, not to the current values. Missing places and flag attributes keep the
            // current ones.
            this.NumberType = (NumberType)(object)helper.GetAttribute("NumberType", (Enum)NumberType.Zahl);
            this.SonderformatType = (SonderformatType)(object)helper.GetAttribute("SonderformatType", (Enum)SonderformatType.Tausend);
            // The text is stored in its escaped form, matching WriteXml, so it goes into the field.
            this.m_AditionalText = helper.GetAttribute("Text", "");
            // Any exception from the culture setter is swallowed, so the rest of the read
            // continues.
            try
            {
                this.CurrencyCultureName = helper.GetAttribute("CurrencyCultureName", (String)null);
            }
            catch
            {
            }
            helper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("Dezimalstellen", this.Dezimalstellen);
            helper.WriteAttributeString("Tausendertrennzeichen", this.Tausendertrennzeichen);
            helper.WriteAttributeString("NumberType", this.NumberType);
            helper.WriteAttributeString("SonderformatType", this.SonderformatType);
            helper.WriteAttributeString("Text", this.m_AditionalText, "", false);
            // With no culture of its own, the getter returns the thread culture's name. That name
            // is written, and a later ReadXml fixes the culture to it.
            helper.WriteAttributeString("CurrencyCultureName", this.CurrencyCultureName);
            helper.WriteBaseClass(base.WriteXml);
        }
        #endregion

        public override void LoadState(string val)
        {
            if (string.IsNullOrEmpty(val))
                return;
            // "3;False" sets 3 places and no separator. A string without a semicolon changes
            // nothing, and non-numeric or non-boolean parts make Convert throw FormatException.
            string[] splitted = val.Split(";".ToCharArray());
            if (splitted.GetLength(0) > 1)
            {
                this.Dezimalstellen = Convert.ToInt32(splitted[0]);
                this.Tausendertrennzeichen = Convert.ToBoolean(splitted[1]);
            }
        }
        public override string SaveState()
        {
            // Only these two values go into the state string, so a Clone gets constructor defaults
            // for NumberType, SonderformatType, the text and the culture.
            return String.Format("{0};{1}", this.m_Dezimalstellen, this.m_Tausendertrennzeichen);
        }

        public override string ToString()
        {
            return this.Name;
        }


        public object GetRoundedValue(object obj)
        {
            if (obj == null)
                return null;
            // Rounding goes through a fixed-point string: with 2 places, 3.14159 becomes "3.14"
            // and is parsed back to 3.14 under the same thread culture. The boxed type is kept, so
            // a float in yields a float out, and other types such as int throw.
            if (obj is float)
                return Convert.ToSingle(((float)obj).ToString("F" + this.m_Dezimalstellen));
            if (obj is double)
                return Convert.ToDouble(((double)obj).ToString("F" + this.m_Dezimalstellen));
            throw new Exception("Type Not Supported");
        }
    }
}
