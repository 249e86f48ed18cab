using System;
using BriveVik.Common.Xml.Special;

namespace BriveVik.Common.Xml
{
    /// <summary>
    /// ReadDelayed with a default value.
    /// </summary>
    public static class LTXmlReaderHelperDefaults
    {
        /// <summary>
        /// Like ReadDelayed(name, setter): the setter gets the object read for the element. When the
        /// elements are already read and the element is missing, or the element holds no value, the
        /// setter gets defaultValue. IConvertible values are read as written by
        /// LTXmlWriterHelper.WriteConvertible.
        /// While the elements are still to be read, a missing element calls the setter not at all,
        /// as with the two-argument form.
        /// </summary>
        public static void ReadDelayed<T>(this LTXmlReaderHelper helper, string name, Action<T> setter, T defaultValue)
        {
            if (setter == null)
            {
                throw new ArgumentNullException(nameof(setter));
            }
            if (helper.ElementsRead && !helper.Contains(name))
            {
                setter(defaultValue);
                return;
            }
            if (typeof(T) == typeof(IConvertible))
            {
                helper.ReadDelayedObject(typeof(ConvertibleSerializer), name, o =>
                {
                    IConvertible c = ((ConvertibleSerializer)o).Convertible;
                    setter(c != null ? (T)(object)c : defaultValue);
                });
                return;
            }
            helper.ReadDelayedValue(name, (T v) => setter(v != null ? v : defaultValue));
        }
    }
}
