/*
 * Turns a point-symbol template into what drawing one symbol needs: a size, an image with colorize
 * mode and replacement color, a solid fill brush and an optional border pen. The base constructor
 * runs Eval first, and the constructor body then builds the border style and the element-selection
 * options. Image and Brush are built lazily on first read; the brush goes through the template's
 * brush cache when that cache is constant. Static helpers map image-source strings to
 * TransparentImage objects and back through the ImageManager instance, and move images between XML
 * and its cache. For each draw, the nested Renderer lends these values to a BasicPunctiformStyle
 * and then restores the draw args.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances.Internal;
using System;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Maps.Layout.Placement;
using static BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal.ImageManager;
using Helper = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances.Internal.Helper;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances
{
    class PunctiformStyle : BaseStyle, IPunctiformStyle, IElementSelectionOptionsProvider
    {
        /// <summary>
        /// Excluded from serialization; CreateRenderer builds it again when it is null.
        /// </summary>
        [NonSerialized]
        private Renderer _renderer;

        private TransparentImage _image;

        private GraphicsObjectCache<Brush> _brushCashe;
        private Brush _brush;

        private ElementSelectionOptions _pointVisibilityOptions;

        /// <summary>
        /// The initializer runs before the base constructor, so Eval overwrites this true with the
        /// template's EmbedImage.
        /// </summary>
        public bool EmbedImage { get; private set; } = true;

        public PunctiformStyle(PunctiformStyleTemplate template,
                               IStyleGeneratorScriptingContext scriptingContext)
            : base(template, scriptingContext)
        {
            if (template.BorderStyle != null)
            {
                // Set only after Eval has run. Image reads BorderStyle to decide hasBorder, so
                // Image gives the bordered result only after the constructor has finished. The
                // as-cast leaves this null when CreateStyle returns something that is not an
                // ILinearStyle.
                BorderStyle = template.BorderStyle.CreateStyle(scriptingContext) as ILinearStyle;
            }

            if (template.ElementSelectionOptions != null)
            {
                // Stays null when the template has no options; GetElementSelectionOptions returns
                // it as is.
                _pointVisibilityOptions = template.ElementSelectionOptions.CreateElementSelectionOptions(scriptingContext);
            }
        }

        protected override void Eval(BaseStyleTemplate template, IStyleGeneratorScriptingContext scriptingContext)
        {
            base.Eval(template, scriptingContext);
            var lst = (PunctiformStyleTemplate) template;
            Size =
                (float)
                lst.SymbolSizeExpressionObject.EvalOrDefault(scriptingContext, 12);
            ImageSource = lst.ImageSourceExpressionObject.Eval(scriptingContext);
            // No opacity expression is passed for the replacement color.
            ReplacementColor = Helper.ToColor(scriptingContext, lst.ReplacementColorExpressionObject, null);
            EmbedImage = lst.EmbedImage;
            ColorizeMode = lst.ColorizeMode;
            
            BrushColor = Helper.ToColor(scriptingContext, lst.FillColorExpressionObject, lst.FillOpacityExpressionObject);
            _brushCashe = lst.BrushCache;
        }

        #region IUnitDependantStyle Members

        public float Size { get; set; }

        #endregion

        #region IStyle Members

        public IPunctiformStyleRenderer CreateRenderer()
        {
            if (_renderer == null)
            {
                _renderer = new Renderer(this);
            }
            return _renderer;
        }

        #endregion

        public SizeF? OverrideSize { get; set; }

        public string ImageSource { get; private set; }

        public Color ReplacementColor { get; private set; }

        public ColorizeMode? ColorizeMode { get; private set; }

        private static ColorizeMode GetColorizeMode(ImageSourceInfo imageSourceInfo)
        {
            // Called only from ToTransparentImage, after EnsureImage has run for the same source
            // info. Metafile images get Metafile mode, and any other image gets Raster.
            var image = GlobalImageCache.GetImage(imageSourceInfo.ImageCacheKey);
            if (image is IMetafile)
            {
                return BriveVik.Common.Graphics.TransparentImage.ColorizeMode.Metafile;
            }
            return BriveVik.Common.Graphics.TransparentImage.ColorizeMode.Raster;
        }

        internal static TransparentImage ToTransparentImage(string imageSrc, Color replacementColor, bool hasBorder, bool embedImage, ColorizeMode? colorizeMode = null)
        {
            // A null or empty source yields no image, and callers get null rather than an
            // exception.
            if (string.IsNullOrEmpty(imageSrc))
            {
                return null;
            }

            // hasBorder is passed into resolution. A null result also yields no image.
            ImageSourceInfo imageSourceInfo = ImageManager.Instance.ResolveImageSource(imageSrc, hasBorder);
            if (imageSourceInfo == null)
            {
                return null;
            }
            ImageManager.Instance.EnsureImage(imageSourceInfo);
            // An explicit colorizeMode wins; otherwise the mode comes from the loaded image's
            // type. The image is stored under its cache key instead of the source string, and
            // ToImageSource maps that key back.
            var result = new TransparentImage
                             {
                                 ColorizeMode =
                                     colorizeMode?? GetColorizeMode(imageSourceInfo),
                                 TransparencyColor = replacementColor,
                                 EmbedPicture = embedImage,
                                 FileName = imageSourceInfo.ImageCacheKey,
                             };
            return result;
        }

        internal static string ToImageSource(TransparentImage image)
        {
            if (image == null)
            {
                return null;
            }
            // Asks the manager to convert the stored cache key back into a source string.
            var result = ImageManager.Instance.ToImageSource(image.FileName);
            
            return result;
        }

        public static void WriteImage(XmlWriter writer, string sImageSource, bool hasBorder)
        {
            // Each static image helper wraps the ImageManager instance in a new ImageSerializer
            // per call.
            var imageSerializer = new ImageSerializer(ImageManager.Instance);
            imageSerializer.WriteImage(writer, sImageSource, hasBorder);
        }

        internal static void ReadImageToImageCache(XmlReader reader)
        {
            var imageSerializer = new ImageSerializer(ImageManager.Instance);
            imageSerializer.ReadImageToImageCache(reader);
        }

        public TransparentImage Image
        {
            get
            {
                // Computed once, so later changes to ImageSource or BorderStyle do not reach an
                // image that is already built.
                if (_image != null)
                {
                    return _image;
                }
                var hasBorder = BorderStyle != null;
                _image = ToTransparentImage(
                    ImageSource,
                    ReplacementColor,
                    hasBorder,
                    EmbedImage,
                    ColorizeMode);
                return _image;
            }
        }

        private Color BrushColor { get; set; }

        public Brush Brush
        {
            get
            {
                if (_brush != null)
                {
                    return _brush;
                }

                // When IsConstant is false, the brush is built for this instance alone and never
                // stored in the cache.
                var tryCashe = _brushCashe.IsConstant();
                if (tryCashe)
                {
                    _brush = _brushCashe.GetGraphicsObject();
                    if (_brush != null)
                    {
                        return _brush;
                    }
                }

                // No fill pattern is involved here; the brush built is always a solid brush of
                // BrushColor.
                _brush = new SolidBrush(BrushColor);

                if (tryCashe)
                {
                    _brushCashe.StoreGraphicsObject(_brush);
                }

                return _brush;
            }
        }

        public ILinearStyle BorderStyle { get; set; }

        public Pen Pen
        {
            // Null when no border style was created.
            get { return BorderStyle?.Pen; }
        }

        #region IElementSelectionOptionsProvider Members

        ElementSelectionOptions IElementSelectionOptionsProvider.GetElementSelectionOptions()
        {
            return _pointVisibilityOptions;
        }

        #endregion

        protected class Renderer : IPunctiformStyleRenderer
        {
            public Renderer(PunctiformStyle ls)
            {
                Style = ls;
            }

            public PunctiformStyle Style { get; set; }

            public void DrawSymbol(PunctiformStyleDrawArgs e)
            {
                var punctiformStyle = new BasicPunctiformStyle
                                          {
                                              TransparentImage = Style.Image,
                                              Size = Style.Size,
                                              Brush = Style.Brush,
                                              Unit = Style.Unit
                                          };
                // The caller's outline and override size are saved so the finally block can put
                // them back after drawing.
                var outline = e.Outline;
                if (outline == null)
                {
                    // The border pen is filled in only when the caller supplied no outline, so a
                    // caller's outline takes precedence.
                    e.Outline = Style.Pen;
                }

                var overrideOutputSize = e.OverrideOutputSize;
                // A caller-given output size wins. Otherwise OverrideSize, given in the style's
                // unit, is converted one dimension at a time. For example, an OverrideSize of 4 by
                // 2 becomes SizeF(ToOutputSize(4, Unit), ToOutputSize(2, Unit)).
                if (e.OverrideOutputSize == null)
                {
                    if (Style.OverrideSize != null)
                    {
                        var w = e.StylingContext.ToOutputSize(Style.OverrideSize.Value.Width, Style.Unit);
                        var h = e.StylingContext.ToOutputSize(Style.OverrideSize.Value.Height, Style.Unit);
                        e.OverrideOutputSize = new SizeF(w, h);
                    }
                }

                if (punctiformStyle.TransparentImage != null)
                {
                    var backupTransparencyColor = punctiformStyle.TransparentImage.TransparencyColor;
                    // ReplacementColor is applied to the image before every draw.
                    punctiformStyle.TransparentImage.TransparencyColor = Style.ReplacementColor;
                }

                try
                {
                    var renderer = punctiformStyle.CreateRenderer();
                    renderer.DrawSymbol(e);
                }finally
                {
                    // Restores e even if drawing throws, so the same args can serve the next
                    // symbol without carrying over this style's outline or size.
                    e.Outline = outline;
                    e.OverrideOutputSize = overrideOutputSize;
                }
                

            }
        }
    }
}
