/*
 * Supplies zoom levels 0 to 19 as suggested values for an integer property and converts between
 * that integer and its text. The list is filled lazily, once per converter instance, and only when
 * a descriptor context is given. The values are not exclusive, so other numbers can be typed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
    class StreetMapVisibleTypeConverter : System.ComponentModel.TypeConverter
    {
        protected List<int> zoomLevels = new List<int>();

        public StreetMapVisibleTypeConverter()
        {
        }

        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            CheckFill(context);
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(zoomLevels);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            CheckFill(context);
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // destinationType is not checked, and every value becomes its ToString text.
            return value.ToString();
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Any source type is accepted here. Convert.ToInt32 throws for text that is not a
            // number, and the culture argument is not passed on.
            return Convert.ToInt32(value);
        }

        protected void CheckFill(ITypeDescriptorContext context)
        {
            // A null context before the first fill leaves the list empty, so GetStandardValues
            // then returns an empty collection.
            if (zoomLevels.Count > 0) return; // Werte wurden schon gefüllt
            if (context == null) return; // Kann nicht gefüllt werden
            zoomLevels.Clear();
            for (int n = 0; n <= 19; n++)
            {
                zoomLevels.Add(n);
            }
        }
    }
}
