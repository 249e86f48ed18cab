using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// A "GraphicStroke" defines a repeated-linear graphic pattern to be used for stroking a line.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.DescriptionAttribute("A \"GraphicStroke\" defines a repeated-linear graphic pattern to be used for stroking a line.")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("GraphicStrokeType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("GraphicStroke", Namespace="http://www.opengis.net/se")]
    public class GraphicStrokeType {
        /// <summary>
        /// The "Graphic" defines the pattern to repeat in the stroke.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Graphic")]
        [System.ComponentModel.DataAnnotations.Required()]
        public GraphicType Graphic { get; set; }

        /// <summary>
        /// The "InitialGap" element gives the distance in pixels for the
        /// initial gap before the first graphic in the repeated pattern is laid down.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("InitialGap")]
        public ParameterValueType InitialGap { get; set; }

        /// <summary>
        /// The "Gap" element gives the distance in pixels for the
        /// gap between graphic pattern repetitions are laid down.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Gap")]
        public ParameterValueType Gap { get; set; }
    }
}
