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
    public partial class Response : ResponseBase
    {

        private Rect visibleMapSectionField;

        private byte[] imageField;

        private Route routeField;

        private ObjectInfos objectInfosField;

        private ImageMapServer imageMapServerField;

        public Rect VisibleMapSection
        {
            get
            {
                return this.visibleMapSectionField;
            }
            set
            {
                this.visibleMapSectionField = value;
            }
        }

        [XmlElement(DataType = "base64Binary")]
        public byte[] Image
        {
            get
            {
                return this.imageField;
            }
            set
            {
                this.imageField = value;
            }
        }

        public Route Route
        {
            get
            {
                return this.routeField;
            }
            set
            {
                this.routeField = value;
            }
        }

        public ObjectInfos ObjectInfos
        {
            get
            {
                return this.objectInfosField;
            }
            set
            {
                this.objectInfosField = value;
            }
        }

        public ImageMapServer ImageMapServer
        {
            get
            {
                return this.imageMapServerField;
            }
            set
            {
                this.imageMapServerField = value;
            }
        }
    }
}
