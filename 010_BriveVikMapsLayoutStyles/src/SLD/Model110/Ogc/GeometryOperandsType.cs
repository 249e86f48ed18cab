namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("GeometryOperandsType", Namespace="http://www.opengis.net/ogc")]
    public partial class GeometryOperandsType {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<GeometryOperandType> _geometryOperand;
        
        [System.Xml.Serialization.XmlElementAttribute("GeometryOperand")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Collection<GeometryOperandType> GeometryOperand {
            get {
                return this._geometryOperand;
            }
            private set {
                this._geometryOperand = value;
            }
        }

        #region Constructors
        public GeometryOperandsType() {
            this._geometryOperand = new Collection<GeometryOperandType>();
        }
        #endregion
    }
}
