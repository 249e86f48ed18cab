using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// A "Displacement" gives X and Y offset displacements to use for rendering a text label,
    /// graphic or other Symbolizernear a point.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.DescriptionAttribute("A \"Displacement\" gives X and Y offset displacements to use for rendering a text label, graphic or other Symbolizernear a point.")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("DisplacementType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("Displacement", Namespace="http://www.opengis.net/se")]
    public class DisplacementType {
        /// <summary>
        /// The X-axis pixel displacement to use for rendering a text label or graphic near a point.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("DisplacementX")]
        [System.ComponentModel.DataAnnotations.Required()]
        public ParameterValueType DisplacementX { get; set; }

        /// <summary>
        /// The Y-axis pixel displacement to use for rendering a text label or graphic near a point.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("DisplacementY")]
        [System.ComponentModel.DataAnnotations.Required()]
        public ParameterValueType DisplacementY { get; set; }
    }
}
