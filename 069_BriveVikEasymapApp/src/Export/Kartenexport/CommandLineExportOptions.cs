/*
 * Holds the export settings that a command-line map export reads from an XML options file and
 * later hands on as provider-specific overrides. ReadXml fills each public property from the
 * attribute of the same name, converting the text with that property's type converter. WriteXml
 * and ToPropertyBag walk the same properties the other way and turn each value into a string.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Collections;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.Export.Kartenexport
{
    /// <summary>
    /// Klasse, die verwendet wird, um Exportattribute für die Kommandozeile abzurufen.
    /// </summary>
    internal class CommandLineExportOptions : IXmlSerializable
    {
        public string SpatialReference { get; set; }
        public string LayerFilter { get; set; }
        public string Description { get; set; }
        public string ExportedData { get; set; } = "Full";
        public string TopicDescription { get; set; }
        public string Date { get; set; }
        public string TopographyMapFilename { get; set; }
        public string BarrierMapFilename { get; set; }
        public string DistanceMatrixFilename { get; set; }
        public float Generalize { get; set; }
        public XmlSchema GetSchema() { return null; }
        
        public void ReadXml(XmlReader reader)
        {
            var sxh = new LTXmlReaderHelper(reader);
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(this))
            {
                string tmp = sxh.GetAttribute(pd.Name);
                // A missing attribute leaves the property at its current value, so ExportedData
                // stays "Full" unless the file sets it.
                if (tmp != null)
                    pd.SetValue(this, pd.Converter.ConvertFromString(tmp));
            }
            sxh.ReadElements();
        }
        public void WriteXml(XmlWriter writer)
        {
            var aw = new LTXmlWriterHelper(writer);
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(this))
            {
                var val = pd.GetValue(this);
                if (val != null && !Equals(val, string.Empty))
                    aw.WriteAttributeString(pd.Name, val.ToString());
            }
            aw.WriteBaseClass();
        }

        public PropertyBag ToPropertyBag()
        {
            var toRet = new PropertyBag();
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(this))
            {
                var val = pd.GetValue(this);
                // Null and empty strings are skipped, but a float never is, so a fresh instance
                // yields exactly ExportedData="Full" and Generalize="0".
                if (val != null && !Equals(val, string.Empty))
                    toRet[pd.Name] = val.ToString();
            }
            return toRet;
        }
    }
}
