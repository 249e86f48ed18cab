using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Wms
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("OperationType", Namespace="http://www.opengis.net/wms")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Sld.DescribeLayer))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Sld.GetLegendGraphic))]
    public class OperationType {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Format")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public System.Collections.ObjectModel.Collection<string> Format {
            get {
                return this._format;
            }
            private set {
                this._format = value;
            }
        }
        
        public OperationType() {
            this._format = new System.Collections.ObjectModel.Collection<string>();
        }
        
        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<string> _format;
    }
}
