namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se {
    using System;
    
    
    /// <summary>
    /// This element indicates that this rule is the catchall rule for this
    /// FeatureTypeStyle. This rule will apply if none of the other rules match.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("ElseFilter", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlTypeAttribute("ElseFilterType", Namespace="http://www.opengis.net/se")]
    public partial class ElseFilterType {
    }
}
