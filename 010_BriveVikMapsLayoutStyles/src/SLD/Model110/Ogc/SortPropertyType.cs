namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("SortPropertyType", Namespace="http://www.opengis.net/ogc")]
    public partial class SortPropertyType {
        
        /// <summary>
        /// property to sort results by. Typically a feature attribute.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("PropertyName")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public PropertyNameType PropertyName { get; set; }
        
        /// <summary>
        /// defines sorting mode. Could be ascending or decending.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SortOrder")]
        public SortOrderType SortOrder { get; set; }
        
        /// <summary>
        /// Wenn true, wird das Element als vorhanden erkannt.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool SortOrderSpecified { get; set; }
    }
}
