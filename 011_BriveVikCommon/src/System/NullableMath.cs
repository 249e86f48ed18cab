/*
 * Adds nullable numbers while ignoring a missing operand instead of propagating null: both empty
 * gives null, one empty gives the other, and both set gives the sum.
 */
using System;

namespace System
{
    public static class NullableMath
    {
        static Nullable<T> CalcNullable<T>(T? a, T? b, Func<T, T, T> op) where T : struct, IConvertible
        {
            if (op == null)
                throw new ArgumentNullException(nameof(op));
            // For example Add(2, null) returns 2, where the lifted C# + operator would return
            // null.
            if (!(a.HasValue || b.HasValue))
                return null;
            if (!a.HasValue)
                return b;
            if (!b.HasValue)
                return a;
            var r = op(a.Value, b.Value);
            return new Nullable<T>(r);
        }

        public static Nullable<double> Add(this Nullable<double> a, Nullable<double> b)
        {
            return CalcNullable(a, b, (x, y) => x + y);
        }

        public static Nullable<float> Add(this Nullable<float> a, Nullable<float> b)
        {
            return CalcNullable(a, b, (x, y) => x + y);
        }

        public static Nullable<int> Add(this Nullable<int> a, Nullable<int> b)
        {
            return CalcNullable(a, b, (x, y) => x + y);
        }
    }
}
