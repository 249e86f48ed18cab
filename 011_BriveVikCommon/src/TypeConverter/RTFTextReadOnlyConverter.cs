/*
 * Shows rich text as a read-only one-line summary. Conversion from text is refused; a string value
 * is loaded into a temporary RichTextBox, and its first plain-text line is returned with "..."
 * appended when more lines follow.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
    public class RTFTextReadOnlyConverter : System.ComponentModel.StringConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(System.String);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Convert the RTF to plain text if this is a string type.
            if (value is System.String && destinationType == typeof(System.String))
            {
                string s = String.Empty;
                // Text that fails to load as RTF yields the empty string, because the exception is
                // swallowed.
                try
                {
                    // Use the RichTextBox control as a simple converter.
                    using (RichTextBox rtb = new RichTextBox())
                    {
                        rtb.Rtf = (string)value;
                        // E.g. RTF holding the lines "Title" and "Body" gives "Title..."; text
                        // with no lines gives the empty string.
                        if (rtb.Lines.Length > 0) s = rtb.Lines[0];
                        if (rtb.Lines.Length > 1) s += "...";
                    }

                }
                catch { }

                return s;

            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

}
