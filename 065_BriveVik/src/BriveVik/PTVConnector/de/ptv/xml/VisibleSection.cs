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
    public partial class VisibleSection
    {

        private long leftField;

        [XmlAttribute]
        public long left
        {
            get
            {
                return leftField;
            }
            set
            {
                leftField = value;
            }
        }

        private bool leftSpecifiedField;

        [XmlIgnore]
        public bool leftSpecified
        {
            get
            {
                return leftSpecifiedField;
            }
            set
            {
                leftSpecifiedField = value;
            }
        }

        private long topField;

        [XmlAttribute]
        public long top
        {
            get
            {
                return topField;
            }
            set
            {
                topField = value;
            }
        }

        private bool topSpecifiedField;

        [XmlIgnore]
        public bool topSpecified
        {
            get
            {
                return topSpecifiedField;
            }
            set
            {
                topSpecifiedField = value;
            }
        }

        private long rightField;

        [XmlAttribute]
        public long right
        {
            get
            {
                return rightField;
            }
            set
            {
                rightField = value;
            }
        }

        private bool rightSpecifiedField;

        [XmlIgnore]
        public bool rightSpecified
        {
            get
            {
                return rightSpecifiedField;
            }
            set
            {
                rightSpecifiedField = value;
            }
        }

        private long bottomField;

        [XmlAttribute]
        public long bottom
        {
            get
            {
                return bottomField;
            }
            set
            {
                bottomField = value;
            }
        }

        private bool bottomSpecifiedField;

        [XmlIgnore]
        public bool bottomSpecified
        {
            get
            {
                return bottomSpecifiedField;
            }
            set
            {
                bottomSpecifiedField = value;
            }
        }
    }
}
