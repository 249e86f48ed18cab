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
    [System.Xml.Serialization.XmlTypeAttribute("MultiPolygonPropertyType", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiCoverage))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiExtentOf))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiPolygonProperty))]
    public class MultiPolygonPropertyType : GeometryAssociationType
    {
    }
}

#pragma warning restore 1591
