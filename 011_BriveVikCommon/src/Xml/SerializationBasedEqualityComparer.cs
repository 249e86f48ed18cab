/*
 * Compares two objects by the XML text that ObjectToStringConverter writes for them without a
 * service provider, so values that serialize identically are equal. The hash comes from the same
 * text, which keeps GetHashCode consistent with Equals. Each call serializes its argument again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriveVik.Common.Xml
{
    public class SerializationBasedEqualityComparer<T> : IEqualityComparer<T> where T : IXmlSerializable
    {

        public bool Equals(T x, T y)
        {
            // Two nulls are equal, and a null is never equal to a non-null object.
            if ((x == null) && (y == null))
            {
                return true;
            }

            if ((x == null) || (y == null))
            {
                return false;
            }

            String sx = ObjectToStringConverter.ToXmlString(x, null);
            String sy = ObjectToStringConverter.ToXmlString(y, null);

            return Object.Equals(sx, sy);
        }

        public int GetHashCode(T obj)
        {
            // Serializes the object on every call, so hashing in large sets costs a full
            // serialization per lookup.
            String s = ObjectToStringConverter.ToXmlString(obj, null);
            return s.GetHashCode();
        }
    }
}
