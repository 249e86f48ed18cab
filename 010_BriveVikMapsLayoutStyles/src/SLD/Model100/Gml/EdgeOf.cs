#pragma warning disable 1591, 3016, 2014

namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Gml
{
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="edgeOf", Namespace="http://www.opengis.net/gml", IsNullable=false)]
    public class EdgeOf : LineStringPropertyType
    {
    }
}

#pragma warning restore 1591
