namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    using System.ComponentModel;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Xlink;

    /// <summary>
    /// An "OnlineResource" is typically used to refer to an HTTP URL: an xlink simple link.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("OnlineResourceType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("OnlineResource", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("An \"OnlineResource\" is typically used to refer to an HTTP URL.")]
    public class OnlineResourceType : ISimpleAttrs {

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("type", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        [DefaultValueAttribute(TypeType.Simple)]
        public TypeType Type { get; set; } = TypeType.Simple;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("href", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public string Href { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("role", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public string Role { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("arcrole", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public string Arcrole { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("title", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public string Title { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("show", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public ShowType Show { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowSpecified { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("actuate", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public ActuateType Actuate { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActuateSpecified { get; set; }
    }
}
