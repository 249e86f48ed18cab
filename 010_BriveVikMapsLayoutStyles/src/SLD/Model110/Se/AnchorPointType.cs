using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// An "AnchorPoint" identifies the location inside of a text label to use an an 'anchor' for
    /// positioning it relative to a point geometry.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.DescriptionAttribute("An \"AnchorPoint\" identifies the location inside of a text label to use an an 'anchor' for positioning it relative to a point geometry.")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("AnchorPointType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("AnchorPoint", Namespace="http://www.opengis.net/se")]
    public class AnchorPointType {
        /// <summary>
        /// The fractional text-box horizontal position to use as an anchor point for rendering the label.
        /// Zero is the minimum and one is the maximum.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("AnchorPointX")]
        [System.ComponentModel.DataAnnotations.Required()]
        public ParameterValueType AnchorPointX { get; set; }

        /// <summary>
        /// The fractional text-box vertical position to use as an anchor point for rendering the label.
        /// Zero is the minimum and one is the maximum.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("AnchorPointY")]
        [System.ComponentModel.DataAnnotations.Required()]
        public ParameterValueType AnchorPointY { get; set; }
    }
}
