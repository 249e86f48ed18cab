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
    [System.Xml.Serialization.XmlTypeAttribute("IntervalType", Namespace="http://www.opengis.net/sld")]
    public class IntervalType {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Min")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public double Min {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Max")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public double Max {
            get;
            set;
        }
    }
}
