#pragma warning disable 1591, 3016, 2014

namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Gml
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("AbstractGeometryCollectionBaseType", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(_GeometryCollection))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GeometryCollectionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiGeometry))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiLineStringType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiPointType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiPolygonType))]
    [System.ComponentModel.DescriptionAttribute("This abstract base type for geometry collections just makes the srsName attribut" +
        "e mandatory.")]
    public abstract class AbstractGeometryCollectionBaseType : AbstractGeometryType
    {
    }
}

#pragma warning restore 1591
