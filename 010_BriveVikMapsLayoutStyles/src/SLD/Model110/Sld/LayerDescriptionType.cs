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
    [System.Xml.Serialization.XmlTypeAttribute("LayerDescriptionType", Namespace="http://www.opengis.net/sld")]
    public class LayerDescriptionType {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("owsType")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public OwsTypeType OwsType {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OnlineResource", Namespace="http://www.opengis.net/se")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public BriveVik.Maps.Layout.Styles.SLD.Model110.Se.OnlineResourceType OnlineResource {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TypeName")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public System.Collections.ObjectModel.Collection<TypeNameType> TypeName {
            get {
                return this._typeName;
            }
            private set {
                this._typeName = value;
            }
        }
        
        public LayerDescriptionType() {
            this._typeName = new System.Collections.ObjectModel.Collection<TypeNameType>();
        }
        
        [XmlIgnore]
        private System.Collections.ObjectModel.Collection<TypeNameType> _typeName;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("TypeNameType", Namespace="http://www.opengis.net/sld")]
    public class TypeNameType {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("FeatureTypeName", Namespace="http://www.opengis.net/se")]
        public System.Xml.XmlQualifiedName FeatureTypeName {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CoverageName", Namespace="http://www.opengis.net/se")]
        public string CoverageName {
            get;
            set;
        }
    }
}
