namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("Description", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("A \"Description\" gives human-readable descriptive information for the object " +
        "it is included within.")]
    public partial class DescriptionType {
        
        private string titleField;
        
        private string abstractField;

        [System.Xml.Serialization.XmlElementAttribute()]
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute()]
        public string Abstract {
            get {
                return this.abstractField;
            }
            set {
                this.abstractField = value;
            }
        }
    }
}
