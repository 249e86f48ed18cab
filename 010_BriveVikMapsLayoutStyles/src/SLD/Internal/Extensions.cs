/*
 * Reads and writes CSS parameters by name; both methods act on the first parameter whose Name
 * equals the key exactly, and return null or do nothing when the sequence is null.
 */
using BriveVik.Maps.Layout.Styles.SLD.Common;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Layout.Styles.SLD.Internal
{
    internal static class Extensions
    {
        internal static IUnionValueOrExpression GetValue(this IEnumerable<ICssParameter> cssParams, string key)
        {
            if (cssParams == null)
            {
                return null;
            }

            var value = cssParams.Where(p => p.Name == key).FirstOrDefault();

            return value;
        }

        internal static void SetValue(this IEnumerable<ICssParameter> cssParams, string key, IUnionValueOrExpression value)
        {
            if (cssParams == null)
            {
                return;
            }

            var internalValue = cssParams.Where(p => p.Name == key).FirstOrDefault();

            // A missing key is not added, so the write is dropped; a match keeps its identity and
            // only its expression and text are replaced.
            if (internalValue != null)
            {
                internalValue.SetExpression(value.Expression);
                internalValue.Text = value.Text;
            }
        }
    }
}
