/*
 * Forwards select, unselect and highlight requests from an IElementInfo to its windowless
 * component, but only when that component implements IVirtualChild; otherwise each method returns
 * without doing anything. Select and UnSelect wrap the call in BeginInit and EndInit, with EndInit
 * in a finally block so it still runs if the call throws.
 */
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.ElementInfo;

namespace BriveVik.Easymap.App.DataManager
{
    public static class RowStateManagerExtensionMethods
    {
        /// <summary>
        /// Gives null for a null info or a component that is not an IVirtualChild, so callers need
        /// one check.
        /// </summary>
        private static IWindowlessComponent GetVirtualChild(IElementInfo info)
        {
            if (info == null) return null;

            var wc = info.GetWindowlessComponent();
            return wc is IVirtualChild ? wc : null;
        }

        public static void Select(this IElementInfo info, bool multiselect)
        {
            var virt = GetVirtualChild(info);
            if (virt == null) return;

            virt.BeginInit();
            try
            {
                virt.Select(multiselect);
            }
            finally
            {
                virt.EndInit();
            }
        }

        public static void UnSelect(this IElementInfo info)
        {
            // Unlike Select, UnSelect also returns early when GetIsCreated reports false.
            if (info == null || !info.GetIsCreated()) return;
            var virt = GetVirtualChild(info);
            if (virt == null) return;

            virt.BeginInit();
            try
            {
                virt.UnSelect();
            }
            finally
            {
                virt.EndInit();
            }
        }

        public static void Highlighted(this IElementInfo info, bool value, bool multi)
        {
            var virt = GetVirtualChild(info);
            if (virt == null) return;

            virt.Highlight(value, multi);
        }
    }
}
