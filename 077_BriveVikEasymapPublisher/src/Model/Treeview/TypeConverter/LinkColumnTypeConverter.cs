/*
 * Lets a LayerModel property hold the internal name of one of the layer's string-typed data view
 * columns while showing and accepting that column's caption. The list holds an empty entry plus
 * those column names and is exclusive, so only listed values can be chosen. ConvertTo maps a name
 * to its caption for display, and ConvertFrom maps an entered caption back to the name.
 */
using BriveVik.Easymap.Publisher.Model.Treeview.DataColumns;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
    internal class LinkColumnTypeConverter : StringConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }


        /// <summary>
        /// The context instance must be a LayerModel. The leading empty entry lets the link be
        /// cleared, and ConvertFrom turns it into null.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            LayerModel layerm = (LayerModel)context.Instance;
            List<string> values = new List<string>();

            values.Add("");
            foreach (var item in layerm.ColumnsDataView)
            {
                // Only string columns are listed, which matches the DataType check in both
                // conversions.
                if (item.DataType == "string")
                {
                    values.Add(item.Name);
                }
            }

            return new StandardValuesCollection(values);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            LayerModel layerm = (LayerModel)context.Instance;

            if (string.IsNullOrEmpty((string)value))
            {
                return null;
            }

            // The first column with a matching caption wins, so with duplicate captions the later
            // columns are never chosen. No match, or a non-string column, gives null. Example: a
            // string column with Name col1 and Caption Street turns Street into col1.
            var foundcolumn = layerm.ColumnsDataView.Where((c) => c.Caption == (string)value).FirstOrDefault();

            if (foundcolumn?.DataType != "string")
            {
                return null;
            }

            return foundcolumn?.Name; // zugewiesen wird der Internname
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (context == null)
            {
                return null;
            }
            LayerModel layerm = (LayerModel)context.Instance;

            if (string.IsNullOrEmpty((string)value))
            {
                return null;
            }

            // Lookup is by internal name. An unknown name or a non-string column displays as null.
            var foundcolumn = layerm.ColumnsDataView.Where((c) => c.Name == (string)value).FirstOrDefault();

            if (foundcolumn?.DataType != "string")
            {
                return null;
            }
            return foundcolumn?.Caption; // umgewandelt wird der Internname (Name) in der Anzeigenamen (Caption)

        }
    }
}
