namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se {
    using System;
    using System.ComponentModel.DataAnnotations;
    
    
    /// <summary>
    /// Ein LegendGraphic stellt ein symbolisches grafisches Objekt gemäß dem SLD-Style
    /// dar.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("LegendGraphic", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlTypeAttribute("LegendGraphicType", Namespace="http://www.opengis.net/se")]
    public partial class LegendGraphicType {
        
        /// <summary>
        /// Ein Graphic stellt ein symbolisches grafisches Objekt gemäß dem SLD-Style dar.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Graphic")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public GraphicType Graphic { get; set; }
    }
}
