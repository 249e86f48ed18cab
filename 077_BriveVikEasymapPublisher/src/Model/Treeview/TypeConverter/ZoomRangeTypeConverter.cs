/*
 * Offers a fixed, exclusive list of integer zoom levels from 0 through 20 as a property's standard
 * values. CheckFill builds the list lazily the first time standard values are requested with a
 * non-null context, and later calls reuse it. Values convert to and from strings through
 * Convert.ToInt32.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;


namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
    class ZoomRangeTypeConverter : System.ComponentModel.TypeConverter
    {
        /// <summary>
        /// Cached levels, which stay empty until CheckFill runs with a context, so a null context
        /// yields an empty collection.
        /// </summary>
        protected List<int> zoomLevels = new List<int>();

        public ZoomRangeTypeConverter()
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            this.CheckFill(context);
            return new StandardValuesCollection(zoomLevels);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            CheckFill(context);
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // can convert only to string
            return (destinationType == typeof(string));
        }

        public override object ConvertTo(
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value,
            Type destinationType)
        {

            // Any value convertible to int, such as 5 or "5", becomes "5", while non-numeric input
            // throws from Convert.ToInt32.
            return Convert.ToInt32(value).ToString();
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // no other values are allowed
            return true;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (true);
        }

        public override object ConvertFrom(
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value)
        {
            // Any source type is accepted because CanConvertFrom returns true, so "12" returns a
            // boxed 12 and "abc" throws FormatException.
            int result=Convert.ToInt32(value);
            return result;
        }

        protected void CheckFill(ITypeDescriptorContext context)
        {
            // Filling only once keeps repeated calls from adding duplicate entries.
            if(zoomLevels.Count>0)
            {
                return;
            }
            if(context==null)
            {
                return;
            }
            zoomLevels.Clear();
            // The inclusive bound gives 21 levels, 0 through 20.
            for (int iteration = 0; iteration <= 20; iteration++)
            {
                zoomLevels.Add(iteration);
            }
        }
    }
}
