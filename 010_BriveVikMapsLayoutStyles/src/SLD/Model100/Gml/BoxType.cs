#pragma warning disable 1591, 3016, 2014

namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Gml
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="Box", Namespace="http://www.opengis.net/gml", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute("BoxType", Namespace="http://www.opengis.net/gml")]
    [System.ComponentModel.DescriptionAttribute("The Box structure defines an extent using a pair of coordinate tuples.")]
    public class BoxType : AbstractGeometryType
    {
        
        [XmlIgnore()]
        private Collection<CoordType> _coord;
        
        [XmlElement("coord")]
        public Collection<CoordType> Coord {
            get {
                return _coord;
            }
            private set
            {
                _coord = value;
            }
        }

        [XmlIgnore()]
        public bool CoordSpecified {
            get {
                return (this.Coord.Count != 0);
            }
        }
        
        public BoxType() {
            _coord = new System.Collections.ObjectModel.Collection<CoordType>();
        }
        
        [XmlElement("coordinates")]
        public CoordinatesType Coordinates { get; set; }
    }
}

#pragma warning restore 1591
