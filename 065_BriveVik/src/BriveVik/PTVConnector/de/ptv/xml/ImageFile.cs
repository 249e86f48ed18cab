using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BriveVik.PTVConnector.de.ptv.xml
{

    [GeneratedCode("System.Xml", "4.7.2046.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://xml.ptv.de/eServer/eMapServer/xml/eMapServer.Map.v2.wsdl")]
    public partial class ImageFile
    {

        private MapFileFormatEnum formatField;

        [XmlAttribute]
        public MapFileFormatEnum Format
        {
            get
            {
                return formatField;
            }
            set
            {
                formatField = value;
            }
        }

        private ulong sizeXField;

        [XmlAttribute]
        public ulong SizeX
        {
            get
            {
                return sizeXField;
            }
            set
            {
                sizeXField = value;
            }
        }

        private bool sizeXSpecifiedField;

        [XmlIgnore]
        public bool SizeXSpecified
        {
            get
            {
                return sizeXSpecifiedField;
            }
            set
            {
                sizeXSpecifiedField = value;
            }
        }

        private ulong sizeYField;

        [XmlAttribute]
        public ulong SizeY
        {
            get
            {
                return sizeYField;
            }
            set
            {
                sizeYField = value;
            }
        }

        private bool sizeYSpecifiedField;

        [XmlIgnore]
        public bool SizeYSpecified
        {
            get
            {
                return sizeYSpecifiedField;
            }
            set
            {
                sizeYSpecifiedField = value;
            }
        }
    }
}
