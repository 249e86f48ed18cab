/*
 * Extension methods on a property-grid descriptor context. One decides whether every selected
 * styling surrogate shows its friendly view; the other reads the edited property from all selected
 * owners and returns one shared value.
 */
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using System;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel
{
    internal static class Helper
    {
        public static bool IsInFriendlyMode(this ITypeDescriptorContext context)
        {
            var templ = context.GetMultiPropertyOwners().OfType<Internal.IStylingSurrogate>();
            // All over an empty sequence is true, so a selection with no styling surrogates counts
            // as friendly.
            var showFriendly = templ.All(_templ => _templ.ShowFriendly);
            return showFriendly;
        }

        public static object? GetPropertyValue(this ITypeDescriptorContext context)
        {
            var showFriendly = context.IsInFriendlyMode();
            if (!showFriendly)
            {
                // Outside friendly mode the boxed value false is returned, not a property value.
                return false;
            }
            var multiContext = context.GetMultiPropertyOwners();
            var values = multiContext.Select(_templ => context?.PropertyDescriptor?.GetValue(_templ));
            // Distinct uses default equality; if the owners hold different values, null is
            // returned.
            if (values.Distinct().Count() > 1)
                return null;

            return values.FirstOrDefault();
        }
    }
}
