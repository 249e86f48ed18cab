using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// A MapItem element is an "ogc:expression" element that returns the value in the data item
    /// of value from a "Recode" performed sub-mapping.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("MapItemType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("MapItem", Namespace="http://www.opengis.net/se")]
    public class MapItemType : Ogc.ExpressionType {
        /// <summary>
        /// The identifier for the data item in the sub-map to give for this Recode. Note that
        /// the Data element is to evaluate to a double floating-point value in order to select a
        /// gnerated map term.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Data")]
        [Required]
        public double Data { get; set; }

        /// <summary>
        /// The "MapItem" expression returns a data item from a symbol sub-mapping performed using
        /// a "Recode" element. The "mapKey" refers to a coded-key property value originally given in the "Recode".
        /// The "Data" element gives an identifier to use for the found data item.
        /// The "Value" element contents may give a literal value or expression to find the value.
        /// 
        /// Features of the rendered geometry may give value for construction of a lookup mapKey
        /// in an expression. Data properties of other context features, or global parameters or
        /// functions, may be used as well.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<Ogc.ExpressionType> _value;

        /// <summary>
        /// The "Value" element of the MapItem gives a value or expression to represent a value from the
        /// data item.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("Value")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Add", typeof(Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Div", typeof(Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Literal", typeof(Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Mul", typeof(Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("PropertyName", typeof(Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Function", typeof(Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Sub", typeof(Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Categorize", typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ChangeCase", typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Concatenate", typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Function", typeof(FunctionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FormatNumber", typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FormatDate", typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("InterpolationPoint", typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Interpolate", typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("MapItem", typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Recode", typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Trim", typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("StringLength", typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("StringPosition", typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Substring", typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("expression", Namespace="http://www.opengis.net/ogc")]
        [Required]
        public Collection<Ogc.ExpressionType> Value {
            get {
                return _value;
            }
            private set {
                _value = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MapItemType() {
            _value = new Collection<Ogc.ExpressionType>();
        }
    }
}
