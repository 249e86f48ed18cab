namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Determines how to order a collection of returned features.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("SortBy", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlTypeAttribute("SortByType", Namespace="http://www.opengis.net/ogc")]
    public partial class SortByType {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<SortPropertyType> _sortProperty;
        
        /// <summary>
        /// defines precedence of features ordering.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SortProperty")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Collection<SortPropertyType> SortProperty {
            get {
                return this._sortProperty;
            }
            private set {
                this._sortProperty = value;
            }
        }

        #region Constructors
        public SortByType() {
            this._sortProperty = new Collection<SortPropertyType>();
        }
        #endregion
    }
}
