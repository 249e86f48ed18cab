/*
 * Formats any value as plain text, left-aligned and without options. The format and state strings
 * are empty, LoadState and Clear do nothing, no settings page is offered, and the XML methods only
 * chain to the base.
 */
using System;
using System.Xml;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data.FormatSettings
{
    public class TextFormatSetting : BaseFormatSetting, BriveVik.Data.Common.Winforms.IFormatSettingUI
    {
        public override string Name
        {
            get { return FormatSettings_Resources.Text; }
        }

        public override Type[] SupportedTypes
        {
            get { return new Type[] { typeof(string), typeof(object) }; }
        }

        /// <summary>
        /// Every class and struct type derives from object, so they all pass, not just string.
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
            get { return typeof(string); }
        }

        public override FormatAlignment FormatAlignment
        {
            get { return FormatAlignment.Left; }
        }

        public WizardPage SettingsControl
        {
            get { return null; }
        }

        public override string FormatString
        {
            // An empty format makes IFormattable values use their general format, so a double 1.5
            // prints "1.5" in the invariant culture. Strings come back unchanged through ToString.
            get { return ""; }
        }

        public override void LoadState(string val)
        {
        }

        /// <summary>
        /// With no state, Clone just creates a fresh instance.
        /// </summary>
        public override string SaveState()
        {
            return "";
        }


        public override void ReadXml(XmlReader reader)
        {
            BriveVik.Common.Xml.LTXmlReaderHelper helper = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);
            helper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            BriveVik.Common.Xml.LTXmlWriterHelper helper = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);
            helper.WriteBaseClass(base.WriteXml);
        }


        public override string ToString()
        {
            return this.Name;
        }
        public override void Clear()
        {
        }
    }
}
