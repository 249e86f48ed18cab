/*
 * Shows and parses grid cell values through a TypeConverter held by the column, for example sizes
 * with units. The column stores the converter, and its cells look it up through OwningColumn each
 * time they format or parse a value. When no converter is set, or it cannot handle strings, the
 * cells fall back to the grid's normal formatting.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView
{
    using TypeConverter = System.ComponentModel.TypeConverter;

    /// <summary>
    /// Text column whose cells show and parse their values through the column's TypeConverter
    /// (for example sizes with units).
    /// </summary>
    public class ConvertedTextBoxColumn : DataGridViewTextBoxColumn
    {
        public ConvertedTextBoxColumn()
        {
            // Cells the grid creates for new rows are copies of this template, so they all format
            // through this column.
            CellTemplate = new ConvertedTextBoxCell();
        }

        /// <summary>
        /// Converter for display and input; null means the grid's default formatting.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TypeConverter TypeConverter { get; set; }

        public override object Clone()
        {
            // base.Clone does not copy properties added in a derived column, so the converter is
            // copied by hand here.
            var c = (ConvertedTextBoxColumn)base.Clone();
            c.TypeConverter = TypeConverter;
            return c;
        }
    }

    /// <summary>
    /// Text cell that formats and parses through the TypeConverter of its ConvertedTextBoxColumn.
    /// </summary>
    public class ConvertedTextBoxCell : DataGridViewTextBoxCell
    {
        protected virtual TypeConverter GetTypeConverter()
        {
            // Null when the cell sits in any other kind of column, and the callers then use the
            // grid's default formatting.
            return (OwningColumn as ConvertedTextBoxColumn)?.TypeConverter;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            TypeConverter tc = GetTypeConverter();
            // The converter's string is returned as it is, so cellStyle.Format is not applied to
            // it; null and DBNull still go to the base, which shows them with the style's null
            // value.
            if (tc != null && value != null && value != DBNull.Value && tc.CanConvertTo(typeof(string)))
                return tc.ConvertToString(null, CultureInfo.CurrentCulture, value);
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            TypeConverter tc = GetTypeConverter();
            var s = formattedValue as string;
            // Only string input goes through the converter, and an exception from
            // ConvertFromString reaches the caller.
            if (tc != null && s != null && tc.CanConvertFrom(typeof(string)))
                return tc.ConvertFromString(null, CultureInfo.CurrentCulture, s);
            return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }
    }
}
