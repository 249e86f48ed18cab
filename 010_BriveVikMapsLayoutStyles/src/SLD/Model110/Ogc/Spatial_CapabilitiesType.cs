namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Spatial_CapabilitiesType", Namespace="http://www.opengis.net/ogc")]
    public partial class Spatial_CapabilitiesType {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<GeometryOperandType> _geometryOperands;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<SpatialOperatorType> _spatialOperators;
        
        /// <summary>
        /// Describes the geometry operands that may be used in expressing queries.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("GeometryOperands")]
        [System.Xml.Serialization.XmlArrayItemAttribute("GeometryOperand", Namespace="http://www.opengis.net/ogc")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Collection<GeometryOperandType> GeometryOperands {
            get {
                return this._geometryOperands;
            }
            private set {
                this._geometryOperands = value;
            }
        }
        
        /// <summary>
        /// Identifies the capabilities that may be expressed using &lt;ogc:Spatial_Ops&gt; elements.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("SpatialOperators")]
        [System.Xml.Serialization.XmlArrayItemAttribute("SpatialOperator", Namespace="http://www.opengis.net/ogc")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Collection<SpatialOperatorType> SpatialOperators {
            get {
                return this._spatialOperators;
            }
            private set {
                this._spatialOperators = value;
            }
        }

        #region Constructors
        public Spatial_CapabilitiesType() {
            this._geometryOperands = new Collection<GeometryOperandType>();
            this._spatialOperators = new Collection<SpatialOperatorType>();
        }
        #endregion
    }
}
