/*
 * Formats numeric values as percentages with a chosen number of decimal places, right-aligned.
 * That count is the whole state. FormatString builds the pattern from it, SaveState and LoadState
 * store it as a plain integer string, and the XML form keeps it in a Dezimalstellen attribute.
 * ProzentFormatSettingControl edits it in place.
 */
using System;
using System.Xml;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;

namespace BriveVik.Data.FormatSettings
{
    public class ProzentFormatSetting : BaseFormatSetting, BriveVik.Data.Common.Winforms.IFormatSettingUI
    {
        int m_Dezimalstellen = 2;

        public ProzentFormatSetting()
        {
        }
        /// <summary>
        /// The field initializer runs first, then the argument replaces its 2.
        /// </summary>
        public ProzentFormatSetting(int dezimalstellen)
        {
            this.m_Dezimalstellen = dezimalstellen;
        }


        public override void Clear()
        {
            this.m_Dezimalstellen = 2;
        }
        public int Dezimalstellen
        {
            get { return this.m_Dezimalstellen; }
            set { this.m_Dezimalstellen = value; }
        }


        public override string Name
        {
            get { return FormatSettings_Resources.Prozent; }
        }

        public override Type[] SupportedTypes
        {
            get { return new Type[] { typeof(double), typeof(int), typeof(short), typeof(long), typeof(float), typeof(byte) }; }
        }

        /// <summary>
        /// All listed types are sealed, so in effect matching is by exact type; uint, decimal and
        /// nullable types are rejected.
        /// </summary>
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

        /// <summary>
        /// The "%" specifier multiplies by 100, so with 2 places 0.256 prints "25.60%" and the int
        /// 1 prints "100.00%". No group separator is used.
        /// </summary>
        public override string FormatString
        {
            get
            {
                string format = "";
                format += "0.";
                for (int i = 1; i <= this.m_Dezimalstellen; i++)
                    format += "0";
                format += "%";
                return format;
            }
        }

        /// <summary>
        /// "3" gives 3 places. Null or empty changes nothing, and non-numeric text makes Convert
        /// throw FormatException.
        /// </summary>
        public override void LoadState(string val)
        {
            if (string.IsNullOrEmpty(val))
                return;
            this.Dezimalstellen = Convert.ToInt32(val);
        }
        public override string SaveState()
        {
            return String.Format("{0}", this.m_Dezimalstellen);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // A missing attribute keeps the current count.
            this.m_Dezimalstellen = helper.GetAttribute("Dezimalstellen", this.m_Dezimalstellen);
            helper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("Dezimalstellen", this.m_Dezimalstellen);
            helper.WriteBaseClass(base.WriteXml);
        }
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Each call builds a new page bound to this instance.
        /// </summary>
        public WizardPage SettingsControl
        {
            get { return new ProzentFormatSettingControl(this); }
        }
    }
}
