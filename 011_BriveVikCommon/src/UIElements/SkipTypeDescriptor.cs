using BriveVik.Common.Graphics;
using BriveVik.Drawing;

namespace BriveVik.Common.UIElements {
    /// <summary>
    /// Provides a way to describe a type by skipping the first categories.;
    /// </summary>
    public class SkipTypeDescriptor : UITypeDescriptor {
        public SkipTypeDescriptor(UITypeDescriptor baseDescriptor, int skipCategories) {
            BaseDescriptor = baseDescriptor;
            SkipCategories = skipCategories;
        }

        /// <summary>
        /// Provides access to the base descriptor.;
        /// </summary>
        protected UITypeDescriptor BaseDescriptor { get; set; }
        /// <summary>
        /// How many categories to skip.;
        /// </summary>
        protected int SkipCategories { get; set; }

        public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage) {
            // Only sets the skip hint, which is 0 when there are no categories.
            if (BaseDescriptor.GetTypeDescription(desc, obj, context, imageSize, noImage)) {
                desc.SkipCategoriesHint = 0;
                if (desc.Categories.Count > 0) {
                    desc.SkipCategoriesHint = SkipCategories;
                }
            }

            // Always returns false, even after the base succeeds. The caller then also runs the
            // default descriptor on the same description, which can overwrite fields.
            return false;
        }
    }
}
