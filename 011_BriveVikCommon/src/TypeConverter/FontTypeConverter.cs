/*
 * Shows fonts in a property grid as family plus point size and refuses any conversion from text,
 * so font values there can't be typed in. With a multi-selection it reads the same property from
 * every selected object and shows only what they share.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing;
using System.Reflection;


namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Typeconverter um Font-Eigenschaften im PropertyGrid verweigern zu können. Diese Eigenschaft soll dann nur sei einem Knopf ändernnbar sein
    /// </summary>
    public class FontTypeConverter : StringConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return null;
        }

        /// <summary>
        /// Whole sizes print unchanged (12 gives 12), sizes of 1 or more round to two decimals
        /// (10.333 gives 10.33), and the rest go through MathEx.Glaetten.
        /// </summary>
        static string FormatFontSize(float s)
        {
            if (s == Math.Ceiling(s)) return s.ToString();
            else if (s >= 1f) return Math.Round(s,2).ToString();
            return MathEx.Glaetten(s, 2).ToString();
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is Font && destinationType == typeof(string))
            {
                Font font = (Font)value;

                return font.FontFamily.GetName(0) + " (" + FormatFontSize(font.Size) + " pt)";
            }
            else if (context != null && context.Instance is object[] && context.PropertyDescriptor != null && destinationType == typeof(string))
            {

                // fonts turns false as soon as one selected object has no Font under the
                // property's name; the whole result then comes from the base converter.
                bool fonts = true;
                object[] os = ((object[])context.Instance);

                string fam = null;
                float size = float.NaN;
                for (int i = 0; i < os.Length; i++)
                {
                    PropertyInfo pi = os[i].GetType().GetProperty(context.PropertyDescriptor.Name);
                    Font f = pi == null ? null : pi.GetValue(os[i]) as Font;
                    if (f == null)
                    {
                        fonts = false;
                        break;
                    }
                    // The first font sets family and size; each later font that differs clears
                    // them, and NaN never equals anything, so once cleared a size stays cleared.
                    if (i == 0)
                    {
                        fam = f.FontFamily.GetName(0);
                        size = f.Size;
                    }
                    else
                    {
                        if (fam != f.FontFamily.GetName(0)) fam = null;
                        if (size != f.Size) size = float.NaN;

                    }

                }
                if (fonts)
                {
                    // Example: Arial 10 and Arial 12 give Arial; Arial 10 and Times 10 give (10
                    // pt); nothing shared, or an empty selection, gives null.
                    if (fam != null && MathEx.IsFinite(size))
                        return fam + " (" + FormatFontSize(size) + " pt)";
                    if (fam != null) return fam;
                    if (MathEx.IsFinite(size))
                        return "(" + FormatFontSize(size) + " pt)";
                    return null;

                }


            }


            return base.ConvertTo(context, culture, value, destinationType);

        }



    }
}
