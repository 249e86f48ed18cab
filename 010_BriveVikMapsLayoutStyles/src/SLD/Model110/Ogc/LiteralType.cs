namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Se;
    
    
    /// <summary>
    /// A literal expression.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Literal", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlTypeAttribute("LiteralType", Namespace="http://www.opengis.net/ogc")]
    public partial class LiteralType: ExpressionType {
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string LiteralValue { get; set; }
    }
}
