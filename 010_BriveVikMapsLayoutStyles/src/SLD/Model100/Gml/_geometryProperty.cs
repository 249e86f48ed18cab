#pragma warning disable 1591, 3016, 2014

namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Gml
{
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="_geometryProperty", Namespace="http://www.opengis.net/gml", IsNullable=false)]
    [System.ComponentModel.DescriptionAttribute(@"An instance of this type (e.g. a geometryMember) can either enclose or point to a primitive geometry element. When serving as a simple link that references a remote geometry instance, the value of the gml:remoteSchema attribute can be used to locate a schema fragment that constrains the target instance.")]
    public class _geometryProperty : GeometryAssociationType
    {
    }
}

#pragma warning restore 1591
