/*
 * Adds a fluent helper that wraps a descriptor in a SkipTypeDescriptor using the given skip count.
 */
using BriveVik.Common.UIElements;

namespace System
{
    public static class UIElementsExtensionMethods2
    {
        public static UITypeDescriptor SkipCategories(this UITypeDescriptor descriptor, int skip)
        {
            var result = new SkipTypeDescriptor(descriptor, skip);
            return result;
        }
    }
}
