/*
 * Formats the eight built-in integer types, right-aligned, with one option: whether a group
 * separator is used. That flag feeds FormatString, is saved as "True" or "False" by SaveState,
 * goes into an XML attribute, and is edited in place by GanzzahlFormatSettingControl. An extension
 * method decides whether a TypeConverter yields whole numbers: this setting does, and so does a
 * FliesskommazahllFormatSetting with zero places.
 */
using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;

namespace BriveVik.Data.FormatSettings
{
    public class GanzzahlFormatSetting : BaseFormatSetting, BriveVik.Data.Common.Winforms.IFormatSettingUI
    {
        bool m_TausenderTrennzeichen = true;

        public GanzzahlFormatSetting()
            : base()
        {
        }
        public GanzzahlFormatSetting(bool tausenderTrennzeichen)
        {
            this.m_TausenderTrennzeichen = tausenderTrennzeichen;
        }

        public override void Clear()
        {
            this.m_TausenderTrennzeichen = true;
        }
        public bool TausenderTrennzeichen
        {
            get { return this.m_TausenderTrennzeichen; }
            set { this.m_TausenderTrennzeichen = value; }
        }

        public override string Name
        {
            get { return FormatSettings_Resources.Ganzzahl; }
        }

        public override Type[] SupportedTypes
        {
            get
            {
                return new Type[] { typeof(int), typeof(short), typeof(long), 
                    typeof(ushort), typeof(uint), typeof(ulong), typeof(byte), typeof(sbyte)
                };
            }
        }

        /// <summary>
        /// The listed types are sealed value types, so in effect only exact equality matches; int?
        /// and other nullable types are rejected.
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
            get { return typeof(int); }
        }

        public override FormatAlignment FormatAlignment
        {
            get { return FormatAlignment.Right; }
        }

        /// <summary>
        /// On gives "#,0", printing 1234567 as "1,234,567" in the invariant culture; off gives "0".
        /// </summary>
        public override string FormatString
        {
            get
            {
                string format = "";
                if (this.m_TausenderTrennzeichen)
                    format += "#,";
                format += "0";
                return format;
            }
        }

        public override string SaveState()
        {
            return this.m_TausenderTrennzeichen.ToString();
        }

        /// <summary>
        /// Convert.ToBoolean accepts "True" or "False" in any case and throws FormatException for
        /// other text. Null or empty leaves the flag as it is.
        /// </summary>
        public override void LoadState(string val)
        {
            if (string.IsNullOrEmpty(val))
                return;
            this.m_TausenderTrennzeichen = Convert.ToBoolean(val);
        }

        #region IXmlSerializable Members

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // A missing attribute keeps the current value; the attribute name matches the one
            // FliesskommazahllFormatSetting uses.
            this.m_TausenderTrennzeichen = helper.GetAttribute("Tausendertrennzeichen", this.m_TausenderTrennzeichen);
            helper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("Tausendertrennzeichen", this.m_TausenderTrennzeichen);
            helper.WriteBaseClass(base.WriteXml);
        }
        #endregion

        /// <summary>
        /// Each call builds a new page bound to this instance.
        /// </summary>
        public WizardPage SettingsControl
        {
            get { return new GanzzahlFormatSettingControl(this); }
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
    public static class GanzzahlFormatSettingExtensions
    {
        /// <summary>
        /// A FliesskommazahllFormatSetting counts only with zero decimal places. A
        /// ProzentFormatSetting never counts, and a null converter returns false.
        /// </summary>
        public static bool ConvertsToGanzzahl(this System.ComponentModel.TypeConverter tc)
        {
            if (tc is GanzzahlFormatSetting)
                return true;
            FliesskommazahllFormatSetting fliess = tc as FliesskommazahllFormatSetting;
            if (fliess != null && fliess.Dezimalstellen == 0)
                return true;
            return false;
        }
    }
}
