using System;

namespace BriveVik.Common.Xml
{
    public static class LTXmlReaderHelperEnumAttribute
    {
        /// <summary>
        /// GetAttribute(name, (Enum)value): the attribute read as the enum type of the default value;
        /// the default when the attribute is missing or names no value of that type.
        /// </summary>
        public static Enum GetAttribute(this LTXmlReaderHelper helper, string name, Enum _default)
        {
            if (_default == null)
            {
                throw new ArgumentNullException(nameof(_default));
            }
            return (Enum)helper.GetEnumValue(name, _default.GetType(), _default);
        }
    }
}
