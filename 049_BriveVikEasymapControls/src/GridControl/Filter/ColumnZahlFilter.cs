/*
 * Turns a user's numeric column filter into a filter expression string and stores it as XML
 * attributes. A filter holds up to two conditions, each a comparison type and a nullable value,
 * joined by AND or OR. GetExpression asks BuildExpressionPart for one format template per
 * condition, then fills in the column's display name and the value. ReadXml and WriteXml store the
 * same five properties, and Clone copies the filter through SerializationBasedClone.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.Xml;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.Controls.GridControl.Filter {
    /// <summary>
    /// Implementation IColumnFilterExpression für eine Zahlenspaltentyp
    /// </summary>
    public class ColumnZahlFilter : IXmlSerializable, IColumnFilterExpression, ICloneable {

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public ColumnZahlFilter() {
            // AND is the default join; ReadXml keeps the current value when the "And" attribute is
            // missing.
            And = true;
        }

        /// <summary>
        /// Gibt Expression als Teilstring in .NET-Syntax zurück.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public string BuildExpressionPart(ZahlFilterType type, double value) {

            // Returns a template with {0} for the column and {1} for the value. The value
            // parameter is not read here; the caller fills both placeholders.
            switch(type) {
                case ZahlFilterType.Equal:
                    // Equal and NotEqual compare the formatted text of the column with a quoted
                    // string literal. The other cases compare numbers directly.
                    return "(Format([{0}]) == \"{1}\")";

                case ZahlFilterType.NotEqual:
                    return "(Format([{0}]) <> \"{1}\")";

                case ZahlFilterType.Greater:
                    return "([{0}] > {1})";

                case ZahlFilterType.GreaterEqual:
                    return "([{0}] >= {1})";

                case ZahlFilterType.Less:
                    return "([{0}] < {1})";

                case ZahlFilterType.LessEqual:
                    return "([{0}] <= {1})";
            }

            // None, or any type not listed above, yields null, and GetExpression then skips that
            // condition.
            return null;
        }

        /// <summary>
        /// IColumnFilterExpression::GetExpression
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="pd"></param>
        /// <returns></returns>
        public string GetExpression(IDataSource dataSource, PropertyDescriptor pd) {
            // The display name, not the property name, is inserted into the [..] column reference.
            string columnname = pd.DisplayName;

            // A filter with no active condition produces null rather than an empty string.
            if(ZahlFilterType1 == ZahlFilterType.None && ZahlFilterType2 == ZahlFilterType.None){
                return null;
            }

            string partialExpr1 = BuildExpressionPart(ZahlFilterType1, 0d);
            string partialExpr2 = BuildExpressionPart(ZahlFilterType2, 0d);
            string curExpr = String.Empty;

            // Example: Type1 GreaterEqual 10, Type2 Less 20, And true, no converter gives
            // "([Preis] >= 10) AND ([Preis] < 20)".
            if(!string.IsNullOrEmpty(partialExpr1)) {

                if(!string.IsNullOrEmpty(curExpr)) {
                    curExpr += (And == true) ? " AND " : " OR "; 
                }

                // With a type converter, a text comparison uses the converter's invariant string,
                // escaped for the quoted literal. Numeric comparisons always format the value
                // directly.
                if(pd.Converter != null) {
                        if(ZahlFilterType1 == ZahlFilterType.Equal || ZahlFilterType1 == ZahlFilterType.NotEqual) {
                            string val = pd.Converter.ConvertToInvariantString(DoubleValue1);
                            curExpr += string.Format(CultureInfo.InvariantCulture, partialExpr1, columnname, FilterRow.EscapeStringLiteral(val));
                        } else {
                            curExpr += string.Format(CultureInfo.InvariantCulture, partialExpr1, columnname, DoubleValue1);
                        }
                } else {
                    // Invariant culture keeps the decimal point, so 1.5 is written as 1.5 and
                    // never as 1,5.
                    curExpr += string.Format(CultureInfo.InvariantCulture, partialExpr1, columnname, DoubleValue1);
                }
            }

            if(!string.IsNullOrEmpty(partialExpr2)) {

                // A joiner is added only if the first condition produced text. If Type1 is None,
                // the expression is just the second condition.
                if(!string.IsNullOrEmpty(curExpr)) {
                    curExpr += (And == true) ? " AND " : " OR "; 
                }

                if(pd.Converter != null) {
                    if(ZahlFilterType2 == ZahlFilterType.Equal || ZahlFilterType2 == ZahlFilterType.NotEqual) {
                        string val = pd.Converter.ConvertToInvariantString(DoubleValue2);
                        curExpr += string.Format(CultureInfo.InvariantCulture, partialExpr2, columnname, FilterRow.EscapeStringLiteral(val));
                    } else {
                        curExpr += string.Format(CultureInfo.InvariantCulture, partialExpr2, columnname, DoubleValue2);
                    }
                } else {
                    curExpr += string.Format(CultureInfo.InvariantCulture, partialExpr2, columnname, DoubleValue2);
                }
            }

            // Both conditions use the single And flag; mixing AND and OR across more than two
            // parts is not possible.
            return curExpr;
        }


        /// <summary>
        /// Dieses Expression ist zuerst anzuwenden?
        /// </summary>
        public ZahlFilterType ZahlFilterType1 { get; set; }


        /// <summary>
        /// Wert1
        /// </summary>
        public double? DoubleValue1 { get; set; }


        /// <summary>
        /// Dieses Expression ist <u>danach</u> anzuwenden?
        /// </summary>
        public ZahlFilterType ZahlFilterType2 { get; set; }


        /// <summary>
        /// Wert2
        /// </summary>
        public double? DoubleValue2 { get; set; }


        /// <summary>
        /// And or Or
        /// </summary>
        public bool And { get; set; }

        /// <summary>
        /// inherited from IXmlSerializable
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema() {
            // No schema is supplied; the element layout is defined only by ReadXml and WriteXml.
            return null;
        }


        /// <summary>
        /// Read from XML
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader) {
            
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // Each filter type falls back to its current value when the attribute is absent.
            ZahlFilterType1 = (ZahlFilterType)helper.GetAttribute("ZahlFilterType1", ZahlFilterType1);
            ZahlFilterType2 = (ZahlFilterType)helper.GetAttribute("ZahlFilterType2", ZahlFilterType2);

            // A missing or empty Value1 clears the value to null. Otherwise XmlConvert parses the
            // culture-independent XML number form.
            string val1 = helper.GetAttribute("Value1", (string)null);
            if(!string.IsNullOrEmpty(val1)) {
                DoubleValue1 = XmlConvert.ToDouble(val1);
            } else {
                DoubleValue1 = null;
            }

            string val2 = helper.GetAttribute("Value2", (string)null);
            if(!string.IsNullOrEmpty(val2)) {
                DoubleValue2 = XmlConvert.ToDouble(val2);
            } else {
                DoubleValue2 = null;
            }

            And = helper.GetAttribute("And", And);

            // ReadElements is called only after every attribute has been read.
            helper.ReadElements();
        }


        /// <summary>
        /// Write to XML
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer) {

            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            helper.WriteAttributeString("ZahlFilterType1", ZahlFilterType1);
            helper.WriteAttributeString("ZahlFilterType2", ZahlFilterType2);

            // A value is written only when set, so a null value reads back as null through the
            // missing-attribute branch in ReadXml.
            if(DoubleValue1.HasValue) {
                helper.WriteAttributeString("Value1", DoubleValue1.Value);
            }
            if(DoubleValue2.HasValue) {
                helper.WriteAttributeString("Value2", DoubleValue2.Value);
            }

            helper.WriteAttributeString("And", And);
        }


        #region ICloneable Member

        /// <summary>
        /// Kopie nach Serialisierung zurück geben
        /// </summary>
        /// <returns></returns>
        public object Clone() {

            // The copy is built through SerializationBasedClone rather than by copying the
            // properties here.
            ColumnZahlFilter clone = SerializationBasedClone.CloneBySerialization(this);
            return clone;
        }

        #endregion
    }
}
