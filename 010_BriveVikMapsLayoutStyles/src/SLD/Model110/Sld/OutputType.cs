using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Sld
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("OutputType", Namespace="http://www.opengis.net/sld")]
    public class OutputType {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Size")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public OutputTypeSize Size {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Format", Namespace="http://www.opengis.net/wms")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string Format {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Transparent")]
        public bool Transparent {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransparentSpecified {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("BGcolor")]
        public string BGcolor {
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("OutputTypeSize", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    public class OutputTypeSize {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Width")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string Width {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Height")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string Height {
            get;
            set;
        }
    }
}
