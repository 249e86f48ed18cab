#pragma warning disable 1591, 3016, 2014

namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Gml
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("CoordinatesType", Namespace="http://www.opengis.net/gml")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName="coordinates", Namespace="http://www.opengis.net/gml", IsNullable=false)]
    [System.ComponentModel.DescriptionAttribute(@"Coordinates can be included in a single string, but there is no facility for validating string content. The value of the 'cs' attribute is the separator for coordinate values, and the value of the 'ts' attribute gives the tuple separator (a single space by default); the default values may be changed to reflect local usage.")]
    public class CoordinatesType
    {
        
        [XmlText()]
        public string Value { get; set; }
        
        [XmlAttribute("decimal")]
        [DefaultValue(typeof(string), ".")]
        public string Decimal { get; set; } = ".";
        
        [XmlAttribute("cs")]
        [DefaultValue(typeof(string), ",")]
        public string Cs { get; set; } = ",";
        
        [XmlAttribute("ts")]
        [DefaultValue(typeof(string), " ")]
        public string Ts { get; set; } = " ";
    }
}

#pragma warning restore 1591
