/*
 * Extension helpers: one follows nested column descriptors down to the innermost inner descriptor,
 * and the others are validation hooks that accept any value.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace BriveVik.Data.Common
{
    public static class ColumnPropertyDescriptorExtensions
    {
        public static PropertyDescriptor GetInnermostPropertyDescriptor(this ColumnPropertyDescriptor cpd)
        {
            // Recursion stops at the first inner descriptor that is not a
            // ColumnPropertyDescriptor, which may be null.
            var pd = cpd.GetBasePropertyDescriptor(null) as ColumnPropertyDescriptor;
            if (pd == null)
                return cpd.GetBasePropertyDescriptor(null);

            return pd.GetInnermostPropertyDescriptor();
        }

        #region PropertyDescriptor
        static internal bool IsValidValue(this PropertyDescriptor pd, object value)
        {
            // Every value is accepted.
            return true;
        }

        /// <summary>
        /// Calls are removed from builds without DEBUG, and the body is empty.
        /// </summary>
        [Conditional("DEBUG")]
        public static void AssertIsValidValue(this PropertyDescriptor pd, object value)
        {
        }
        #endregion
    }
}
