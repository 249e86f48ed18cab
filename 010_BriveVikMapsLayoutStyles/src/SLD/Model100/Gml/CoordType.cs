#pragma warning disable 1591, 3016, 2014

namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Gml
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("CoordType", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="coord", Namespace="http://www.opengis.net/gml", IsNullable=false)]
    [System.ComponentModel.DescriptionAttribute("Represents a coordinate tuple in one, two, or three dimensions.")]
    public class CoordType
    {
        
        [XmlElement("X")]
        [Required()]
        public decimal X { get; set; }
        
        [XmlElement("Y")]
        public decimal Y { get; set; }
        
        [XmlIgnore()]
        public bool YSpecified { get; set; }
        
        [XmlElement("Z")]
        public decimal Z { get; set; }
        
        [XmlIgnore()]
        public bool ZSpecified { get; set; }
    }
}

#pragma warning restore 1591
