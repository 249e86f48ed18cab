using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

using BriveVik.Maps.Layout.Styles.SLD.Common;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// A "SvgParameter" refers to an SVG/CSS graphical-formatting parameter.
    /// The parameter is identified using the "name" attribute and the content of the element gives the
    /// SVG/CSS-coded value.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.DescriptionAttribute("A \"SvgParameter\" refers to an SVG/CSS graphical-formatting parameter. The parameter is identified using the \"name\" attribute and the content of the element gives the SVG/CSS-coded value.")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("SvgParameterType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("SvgParameter", Namespace="http://www.opengis.net/se")]
    public class SvgParameterType : ParameterValueType, ICssParameter {
        /// <summary>
        /// The name attribute identifies a SVG/CSS formatting parameter, such as "font-style"
        /// or "fill". Standard well-known values are given in the SVG/CSS standards.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        [System.ComponentModel.DataAnnotations.Required()]
        public string Name { get; set; }
    }
}
