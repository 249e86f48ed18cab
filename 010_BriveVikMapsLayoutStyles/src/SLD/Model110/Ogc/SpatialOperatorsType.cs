namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("SpatialOperatorsType", Namespace="http://www.opengis.net/ogc")]
    public partial class SpatialOperatorsType {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<SpatialOperatorType> _spatialOperator;
        
        /// <summary>
        /// Describes the spatial operators that may be used in expressing queries.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SpatialOperator")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Collection<SpatialOperatorType> SpatialOperator {
            get {
                return this._spatialOperator;
            }
            private set {
                this._spatialOperator = value;
            }
        }

        #region Constructors
        public SpatialOperatorsType() {
            this._spatialOperator = new Collection<SpatialOperatorType>();
        }
        #endregion
    }
}
