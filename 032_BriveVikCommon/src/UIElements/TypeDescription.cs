/*
 * TypeDescription describes an item for display: a caption, a name, optional parent categories and
 * an icon from an IIconProvider. It builds a caption path from the categories, caches the last
 * icon it produced, and either draws itself or lets a CustomPaint handler do so.
 * UITypeDescriptorAttribute links a class to the descriptor type that builds such descriptions.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BriveVik.Common.UIElements
{
    [DebuggerDisplay("TypeDescription: Caption={Caption}, Categories={Categories.Count}")]
    public sealed class TypeDescription : IIconProvider
    {
        public static bool UseCompatibleTextRendering { get; set; } = true;

        /// <summary>
        /// Holds the last icon together with the size and background colour it was made for, so
        /// repeated requests with the same arguments reuse it.
        /// </summary>
        private System.Tuple<IImage, Size, Color> _CachedImage;

        public TypeDescription()
        {
            Categories = new List<TypeDescription>();
            Separator = " • ";
            ShowCategoriesHint = true;
        }

        public TypeDescription(string caption, IImage icon) : this()
        {
            Caption = caption;
            // PreferredImageSize is not set here, and Draw and FitsBounds leave out the icon while
            // its width or height is not positive.
            IconProvider = new StaticImageIconProvider(icon);

        }

        public TypeDescription(string caption, IIconProvider iconProvider, Size preferredImageSize) : this()
        {
            Caption = caption;
            IconProvider = iconProvider;
            PreferredImageSize = preferredImageSize;
        }

        public string Name { get; set; }

        public string Caption { get; set; }

        public string ToolTipText { get; set; }

        public IImage GetIcon(IconProviderArgs args)
        {
            // The cache is rebuilt whenever the requested size or background colour differs from
            // the cached pair; other IconProviderArgs fields are not compared.
            if (_CachedImage == null || _CachedImage.Item2 != args.Size || _CachedImage.Item3 != args.BackColor)
            {
                try
                {
                    // With no IconProvider, null is cached as the icon.
                    _CachedImage = new System.Tuple<IImage, Size, Color>(IconProvider?.GetIcon(args), args.Size, args.BackColor);
                }
                catch
                {
                    try
                    {
                        // The error image is returned without being cached, so the next call asks
                        // the provider again.
                        return XamlImageCache.Instance.GetBitmap("error-image", BriveVik.Common.Graphics.Properties.Resources.error_image, args.Size, args.BackColor);
                    }
                    catch
                    {
                        // If even the error image cannot be loaded, the caller gets null.
                        return null;
                    }
                }

            }

            return _CachedImage.Item1;
        }

        public IIconProvider IconProvider { get; private set; }

        public Size PreferredImageSize { get; private set; }

        public void SetIconProvider(IIconProvider iconProvider, Size preferredImageSize)
        {
            IconProvider = iconProvider;
            PreferredImageSize = preferredImageSize;
            // Dropping the cache makes the next GetIcon ask the new provider.
            _CachedImage = null;
        }

        public CustomPaintDelegate CustomPaint { get; set; }

        public CustomPaintMeasureDelegate CustomPaintMeasure { get; set; }

        public object CustomPaintContext { get; set; }

        public List<TypeDescription> Categories { get; private set; }

        public int SkipCategoriesHint { get; set; }

        public bool ShowCategoriesHint { get; set; }

        public string Separator { get; set; }

        public string FullCaption
        {
            get
            {
                if (!ShowCategoriesHint)
                {
                    return Caption;
                }
                else
                {
                    return GenerateFullCaption(SkipCategoriesHint);
                }
            }
        }

        /// <summary>
        /// Categories at index skipCategories or later are joined with Separator, and empty
        /// captions are left out without adding a separator. For example, categories "A", "", "C"
        /// with skipCategories 1 give "C"; with 0 or less they give "A • C".
        /// </summary>
        public string GeneratePath(int skipCategories)
        {
            var fullCaption = "";
            int pos = 0;
            foreach (var cat in Categories)
            {
                pos++;
                if (skipCategories <= pos - 1)
                {
                    if (!string.IsNullOrEmpty(cat.Caption))
                    {
                        if (!string.IsNullOrEmpty(fullCaption))
                        {
                            fullCaption += Separator;
                        }

                        fullCaption += cat.Caption;
                    }
                }
            }

            return fullCaption;
        }

        public string GenerateFullCaption(int skipCategories)
        {
            var fullCaption = GeneratePath(skipCategories);

            // The separator is added only when there is a path, so with no visible categories the
            // result is just Caption.
            if (!string.IsNullOrEmpty(fullCaption))
            {
                fullCaption += Separator;
            }

            fullCaption += Caption;

            return fullCaption;
        }

        public override bool Equals(object obj)
        {
            // Non-TypeDescription objects fall back to the inherited comparison, which is
            // reference equality.
            if (!(obj is TypeDescription))
            {
                return base.Equals(obj);
            }
            else
            {
                var other = (TypeDescription)obj;
                // Only Caption and Name are compared; icons, categories and the separator do not
                // affect equality.
                return Caption == other.Caption && Name == other.Name;
            }
        }

        public override int GetHashCode()
        {
            // Equal Name and Caption always give the same concatenated string, which keeps the
            // hash consistent with Equals.
            return (Name + Caption).GetHashCode();
        }

        public override string ToString()
        {
            return FullCaption;
        }

        /// <summary>
        /// Space between the icon and the caption.
        /// </summary>
        private const float IconTextGap = 2f;

        /// <summary>
        /// Draws the description into args.Bounds: a CustomPaint handler that returns true has
        /// drawn it; otherwise the icon (PreferredImageSize, vertically centred at the left) and
        /// the full caption after it, cut off with an ellipsis where it does not fit.
        /// </summary>
        public void Draw(DrawTypeDescriptionArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            // A handler that returns false still gets the default drawing afterwards.
            if (CustomPaint != null && CustomPaint(this, CustomPaintContext, args))
                return;

            RectangleF bounds = args.Bounds;
            float x = bounds.Left;
            if (IconProvider != null && PreferredImageSize.Width > 0 && PreferredImageSize.Height > 0)
            {
                // Unlike GetIconProviderArgs, this dereferences args.Graphics directly, so Draw
                // needs a non-null Graphics.
                IImage icon = GetIcon(new IconProviderArgs(PreferredImageSize, args.BackColor, args.Graphics.DrawingFactory));
                if (icon != null)
                {
                    // Centres the icon vertically: with a bounds height of 20 and an icon height
                    // of 16, it starts 2 below the top.
                    args.Graphics.DrawImage(icon, new RectangleF(x, bounds.Top + (bounds.Height - PreferredImageSize.Height) / 2f,
                        PreferredImageSize.Width, PreferredImageSize.Height));
                }
                // The icon slot is reserved even when the provider returned null, so the text
                // starts at the same place.
                x += PreferredImageSize.Width + IconTextGap;
            }

            // When the icon is wider than the bounds, the text width is clamped to 0 instead of
            // going negative.
            var textBounds = new RectangleF(x, bounds.Top, Math.Max(0f, bounds.Right - x), bounds.Height);
            using (var sf = new StringFormat(StringFormatFlags.NoWrap))
            {
                sf.LineAlignment = StringAlignment.Center;
                sf.Trimming = StringTrimming.EllipsisCharacter;
                args.Graphics.DrawString(FullCaption ?? string.Empty, args.Font, args.Brush, textBounds, sf);
            }
        }

        /// <summary>
        /// Whether icon and full caption fit into bounds without being cut off.
        /// </summary>
        public bool FitsBounds(IGraphics g, Font font, RectangleF bounds)
        {
            float width = 0f;
            if (IconProvider != null && PreferredImageSize.Width > 0 && PreferredImageSize.Height > 0)
            {
                // This uses the same icon condition and gap as Draw, so the measurement matches
                // the drawn layout. A CustomPaint handler is not taken into account.
                width += PreferredImageSize.Width + IconTextGap;
            }
            SizeF text = g.MeasureString(FullCaption ?? string.Empty, font);
            width += text.Width;
            // For example, with a 16-wide icon and a 50-wide caption the total is 68, which fits
            // only in bounds at least 68 wide.
            return width <= bounds.Width && text.Height <= bounds.Height;
        }
    }


    [AttributeUsage(AttributeTargets.Class)]
    public class UITypeDescriptorAttribute : Attribute
    {
        public UITypeDescriptorAttribute(Type uiTypeDescriptorType)
        {
            UITypeDescriptorType = uiTypeDescriptorType;
        }

        public Type UITypeDescriptorType { get; private set; }

        /// <summary>
        /// Every read creates a new instance, so the type needs a public parameterless constructor,
        /// and the cast fails if it is not a UITypeDescriptor.
        /// </summary>
        public UITypeDescriptor UITypeDescriptor => (UITypeDescriptor)Activator.CreateInstance(UITypeDescriptorType);
    }
}
