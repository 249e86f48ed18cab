/*
 * Converts editable brushes to and from text by casting them to plain brushes and reusing the base
 * brush converter, with Instance as one shared converter. ConvertToString lets a caller choose the
 * UseSpecialColors setting for a single call.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics;

namespace BriveVik.Common.TypeConverter
{
    public class EditableBrushRGBTypeConverter : BrushRGBTypeConverter
    {
        #region Fields
        public static EditableBrushRGBTypeConverter Instance = new EditableBrushRGBTypeConverter();
        #endregion
        #region Methods
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // DBNull goes to the base unchanged; any other value must be an EditableBrush or the
            // cast throws.
            if(value is System.DBNull)
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
            return base.ConvertTo(context, culture, ((BriveVik.Drawing.Brush)((EditableBrush)value)), destinationType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return (EditableBrush)((BriveVik.Drawing.Brush)base.ConvertFrom(context, culture, value));
        }
        public string ConvertToString(object value, bool useSpecialColors)
        {
            // The previous setting is restored in finally, so even a throwing conversion leaves
            // the converter as it was; the setting lives on the instance, so other users of the
            // same object see the temporary value during the call.
            bool oldValue = UseSpecialColors;
            UseSpecialColors = useSpecialColors;
            try
            {
                return base.ConvertToString(value);
            }
            finally
            {
                UseSpecialColors = oldValue;
            }
        }
        #endregion
        #region ctors
        public EditableBrushRGBTypeConverter()
        {
        }
        #endregion
    }
}
