/*
 * Converts Anchor values to and from German display texts through a fixed table of nine pairs. It
 * also limits the property grid's choices to those nine values. Other anchor values, target types
 * other than string, and strings that match no text all go to the EnumConverter base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.WindowlessComponents.TypeConverter
{
    /// <summary>
    /// Zeigt einen <see cref="Anchor"/> als Klartext ("Oben links", "Mitte"...) und bietet die
    /// neun Ankerpunkte zur Auswahl an.
    /// </summary>
    public class AnchorConverter : EnumConverter
    {
        /// <summary>
        /// The order matters: GetStandardValues lists the values in this order, and both
        /// conversions return the first matching pair.
        /// </summary>
        private static readonly KeyValuePair<Anchor, string>[] s_texts = new KeyValuePair<Anchor, string>[]
        {
            new KeyValuePair<Anchor, string>(Anchor.Left | Anchor.Top, "Oben links"),
            new KeyValuePair<Anchor, string>(Anchor.Top, "Oben"),
            new KeyValuePair<Anchor, string>(Anchor.Right | Anchor.Top, "Oben rechts"),
            new KeyValuePair<Anchor, string>(Anchor.Left, "Links"),
            new KeyValuePair<Anchor, string>(Anchor.VCenter, "Mitte"),
            new KeyValuePair<Anchor, string>(Anchor.Right, "Rechts"),
            new KeyValuePair<Anchor, string>(Anchor.Left | Anchor.Bottom, "Unten links"),
            new KeyValuePair<Anchor, string>(Anchor.Bottom, "Unten"),
            new KeyValuePair<Anchor, string>(Anchor.Right | Anchor.Bottom, "Unten rechts"),
        };

        public AnchorConverter()
            : base(typeof(Anchor))
        {
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // True makes the grid accept only listed values instead of free text.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<Anchor> values = new List<Anchor>();
            foreach (KeyValuePair<Anchor, string> kv in s_texts)
                values.Add(kv.Key);
            return new StandardValuesCollection(values);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Anchor)
            {
                foreach (KeyValuePair<Anchor, string> kv in s_texts)
                {
                    // This is exact equality, so a value made of any other flag combination gets
                    // the base enum text.
                    if (kv.Key == (Anchor)value)
                        return kv.Value;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                foreach (KeyValuePair<Anchor, string> kv in s_texts)
                {
                    // Case is ignored under the current culture, so "mitte" yields Anchor.VCenter.
                    if (string.Equals(kv.Value, (string)value, StringComparison.CurrentCultureIgnoreCase))
                        return kv.Key;
                }
            }
            // Enum names and strings that match no display text are left to the base converter.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
