using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Common.UIElements
{
    /// <summary>
    /// Converter of a value chosen through the IUITypeDescriptorEditService: the standard values
    /// are the values the service offers, and each is shown with the caption its UITypeDescriptor
    /// gives (types the descriptor does not know are shown with ToString).
    /// </summary>
    public class UITypeDescriptorEditServiceConverter : StringConverter
    {
        /// <summary>
        /// Only values from the list are allowed; free text is not accepted.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return UITypeDescriptorEditServiceHelper.GetUITypeDescriptorInfos(context).StandardValues;
        }

        /// <summary>
        /// Maps a caption back by formatting each standard value and comparing the texts; unknown
        /// text gives null.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            foreach (object std in GetStandardValues(context))
            {
                if (object.Equals(ConvertTo(context, culture, std, typeof(string)), value))
                {
                    return std;
                }
            }
            return null;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Unregistered types fall back to the base conversion, usually ToString.
            TypeDescription td = UITypeDescriptorEditServiceHelper.GetUITypeDescriptorInfos(context).UITypeDescriptor.GetTypeDescription(value);
            if (td == null)
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            if (destinationType != typeof(string))
            {
                throw new NotSupportedException();
            }

            return td.Caption;
        }
    }
}
