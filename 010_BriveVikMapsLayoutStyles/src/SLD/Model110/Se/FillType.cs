using System.Collections.ObjectModel;
using System.ComponentModel;

using BriveVik.Maps.Layout.Styles.SLD.Common;

using DC = System.ComponentModel.DataAnnotations;
using Se = BriveVik.Maps.Layout.Styles.SLD.Model110.Se;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// A "Fill" specifies the pattern for filling an area geometry. The allowed SvgParameters are:
    /// "fill" (color) and "fill-opacity".
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.DescriptionAttribute("A \"Fill\" specifies the pattern for filling an area geometry. The allowed SvgParameters are: \"fill\" (color) and \"fill-opacity\".")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("FillType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("Fill", Namespace="http://www.opengis.net/se")]
    public class FillType : IFill {
        /// <summary>
        /// A "GraphicFill" is a pattern that is repeated to fill a geometry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("GraphicFill")]
        public GraphicFillType GraphicFill { get; set; }

        /// <summary>
        /// Identifies a parameter for filling the interior of a polygon with a color,
        /// using the SVG/CSS standard parameter representation. The parameter is identified
        /// using the "name" attribute and the content of the element gives the SVG/CSS-coded value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<Model110.Se.SvgParameterType> _svgParameter;

        /// <summary>
        /// Identifies a parameter for filling the interior of a polygon with a color,
        /// using the SVG/CSS standard parameter representation. The parameter is identified
        /// using the "name" attribute and the content of the element gives the SVG/CSS-coded value.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SvgParameter")]
        public System.Collections.ObjectModel.Collection<Model110.Se.SvgParameterType> SvgParameter {
            get {
                return _svgParameter;
            }
            private set {
                _svgParameter = value;
            }
        }

        /// <summary>
        /// Used to confirm existance of a value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SvgParameterSpecified {
            get {
                return 0 != SvgParameter.Count;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FillType() {
            _svgParameter = new System.Collections.ObjectModel.Collection<Model110.Se.SvgParameterType>();
        }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        System.Collections.Generic.IEnumerable<ICssParameter> IFill.CssParameters
        {
            get { return SvgParameter; }
        }
    }
}
