/*
 * Wraps a 16-bit flag word in a reference type that compares, hashes, converts and clones by that
 * value. Subclasses set and test bits through the protected flag helpers, while ToUshort and
 * FromUshort move the whole word in and out. Equality, hashing and cloning read the word through
 * ToUshort, and the IConvertible members convert that same value. Two instances with the same bits
 * are equal even when their runtime types differ.
 */
namespace BriveVik.Maps.Aggregation.Common.Internal
{
    using System;
    using BriveVik.Common.ComponentModel;

    [NumericType]
    public class UshortConvertible : IComparable, IConvertible, ICloneable
    {
        #region Variables
        /// <summary>
        /// The object's whole state; ToUshort and FromUshort read and write it directly.
        /// </summary>
        protected ushort m_flags;
        #endregion

        #region Properties
        #endregion

        #region Urladung
        #endregion

        #region Konstruktoren + Destruktor
        #endregion

        #region Eigenschaften
        protected bool GetFlag(ushort mask)
        {
            // True only when every bit of mask is set: with m_flags 0x0005, mask 0x0005 gives true
            // and mask 0x0003 gives false. A zero mask always gives true.
            return (m_flags & mask) == mask;
        }

        protected void SetFlag(ushort mask)
        {
            m_flags |= mask;
        }

        protected void RemoveFlag(ushort mask)
        {
            // The cast is needed because ~ on a ushort yields an int; for example, mask 0x0004
            // clears bit 2 and leaves the others as they are.
            m_flags &= (ushort)~mask;
        }

        protected void SetFlag(ushort mask, bool value)
        {
            // Lets a caller pass a bool straight through instead of choosing between set and
            // remove.
            if (value)
                SetFlag(mask);
            else
                RemoveFlag(mask);
        }
        #endregion

        #region Methoden
        public ushort ToUshort()
        {
            return m_flags;
        }

        public void FromUshort(ushort n)
        {
            m_flags = n;
        }

        public override bool Equals(object obj)
        {
            UshortConvertible udr = obj as UshortConvertible;
            if (udr == null)
                return false;

            // Only the flag word is compared, so instances of different subclasses with the same
            // value are equal.
            return this.ToUshort().Equals(udr.ToUshort());
        }

        public override int GetHashCode()
        {
            // Hashes the same ushort that Equals compares, so equal instances hash alike.
            return ToUshort().GetHashCode();
        }

        public static bool operator ==(UshortConvertible a, UshortConvertible b)
        {
            // The same reference, including both null, counts as equal before any null test.
            if (ReferenceEquals(a, b))
                return true;

            // The casts to object keep the null test from calling this operator again and
            // recursing.
            if (((object)a == null) || ((object)b == null))
                return false;

            return a.Equals(b);
        }

        public static bool operator !=(UshortConvertible a, UshortConvertible b)
        {
            return !(a == b);
        }

        protected virtual int InternalCompareTo(UshortConvertible dls)
        {
            // Virtual so that subclasses can order differently; the base orders by the numeric
            // value, so 3 comes before 10.
            return ToUshort().CompareTo(dls.ToUshort());
        }

        public int CompareTo(object obj)
        {
            UshortConvertible dls = obj as UshortConvertible;
            if (dls != null)
                return InternalCompareTo(dls);

            // Against any object that is not a UshortConvertible, null included, this instance
            // sorts first.
            return -1;
        }

        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.UInt16;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            // Nonzero flags give true and zero gives false.
            return Convert.ToBoolean(ToUshort());
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            // Convert.ToByte throws OverflowException above 255; ToSByte and ToInt16 below do the
            // same above 127 and 32767.
            return Convert.ToByte(ToUshort());
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            // The value becomes the char with that code unit.
            return Convert.ToChar(ToUshort());
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            // Converting a numeric value to DateTime throws InvalidCastException.
            return Convert.ToDateTime(ToUshort());
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(ToUshort());
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(ToUshort());
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(ToUshort());
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(ToUshort());
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(ToUshort());
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(ToUshort());
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(ToUshort());
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            return ToUshort().ToString();
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // When MatchType accepts the requested type against this object's type, the instance
            // itself is returned instead of a number.
            if (BriveVik.Common.Utilities.TypeHelpers.MatchType(this.GetType(), conversionType))
                return this;

            // Otherwise the ushort goes through Convert.ChangeType, which throws for types it
            // cannot convert to.
            return Convert.ChangeType(ToUshort(), conversionType);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return ToUshort();
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(ToUshort());
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(ToUshort());
        }

        object ICloneable.Clone()
        {
            // The clone keeps the runtime subclass type, which therefore needs a public
            // parameterless constructor.
            UshortConvertible dls = Activator.CreateInstance(GetType()) as UshortConvertible;
            if (dls == null)
                throw new Exception("UshortConvertible: Clone fehlgeschlagen");

            // Only the flag word is copied, so any other state a subclass holds keeps its default
            // in the clone.
            dls.FromUshort(this.ToUshort());
            return dls;
        }
        #endregion
    }
}
