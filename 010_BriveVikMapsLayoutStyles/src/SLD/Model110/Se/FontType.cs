using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;

using BriveVik.Maps.Layout.Styles.SLD.Common;

using Se = BriveVik.Maps.Layout.Styles.SLD.Model110.Se;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// A "Font" element specifies the text font to use. The allowed SvgParameters are:
    /// "font-family", "font-style", "font-weight", and "font-size".
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.DescriptionAttribute("A \"Font\" element specifies the text font to use. The allowed SvgParameters are: \"font-family\", \"font-style\", \"font-weight\", and \"font-size\".")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("FontType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("Font", Namespace="http://www.opengis.net/se")]
    public class FontType {

        /// <summary>
        /// The "Font" element specifies the text font to use. The allowed SvgParameters are:
        /// "font-family", "font-style", "font-weight", and "font-size".
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<Model110.Se.SvgParameterType> _svgParameter;

        /// <summary>
        /// The "Font" element specifies the text font to use. The allowed SvgParameters are:
        /// "font-family", "font-style", "font-weight", and "font-size".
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
        public FontType() {
            _svgParameter = new System.Collections.ObjectModel.Collection<Model110.Se.SvgParameterType>();
        }
    }
}
