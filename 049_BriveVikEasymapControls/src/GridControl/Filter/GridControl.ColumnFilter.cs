using System;
using System.Collections.Generic;
using System.Text;
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Exceptions;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BriveVik.Easymap.Controls.GridControl.Filter
{
    #region class ColumnFilterList

    /// <summary>
    /// Repräsentiert eine Filter eines Feldes, der bei der Liste der vorhandenen Eigenschaftswerte feste
    /// Vorgabewerte (Zeichenfolgen, Zahlen, Null-Werte) auswählt.
    /// </summary>
    public class ColumnFilterList :
        IXmlSerializable,
        IColumnFilterExpression,
        ICloneable
    {
        /// <summary>
        /// Erzeugt eine neue Instanz.
        /// </summary>
        public ColumnFilterList()
        {
            this.StringValues = new List<string>();
            this.DoubleValues = new List<double>();
        }

        /// <summary>
        /// Gets or sets how should the filter list be applied.
        /// </summary>
        public FilterListMode FilterListMode { get; set; }

        /// <summary>
        /// Gets or sets the list of all string values.
        /// </summary>
        public List<string> StringValues { get; set; }

        /// <summary>
        /// Gets or sets the list of all double values.
        /// </summary>
        public List<double> DoubleValues { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="bool"/> null values.
        /// </summary>
        public bool? NullValues { get; set; }
        #region IColumnFilterExpression Members

        /// <summary>
        /// Erzeugt den Filterausdruck.
        /// </summary>
        /// <param name="dataSource">Datenquelle, für die der Filterausdruck gelten soll; sie wird von der Spalte derzeit nicht verwendet. Gedacht ist sie zur Bestimmung des verfügbaren Feldnamens vor dem Tausch von AllBatchCore in BaseTable.</param>
        /// <param name="pd">Property Descriptor.</param>
        /// <returns>Filterausdruck.</returns>
        public string GetExpression(IDataSource dataSource, PropertyDescriptor pd)
        {
            var sb = new StringBuilder();

            var strFieldName = pd.DisplayName;
            // Only one list is used: string values take precedence whenever there are any, and
            // double values are then ignored.
            System.Collections.IEnumerable values = this.StringValues.Count > 0 ? this.StringValues : this.DoubleValues;
            // Contains mode lists values to exclude, joined with AND "!=", for example
            // !IsEmpty([A]) AND [A] != 1 when NullValues is false. Other modes list values to
            // include, joined with OR "=".
            if (this.FilterListMode == FilterListMode.Exclude)
            {
                if (this.NullValues.HasValue)
                {
                    if (!this.NullValues.Value)
                    {
                        sb.AppendFormat("!IsEmpty([{0}])", strFieldName);
                    }
                }
                foreach (object value in values)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" AND ");
                    }
                    // The formatted text is appended as is, so any braces in a value
                    // are kept literally.
                    sb.Append(FilterRow.GetFormattedExpressionText(pd, value, "!="));
                }
            }
            else
            {
                if (this.NullValues.HasValue)
                {
                    if (this.NullValues.Value)
                    {
                        sb.AppendFormat("IsEmpty([{0}])", strFieldName);
                    }
                }
                foreach (object value in values)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" OR ");
                    }
                    sb.Append(FilterRow.GetFormattedExpressionText(pd, value, "="));
                }
                // Including nothing matches no row; in Contains mode an empty list gives an empty
                // expression, which excludes nothing.
                if (sb.Length == 0)
                {
                    sb.Append("false");
                }
            }
            return sb.ToString();
        }
        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Bereitstellung eines XMLSchema für diese XML-Repräsentation.
        /// </summary>
        /// <returns>XMLSchema.</returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null!;
        }

        /// <summary>
        /// Liest den Inhalt aus dem XML-Reader in diese Instanz.
        /// </summary>
        /// <param name="reader">XML-Reader.</param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            this.FilterListMode = (FilterListMode)helper.GetAttribute(
                "Mode",
                (Enum)this.FilterListMode);
            // A missing or empty NullValues attribute means null values are not filtered at all,
            // matching WriteXml, which omits it when unset.
            var value = helper.GetAttribute("NullValues", (string)null!);
            if (!string.IsNullOrEmpty(value))
            {
                this.NullValues = System.Xml.XmlConvert.ToBoolean(value);
            }
            else
            {
                this.NullValues = null;
            }

            // The child elements are read before the lists, and each list keeps its current
            // content when its element is absent.
            helper.ReadElements(null!);

            this.StringValues = new List<string>(helper.ReadStringEnumerable("StringValues", this.StringValues));
            this.DoubleValues = new List<double>(helper.ReadDoubleEnumerable("DoubleValues", this.DoubleValues));
        }

        /// <summary>
        /// Schreibt den serialisierten Inhalt der Klasse in den XML-Writer.
        /// </summary>
        /// <param name="writer">XML-Writer.</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("Mode", (Enum)this.FilterListMode);
            if (this.NullValues.HasValue)
            {
                helper.WriteAttributeString("NullValues", this.NullValues.Value);
            }
            helper.WriteStringEnumerable("StringValues", this.StringValues);
            helper.WriteDoubleEnumerable("DoubleValues", this.DoubleValues);
        }
        #endregion

        /// <summary>
        /// Liefert einen Klon dieses Objektes.
        /// </summary>
        /// <returns>Klon dieses Objektes.</returns>
        public object Clone()
        {
            // Cloning goes through WriteXml and ReadXml, so any state they do not persist is lost
            // in the copy.
            return SerializationBasedClone.CloneBySerialization(this, null);
        }
    }
    #endregion ColumnFilterList

    #region class TextFilterTypeConverter

    /// <summary>
    /// Beschreibt die unterstützten Textvergleichsfilter.
    /// </summary>
    public class TextFilterTypeConverter : Common.TypeConverter.KlartextTypeConverter
    {
        /// <summary>
        /// Erzeugt eine neue Instanz.
        /// </summary>
        public TextFilterTypeConverter()
            : base(
                new object[]
                {
                    TextFilterType.None,
                    TextFilterType.Equal,
                    TextFilterType.NotEqual,
                    TextFilterType.StartsWith,
                    TextFilterType.NotStartsWith,
                    TextFilterType.EndsWith,
                    TextFilterType.NotEndsWith,
                    TextFilterType.Contains,
                    TextFilterType.NotContains,
                },
                new string[]
                {
                    GridControl_Resources.TextFilterNone,
                    GridControl_Resources.TextFilterEqual,
                    GridControl_Resources.TextFilterNotEqual,
                    GridControl_Resources.TextFilterStartsWith,
                    GridControl_Resources.TextFilterNotStartsWith,
                    GridControl_Resources.TextFilterEndsWith,
                    GridControl_Resources.TextFilterNotEndsWith,
                    GridControl_Resources.TextFilterContains,
                    GridControl_Resources.TextFilterNotContains,
                })
        {
        }
    } 
    #endregion

    #region class ColumnTextFilter

    /// <summary>
    /// Textfilter, der auf Zeichenketten anhand von Suchkriterien filtert, die mit logischen Operatoren verknüpft sind.
    /// </summary>
    public class ColumnTextFilter
        : IXmlSerializable,
            IColumnFilterExpression,
            ICloneable
    {
        /// <summary>
        /// Erzeugt eine neue Instanz.
        /// </summary>
        public ColumnTextFilter()
        {
            // Two conditions default to AND.
            this.And = true;
        }

        /// <summary>
        /// The result is a format template: {0} takes the field name and {1} the escaped value.
        /// None and unknown types return null, so that part is skipped.
        /// </summary>
        public string BuildExpressionPart(TextFilterType type, string value)
        {
            switch (type)
            {
                case TextFilterType.Contains:
                    // Like uses * as a wildcard, so Contains wraps the value as *value*.
                    return string.Concat("(", "Like([{0}], \"*{1}*\")", ")");
                case TextFilterType.EndsWith:
                    return string.Concat("(", "Like([{0}], \"*{1}\")", ")");
                case TextFilterType.Equal:
                    return string.Concat("(", "Like([{0}], \"{1}\")", ")");
                case TextFilterType.NotContains:
                    return string.Concat("(", "not Like([{0}], \"*{1}*\")", ")");
                case TextFilterType.NotEndsWith:
                    return string.Concat("(", "not Like([{0}], \"*{1}\")", ")");
                case TextFilterType.NotEqual:
                    return string.Concat("(", "not Like([{0}], \"{1}\")", ")");
                case TextFilterType.NotStartsWith:
                    return string.Concat("(", "not Like([{0}], \"{1}*\")", ")");
                case TextFilterType.StartsWith:
                    return string.Concat("(", "Like([{0}], \"{1}*\")", ")");
            }

            return null!;
        }

        #region IColumnFilterExpression Members

        /// <summary>
        /// Erzeugt den Filterausdruck.
        /// </summary>
        /// <param name="dataSource">Datenquelle, für die der Filterausdruck gelten soll; sie wird von der Spalte derzeit nicht verwendet. Gedacht ist sie zur Bestimmung des verfügbaren Feldnamens vor dem Tausch von AllBatchCore in BaseTable.</param>
        /// <param name="pd">Property Descriptor.</param>
        /// <returns>Filterausdruck.</returns>
        public string GetExpression(IDataSource dataSource, PropertyDescriptor pd)
        {
            var strFieldName = pd.DisplayName;

            // When neither comparison is set the method returns null, meaning no filter, not an
            // empty string.
            if (this.TextFilterType1 == TextFilterType.None
                && this.TextFilterType2 == TextFilterType.None)
            {
                return null!;
            }
            var part1 = BuildExpressionPart(this.TextFilterType1, this.StringValue1);
            var part2 = BuildExpressionPart(this.TextFilterType2, this.StringValue2);
            string filter = "";
            if (!string.IsNullOrEmpty(part1))
            {
                // For the first part the filter is always empty here, so the joining operator only
                // appears before part two.
                if (!string.IsNullOrEmpty(filter))
                {
                    filter += this.And ? " AND " : " OR ";
                }
                // The value is escaped before it goes into the quoted Like literal, so quotes in
                // user text do not end the string.
                filter += string.Format(part1, strFieldName, FilterRow.EscapeStringLiteral(this.StringValue1));
            }

            if (!string.IsNullOrEmpty(part2))
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    filter += this.And ? " AND " : " OR ";
                }
                filter += string.Format(
                    part2,
                    strFieldName,
                    FilterRow.EscapeStringLiteral(this.StringValue2));
            }

            return filter;
        }
        #endregion

        #region public members

        /// <summary>
        /// Gibt den Typ des ersten Filtervergleichs an.
        /// </summary>
        public TextFilterType TextFilterType1 { get; set; }

        /// <summary>
        /// Gibt den Wert des ersten Filtervergleichs an.
        /// </summary>
        public string StringValue1 { get; set; }

        /// <summary>
        /// Gibt den Typ des zweiten Filtervergleichs an.
        /// </summary>
        public TextFilterType TextFilterType2 { get; set; }

        /// <summary>
        /// Gibt den Wert des zweiten Filtervergleichs an.
        /// </summary>
        public string StringValue2 { get; set; }

        /// <summary>
        /// Gibt an, ob die Vergleiche UND-verknüpft sind.
        /// </summary>
        public bool And { get; set; }
        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Bereitstellung eines XMLSchema für diese XML-Repräsentation.
        /// </summary>
        /// <returns>XMLSchema.</returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null!;
        }

        /// <summary>
        /// Liest den Inhalt aus dem XML-Reader in diese Instanz.
        /// </summary>
        /// <param name="reader">XML-Reader.</param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            this.TextFilterType1 = (TextFilterType)helper.GetAttribute("TextFilterType1", (Enum)this.TextFilterType1);
            this.TextFilterType2 = (TextFilterType)helper.GetAttribute("TextFilterType2", (Enum)this.TextFilterType2);
            // Missing values keep their current values, which makes reading on top of an existing
            // instance a merge.
            this.StringValue1 = helper.GetAttribute("Value1", this.StringValue1);
            this.StringValue2 = helper.GetAttribute("Value2", this.StringValue2);
            this.And = helper.GetAttribute("And", this.And);

            helper.ReadElements(null!);
        }

        /// <summary>
        /// Schreibt den serialisierten Inhalt der Klasse in den XML-Writer.
        /// </summary>
        /// <param name="writer">XML-Writer.</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("TextFilterType1", (Enum)this.TextFilterType1);
            helper.WriteAttributeString("TextFilterType2", (Enum)this.TextFilterType2);
            helper.WriteAttributeString("Value1", this.StringValue1);
            helper.WriteAttributeString("Value2", this.StringValue2);
            helper.WriteAttributeString("And", this.And);
        }
        #endregion

        /// <summary>
        /// Liefert einen Klon dieses Objektes.
        /// </summary>
        /// <returns>Klon dieses Objektes.</returns>
        public object Clone()
        {
            // As with the list filter, the clone is only as complete as the XML round trip.
            return SerializationBasedClone.CloneBySerialization(this, null);
        }
    } 
    #endregion

    #region class ZahlFilterTypeConverter

    /// <summary>
    /// Beschreibt die unterstützten numerischen Vergleichsfilter.
    /// </summary>
    public class ZahlFilterTypeConverter : Common.TypeConverter.KlartextTypeConverter
    {
        /// <summary>
        /// Erzeugt eine neue Instanz mit den Beschriftungen der Filter.
        /// </summary>
        public ZahlFilterTypeConverter()
            : base(
                new object[]
                {
                    ZahlFilterType.None,
                    ZahlFilterType.Equal,
                    ZahlFilterType.NotEqual,
                    ZahlFilterType.Greater,
                    ZahlFilterType.GreaterEqual,
                    ZahlFilterType.Less,
                    ZahlFilterType.LessEqual,
                },
                new string[]
                {
                    GridControl_Resources.TextFilterNone,
                    GridControl_Resources.ZahlFilterEqual,
                    GridControl_Resources.ZahlFilterNotEqual,
                    GridControl_Resources.ZahlFilterGreater,
                    GridControl_Resources.ZahlFilterGreaterEqual,
                    GridControl_Resources.ZahlFilterLess,
                    GridControl_Resources.ZahlFilterLessEqual,
                })
        {
        }
    }
    #endregion
}
