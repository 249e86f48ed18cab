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
    public partial class Map
    {

        private VisibleSection visibleSectionField;

        public VisibleSection VisibleSection
        {
            get
            {
                return visibleSectionField;
            }
            set
            {
                visibleSectionField = value;
            }
        }

        private ImageFile imageFileField;

        public ImageFile ImageFile
        {
            get
            {
                return imageFileField;
            }
            set
            {
                imageFileField = value;
            }
        }

        private string nameField;

        [XmlAttribute]
        public string Name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        private bool showScaleField;

        [XmlAttribute]
        public bool ShowScale
        {
            get
            {
                return showScaleField;
            }
            set
            {
                showScaleField = value;
            }
        }

        private bool showScaleSpecifiedField;

        [XmlIgnore]
        public bool ShowScaleSpecified
        {
            get
            {
                return showScaleSpecifiedField;
            }
            set
            {
                showScaleSpecifiedField = value;
            }
        }
    }
}
