using BriveVik.Drawing;
using System;
using System.ComponentModel;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Verweigert dei Konvertierung von einer Zeichenfolge zu einem <see cref="Font"/>-Objekt.
    /// Die Ursache hierfür ist, dass Changable Propertygrid dann versucht, automatisch
    /// die convert-Methode zu benutzen. Das kann dann passieren, wenn der Benutzer
    /// den Font direkt im PropertyGrid anzuzeigen versucht.
    /// Deswegen: Nur die Anzeige vorbereiten, die Konvertierung verweigern.
    /// </summary>
    public class ReadOnlyFontConverter : StringConverter
    {
        
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Zuweisung standard field Werten nicht vorbereitet
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Natürlich wollen wir im PropertyGrid und im RecastFilter
            // eine Konvertierung von Strings verweigern.
            return false;
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Anzeige gerne
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Protections
            Font f = value as Font;
            // Values that are not Font give null, whatever destinationType is asked for.
            if (f == null) 
                return null;

            if (destinationType == typeof(string))
            {
                // Übernommen von Property Grid:
                return f.Name + " " + f.Size;
            }
            else return base.ConvertTo(context, culture, value, destinationType);
        }

        
    }
}
