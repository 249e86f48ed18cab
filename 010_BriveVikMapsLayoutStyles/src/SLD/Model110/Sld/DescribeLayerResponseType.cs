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
    [System.Xml.Serialization.XmlTypeAttribute("DescribeLayerResponseType", Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("DescribeLayerResponse", Namespace="http://www.opengis.net/sld")]
    public class DescribeLayerResponseType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Version")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string Version {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LayerDescription")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public System.Collections.ObjectModel.Collection<LayerDescriptionType> LayerDescription {
            get {
                return this._layerDescription;
            }
            private set {
                this._layerDescription = value;
            }
        }
        
        public DescribeLayerResponseType() {
            this._layerDescription = new System.Collections.ObjectModel.Collection<LayerDescriptionType>();
        }
        
        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<LayerDescriptionType> _layerDescription;
    }
}
