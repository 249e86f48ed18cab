/*
 * Shows doubles as short range text: whole numbers plainly, values above 100 as an approximation,
 * and other values as the integer range around them.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Easymap.Aggregation.UI.TypeConverters
{
    public class VonBisDoubleConverter : DoubleConverter
    {
        public static VonBisDoubleConverter Instance = new VonBisDoubleConverter();

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (!(value is double) || destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);
            double din = (double)value;
            // Examples: 3.0 gives "3", 150.4 gives "~ 150", and 2.5 gives "2-3". The whole-number
            // check comes first, so 200.0 gives "200".
            if (din == Math.Round(din))
                return String.Format("{0}", (int)din);
            if (din > 100)
                return String.Format("{0} {1}", "~", (int)Math.Round(din));
            return String.Format("{0}-{1}", (int)Math.Floor(din), (int)Math.Ceiling(din));
        }
    }
}
