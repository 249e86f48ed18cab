#pragma warning disable 1591, 3016, 2014

namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Gml
{
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("AbstractGeometryType", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AbstractGeometryCollectionBaseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BoxType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(_GeometryCollection))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GeometryCollectionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LinearRingType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LineStringType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiGeometry))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiLineStringType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiPointType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiPolygonType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PointType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PolygonType))]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="_Geometry", Namespace="http://www.opengis.net/gml", IsNullable=false)]
    [System.ComponentModel.DescriptionAttribute("All geometry elements are derived from this abstract supertype; a geometry element" +
        " may have an identifying attribute (gid). It may be associated with a spatial re" +
        "ference system.")]
    public abstract class AbstractGeometryType
    {
        
        [XmlAttribute("gid")]
        public string Gid { get; set; }
        
        [XmlAttribute("srsName")]
        public string SrsName { get; set; }
    }
}

#pragma warning restore 1591
