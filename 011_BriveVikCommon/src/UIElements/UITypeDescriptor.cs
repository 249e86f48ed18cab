using BriveVik.Drawing;

namespace BriveVik.Common.UIElements {
    /// <summary>
    /// Provides a way to describe types that is suitable for
    /// the implementation of user interfaces.;
    /// </summary>
    public abstract class UITypeDescriptor {
        /// <summary>
        /// Tries to describe the specified object with the specified
        /// object as a context.;
        /// </summary>
        public abstract bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage);

        protected UITypeDescriptor() {
            ;
        }

        static UITypeDescriptor() {
            // Sets the fallback descriptor before the type is first used; it can be replaced
            // through the setter.
            Default = new DefaultUITypeDescriptor();
        }

        /// <summary>
        /// Gets or sets a UITypeDescriptor that is used when the type
        /// can't be described otherwise.;
        /// </summary>
        public static UITypeDescriptor Default { get; set; }

        /// <summary>
        /// Gets the type description.;
        /// </summary>
        public TypeDescription GetTypeDescription(
            object obj, object context = null, Size imageSize = default(Size), bool noImage = false) {
            // An empty size means "not given" and becomes 16x16.
            if (imageSize.IsEmpty) imageSize = new Size(16, 16);
            
            var d = new TypeDescription();
            // The default descriptor fills the same description when this descriptor returns
            // false.
            if (!GetTypeDescription(d, obj, context, imageSize, noImage)) {
                // use the default descriptor.
                Default.GetTypeDescription(d, obj, context, imageSize, noImage);
            }
            return d;
        }
    }
}
