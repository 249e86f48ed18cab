/*
 * A format setting for plain text. It accepts strings and other types, aligns left and uses an
 * empty format string. It has no state of its own, so loading, saving and clearing do nothing. XML
 * reading and writing pass straight through to the base class.
 */
using System;



using BriveVik.Common.Xml;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data.FormatSettings
{
    public class TextFormatSetting : BaseFormatSetting
    {
        public override string Name
        {
            get
            {
                return BriveVik.Data.Common.FormatSettings.FormatSettings_Resources.Text;
            }
        }

        public override Type[] SupportedTypes
        {
            get { return new Type[] { typeof(string), typeof(object) }; }
        }

        public override bool IsTypeSupported(Type t)
        {
            // Classes and structs all derive from object, so they match here; interface types are
            // not subclasses of object and return false.
            foreach (Type tt in this.SupportedTypes)
            {
                // A null t throws here rather than returning false.
                if (t.IsSubclassOf(tt) || tt == t)
                {
                    return true;
                }
            }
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

        public override string FormatString
        {
            get { return ""; }
        }
        public override void LoadState(string val)
        {
            
        }

        public override string SaveState()
        {
            return "";
        }
        #region Implementation of IXmlSerialize

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper rr = new LTXmlReaderHelper(reader);
            // Only the base class's elements are read, mirroring WriteXml, which writes nothing
            // beyond the base class.
            rr.ReadElements(base.ReadXml);
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper w = new LTXmlWriterHelper(writer);
            w.WriteBaseClass(base.WriteXml);
        }

        #endregion

        #region Overrides of Object

        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region Overrides of BaseFormatSetting

        public override void Clear()
        {
        }

        #endregion
    }
}
