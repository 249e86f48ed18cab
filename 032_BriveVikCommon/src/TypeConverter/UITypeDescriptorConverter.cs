/*
 * Abstract converter that offers the objects a subclass yields from InternalGetStandardValues as
 * standard values, shown by the captions Descriptor makes for them. Every public entry point first
 * rebuilds two parallel lists that hold objects and captions at matching indexes. Conversions in
 * either direction find the index in one list and return the entry at that index from the other.
 */
using BriveVik.Common.Properties;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
    public abstract class UITypeDescriptorConverter : StringConverter
    {
        public UITypeDescriptorConverter()
        {
            Descriptor = UITypeDescriptor.Default;
        }

        public UITypeDescriptor Descriptor { get; set; }

        protected abstract IEnumerable<object> InternalGetStandardValues(ITypeDescriptorContext context);

        private List<string> sBezeichnungen = new List<string>();
        private List<object> sComponents = new List<object>();

        /// <summary>
        /// When true, a null entry with the bracketed unknown caption is appended after the
        /// subclass values.
        /// </summary>
        protected bool AddNullValue { get; set; } = false;
        /// <summary>
        /// Fallback match for values that are equal but are not the same reference, such as boxed
        /// value types.
        /// </summary>
        protected System.Collections.IEqualityComparer EqualityComparer { get; set; } = null;

        protected virtual string GetDisplayableString(object c)
        {
            return Descriptor.GetTypeDescription(c, null, default(Size), true).FullCaption;
        }

        void CheckFill(ITypeDescriptorContext context)
        {
            sBezeichnungen.Clear();
            sComponents.Clear();

            // Without a context both lists stay empty, and no null entry is added either.
            if (context == null)
                return;

            foreach (var comp in InternalGetStandardValues(context))
            {
                sComponents.Add(comp);
                string sBez = GetDisplayableString(comp);
                sBezeichnungen.Add(sBez);
            }

            if (AddNullValue)
            {
                sBezeichnungen.Add(Resources.Unbekannt_Geklammert);
                sComponents.Add(null);
            }
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            CheckFill(context);

            return new StandardValuesCollection(sComponents.ToArray());
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            CheckFill(context);

            return true;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            CheckFill(context);

            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            CheckFill(context);

            if (value is string)
            {
                // Captions are compared exactly. With duplicate captions the first object wins,
                // and unknown text gives null.
                for (int i = 0; i < sBezeichnungen.Count; ++i)
                {
                    if (value.Equals(sBezeichnungen[i]))
                        return sComponents[i];
                }
                return null;
            }

            return base.ConvertFrom(context, culture, value);
        }

        protected virtual bool CanConvertObject(object value)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            CheckFill(context);

            // Null or rejected values give the not-set text, whatever destinationType asks for.
            if (value == null || !CanConvertObject(value))
                return Resources.NichtGesetzt;

            if (destinationType == typeof(string))
            {
                for (int i = 0; i < sComponents.Count; ++i)
                {
                    // Here == on object compares references, so equal boxed numbers, or strings
                    // built separately, match only through EqualityComparer.
                    if (value == sComponents[i])
                        return sBezeichnungen[i];
                    if (EqualityComparer != null && EqualityComparer.Equals(value, sComponents[i]))
                        return sBezeichnungen[i];
                }
                // An empty list, as with a null context, falls back to the descriptor caption.
                // Otherwise a value that is not in the list shows the bracketed unknown text.
                if (sComponents.Count == 0)
                    return GetDisplayableString(value);

                return Resources.Unbekannt_Geklammert;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
