/*
 * Adds an extension-method form of LTComponentHelper's numeric-type check to Type.
 */
using System;

namespace BriveVik.Common.ComponentModel
{
    public static class NumericTypeExtensions
    {
        /// <summary>
        /// t.IsNumericType(): see LTComponentHelper.IsNumericType.
        /// </summary>
        public static bool IsNumericType(this Type t)
        {
            // Forwards the type unchanged, so results match the helper, including for null.
            return LTComponentHelper.IsNumericType(t);
        }
    }
}
