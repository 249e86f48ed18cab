/*
 * Formats a RectangleF as "(left,top)-(right,bottom)" text for display. Only conversion to string
 * is offered, and no way to parse the text back is provided. The edges are sorted so the first
 * point is always the top-left corner.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// mit diesem Converter soll eine Linksobenrechtsunten-Rechteck angegeben werden und umgewandelt werden
    /// </summary>
    public class RectangleTLRBConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(System.String);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(System.String))
                throw new NotSupportedException();
            // Null is the only non-rectangle value accepted, and it shows as an empty field
            // instead of throwing.
            if (value == null)
                return String.Empty;
            if (!(value is RectangleF))
                throw new NotSupportedException();

            RectangleF rect = (RectangleF)value;
            // Min and Max put the edges in order when width or height is negative: X 10 with width
            // -4 gives Left 10 and Right 6, so left becomes 6 and right becomes 10.
            float left = Math.Min(rect.Left, rect.Right);
            float top = Math.Min(rect.Top, rect.Bottom);
            float right = Math.Max(rect.Left, rect.Right);
            float bottom = Math.Max(rect.Top, rect.Bottom);
            // String.Format uses the current culture here, not the culture argument.
            return String.Format("({0},{1})-({2},{3})", left, top, right, bottom);
        }
    }
}
