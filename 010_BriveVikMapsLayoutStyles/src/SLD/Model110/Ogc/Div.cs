namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Se;
    
    
    /// <summary>
    /// An expression consisting of the division (/) of one expression by another.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Div", Namespace="http://www.opengis.net/ogc")]
    public partial class Div: BinaryOperatorType {
    }
}
