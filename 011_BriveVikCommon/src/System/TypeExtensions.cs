/*
 * Exposes the numeric and arithmetic type checks and caption normalization of LTComponentHelper as
 * extension methods, each only forwarding its arguments.
 */
using BriveVik.Common.ComponentModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace System
{
    public static class TypeExtensions
    {
        public static bool IsNumeric(this Type t)
        {
            return LTComponentHelper.IsNumericType(t);
        }

        /// <summary>
        /// A null converter is passed on to LTComponentHelper unchanged.
        /// </summary>
        public static bool IsArithmeticalType(this Type t, [MaybeNull] TypeConverter converter = null)
        {
            return LTComponentHelper.IsArithmeticalType(t, converter);
        }

        public static string NormalizeCaption(this string s)
        {
            return LTComponentHelper.NormalizeCaption(s);
        }
    }

}
