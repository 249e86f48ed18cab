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
    public partial class Route
    {

        private RouteList routeListField;

        private ExtListOfLong listOfNodesField;

        private ExtListOfLong listOfSegmentIDsField;

        public RouteList RouteList
        {
            get
            {
                return this.routeListField;
            }
            set
            {
                this.routeListField = value;
            }
        }

        public ExtListOfLong ListOfNodes
        {
            get
            {
                return this.listOfNodesField;
            }
            set
            {
                this.listOfNodesField = value;
            }
        }

        public ExtListOfLong ListOfSegmentIDs
        {
            get
            {
                return this.listOfSegmentIDsField;
            }
            set
            {
                this.listOfSegmentIDsField = value;
            }
        }
    }
}
