/*
 * Wraps a Brush so it can be edited, compared and converted as a value. A type converter supplies
 * its string form. Equality, hashing and ordering are all delegated to CommonBrushComparer. The
 * numeric and boolean IConvertible members all reduce the brush to one representative Color
 * through GetColor.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using System;
using System.ComponentModel;

namespace BriveVik.Common.Graphics
{


    [TypeConverter(typeof(EditableBrushRGBTypeConverter))]
    public class EditableBrush
        : IComparable, IComparable<EditableBrush>, IConvertible, IEquatable<EditableBrush>
    {
        public EditableBrush() { }

        public EditableBrush(Brush br)
        {
            this.br = br;
        }

        /// <summary>
        /// The wrapped brush. It stays null after the parameterless constructor, and every
        /// comparison and conversion reads it directly.
        /// </summary>
        private Brush br;

        /// <summary>
        /// Null converts to null in both directions, so an implicit conversion never creates a
        /// wrapper around a null brush.
        /// </summary>
        public static implicit operator Brush(EditableBrush eb)
        {
            return eb == null ? null : eb.br;
        }

        public static implicit operator EditableBrush(Brush br)
        {
            return br == null ? null : new EditableBrush(br);
        }

        public override bool Equals(object obj)
        {
            // A null argument or any other type fails the pattern match and yields false.
            if (!(obj is EditableBrush o)) return false;

            return CommonBrushComparer.Instance.Equals(br, o.br);
        }

        public override int GetHashCode()
        {
            // Every instance without a brush hashes to the same fixed constant.
            if (br == null) return 123327646;

            int h = CommonBrushComparer.Instance.GetHashCode(br);

            return h;
        }

        /// <summary>
        /// Uses the same converter instance and flag as IConvertible.ToString, so both give
        /// identical text.
        /// </summary>
        public override string ToString()
        {
#pragma warning disable CA1062 // Validate arguments of public methods
            return EditableBrushRGBTypeConverter.Instance.ConvertToString(this, false);
#pragma warning restore CA1062 // Validate arguments of public methods
        }

        public int CompareTo(EditableBrush other)
        {
            return CommonBrushComparer.Instance.Compare(this, other);
        }

        public int CompareTo(object obj)
        {
            // A non-null argument of another type throws InvalidCastException from the cast; a
            // null argument reaches the comparer as null.
            return CommonBrushComparer.Instance.Compare(this, (EditableBrush)obj);
        }

        public bool Equals(EditableBrush other)
        {
            if (other is null) return false;

            return CommonBrushComparer.Instance.Equals(br, other.br);
        }

        /// <summary>
        /// Source for the numeric, hue and boolean conversions; an empty wrapper is treated as
        /// Transparent.
        /// </summary>
        private Color GetColor()
        {
            if (br == null)
                return Color.Transparent;

            return CommonBrush.GetRepresentativeColor(br);
        }

        TypeCode IConvertible.GetTypeCode()
        {
            return Type.GetTypeCode(typeof(EditableBrush));
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            // True only when the representative color's alpha byte is nonzero.
            return GetColor().A > 0;
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return GetColor().ToArgb();
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            // Returns the hue of the representative color, not its packed value.
            return GetColor().GetHue();
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return GetColor().ToArgb();
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return GetColor().ToArgb();
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return GetColor().GetHue();
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
#pragma warning disable CA1062 // Validate arguments of public methods
            return EditableBrushRGBTypeConverter.Instance.ConvertToString(this, false);
#pragma warning restore CA1062 // Validate arguments of public methods
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // Only string, int, ulong, bool, EditableBrush and Brush are dispatched here; Brush
            // returns the raw field, which may be null.
            if (conversionType == typeof(string))
                return ((IConvertible)this).ToString(provider);
            else if (conversionType == typeof(int))
                return ((IConvertible)this).ToInt32(provider);
            else if (conversionType == typeof(ulong))
                return ((IConvertible)this).ToUInt64(provider);
            else if (conversionType == typeof(bool))
                return ((IConvertible)this).ToBoolean(provider);
            else if (conversionType == typeof(EditableBrush))
                return this;
            else if (conversionType == typeof(Brush))
                return br;

            throw new NotImplementedException();
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return (uint)GetColor().ToArgb();
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            // The cast to uint comes first to avoid sign extension. For example, ARGB -1 becomes
            // 4294967295, whereas ToInt64 would return -1.
            return (ulong)(uint)GetColor().ToArgb();
        }
    }
}
