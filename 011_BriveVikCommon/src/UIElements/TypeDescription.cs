using System;
using System.Diagnostics;
using System.Collections.Generic;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;

namespace BriveVik.Common.UIElements {
    /// <summary>
    /// Provides a way for describing a type so that the resulting
    /// description can easily be used by user interface elements.;
    /// </summary>
    [DebuggerDisplay("TypeDescription: Caption={Caption}, Categories={Categories.Count}")]
    public sealed class TypeDescription: IIconProvider {
        static TypeDescription() {
            UseCompatibleTextRendering = true;
        }

        /// <summary>
        /// Gets or sets whether to use Gdi+ text rendering methods to show
        /// captions on the screen (instead of Direct write).;
        /// </summary>
        public static bool UseCompatibleTextRendering { get; set; }

        /// <summary>
        /// Creates a new instance of this type.
        /// </summary>
        public TypeDescription() {
            Categories = new List<TypeDescription>();
            // Used between category captions and before the caption, as in "A • B • Item".
            Separator = " • ";
            // Categories are shown by default; set this to false to make FullCaption return only
            // Caption.
            ShowCategoriesHint = true;
        }

        public TypeDescription(string caption, IImage icon) : this() {
            Caption = caption;
            IconProvider = new StaticImageIconProvider(icon);
        }

        public TypeDescription(string caption, IIconProvider iconProvider, Size preferredImageSize) : this() {
            Caption = caption;
            IconProvider = iconProvider;
            PreferredImageSize = preferredImageSize;
        }

        /// <summary>
        /// Gets or sets the name of the object (e.g. a database type).;
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets is a human readable short caption (GUI element).;
        /// </summary>
        public string Caption { get; set; }

        private Tuple<IImage, Size, Color> _CachedImage = null;

        public IImage GetIcon(IconProviderArgs args) {
            // The cache is keyed on size and back colour only; setting a new icon provider
            // clears it.
            if (_CachedImage == null || _CachedImage.Item2 != args.Size || _CachedImage.Item3 != args.BackColor) {
                try {
                    _CachedImage = new Tuple<IImage, Size, Color>(
                        IconProvider?.GetIcon(args), args.Size, args.BackColor);
                }
                catch {
                    // create unknown image..
                    try {
                        // The error image is not cached here, so every failed call retries the
                        // provider.
                        return XamlImageCache.Instance.GetBitmap(
                            "error-image", Common.Properties.Resources.error_image, args.Size, args.BackColor
                            );
                    }
                    catch {
                        return null;  // no image.
                    }
                }
            }

            return _CachedImage.Item1;
        }

        /// <summary>
        /// Gets or sets the icon provider.;
        /// </summary>
        public IIconProvider IconProvider { get; private set; }

        /// <summary>
        /// Gets or sets the preferred image size for the icon.;
        /// </summary>
        public Size PreferredImageSize { get; private set; }
        
        /// <summary>
        /// Sets both the icon provider and the preferred image size.;
        /// </summary>
        public void SetIconProvider(IIconProvider iconProvider, Size preferredImageSize) {
            this.IconProvider = iconProvider;
            this.PreferredImageSize = preferredImageSize;
            _CachedImage = null;
        }

        /// <summary>
        /// Gets the categories that should be displayed for specifying
        /// the location of this item (e.g.: MS SQL >> SERVER1 >> DABA1).;
        /// </summary>
        public List<TypeDescription> Categories { get; private set; }

        /// <summary>
        /// Gets or sets the number of leading categories that you can skip
        /// in order to save space.;
        /// </summary>
        public int SkipCategoriesHint { get; set; }

        /// <summary>
        /// Gets or sets whether the categories should be shown (the default).;
        /// </summary>
        public bool ShowCategoriesHint { get; set; }

        /// <summary>
        /// Gets or sets the separator that is used to separate the individual
        /// "category captions".;
        /// </summary>
        public string Separator { get; set; }

        /// <summary>
        /// Gets the full display caption of this object (that is the concatenation
        /// of everything that would be shown to the user).;
        /// </summary>
        public string FullCaption {
            get {
                if (!ShowCategoriesHint) return Caption;
                return GenerateFullCaption(SkipCategoriesHint);
            }
        }

        /// <summary>
        /// Generates the path, skipping the first categories.;
        /// </summary>
        public string GeneratePath(int skipCategories) {
            string r = "";
            int i = 0;
            foreach (var c in Categories) {
                i++;
                // Categories with an index below skipCategories, and categories with an empty
                // caption, are left out. With 3 categories and skip 1, only the 2nd and 3rd
                // appear.
                if (skipCategories <= i - 1 && !string.IsNullOrEmpty(c.Caption)) {
                    if (!string.IsNullOrEmpty(r)) r += Separator;
                    r += c.Caption;
                }
            }
            return r;
        }

        /// <summary>
        /// Generates the full caption.;
        /// </summary>
        public string GenerateFullCaption(int skipCategories) {
            var r = GeneratePath(skipCategories);

            // The separator is added only when a path exists, so having no categories gives just
            // the caption.
            if (!string.IsNullOrEmpty(r)) r += Separator;
            r += Caption;
            return r;
        }

        public override bool Equals(object obj) {
            if (!(obj is TypeDescription))
                return base.Equals(obj);
            // Only Caption and Name count toward equality; the icon and categories are ignored.
            // This matches GetHashCode.
            return Caption == ((TypeDescription)obj).Caption &&
                Name == ((TypeDescription)obj).Name;
        }

        public override int GetHashCode() {
            return (Name + Caption).GetHashCode();
        }

        public override string ToString() {
            return FullCaption;
        }
    }

    /// <summary>
    /// Provides a way to obtain a UITypeDescriptor for an object.;
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UITypeDescriptorAttribute : Attribute {
        public UITypeDescriptorAttribute(Type uiTypeDescriptorType) {
            UITypeDescriptorType = uiTypeDescriptorType;
        }

        /// <summary>
        /// Gets the type of the type descriptor.;
        /// </summary>
        public Type UITypeDescriptorType { get; private set; }

        /// <summary>
        /// Creates the type descriptor.;
        /// </summary>
        public UITypeDescriptor UITypeDescriptor {
            get {
                // Each read creates a new instance; the type needs a public parameterless
                // constructor.
                return (UITypeDescriptor)Activator.CreateInstance(UITypeDescriptorType);
            }
        }
    }
}
