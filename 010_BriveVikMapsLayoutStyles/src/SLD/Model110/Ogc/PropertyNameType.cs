namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Se;
    
    
    /// <summary>
    /// An expression consisting of the name of a property value.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PropertyName", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlTypeAttribute("PropertyNameType", Namespace="http://www.opengis.net/ogc")]
    public partial class PropertyNameType: ExpressionType {
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string PropertyName { get; set; }
    }
}
