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
    public partial class Request : RequestBase
    {

        private Coordinates coordinatesField;

        private Map mapField;

        private RoadEditor roadEditorField;

        private Layers layersField;

        private MapSettings mapSettingsField;

        public Coordinates Coordinates
        {
            get
            {
                return coordinatesField;
            }
            set
            {
                coordinatesField = value;
            }
        }

        public Map Map
        {
            get
            {
                return mapField;
            }
            set
            {
                mapField = value;
            }
        }

        public RoadEditor RoadEditor
        {
            get
            {
                return roadEditorField;
            }
            set
            {
                roadEditorField = value;
            }
        }

        public Layers Layers
        {
            get
            {
                return layersField;
            }
            set
            {
                layersField = value;
            }
        }

        public MapSettings MapSettings
        {
            get
            {
                return mapSettingsField;
            }
            set
            {
                mapSettingsField = value;
            }
        }
    }
}
