/*
 * Converts between an area key and a display string of the form "key text" for property editing.
 * ConvertTo appends the layer's table text when the logical layer taken from the context knows the
 * key. ConvertFrom keeps only the first space-separated word, so a round trip gives the key back.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace BriveVik.Maps.Providers.MELRANIA.Converter
{
    internal class MelraniaKeyWithNameConverter : MelraniaBaseConverter
    {
        public override void FillValues(MelraniaLogicalLayer ll)
        {
        }

        /// <summary>
        /// No drop-down list is offered, so the value is entered as free text.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof(string));
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
                return null;

            var str = value.ToString();
            // Example: "4711 Nordbezirk" splits into "4711" and "Nordbezirk", and "4711" is
            // returned.
            var words = str.Split(' ')!;

            if (words.Length == 0)
                return null;

            return words[0];
        }

        public override object? ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string) || value == null)
                return null;

            var ll = GetLogLayerFromContext(context);

            if (ll == null)
                return value.ToString();

            var idx = ll.Ebene.AreaIDToIndex(new BriveVik.BrinoVik.MAreaID(value.ToString()));

            // A key the layer cannot resolve is shown bare, without a name.
            if (idx == BriveVik.BrinoVik.MGeographie.NullIndex)
                return value.ToString();

            return string.Format("{0} {1}", value.ToString(), ll.Ebene.GetTabletext(idx));
        }
    }
}
