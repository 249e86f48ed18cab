/*
 * Adapts a PunctiformStyleTemplate for a property grid: image source, symbol size, fill color and
 * opacity, replacement color, embedding, colorize mode and an optional border line. The image can
 * be edited either as its raw expression or as a single TransparentImage. That TransparentImage is
 * assembled from the literal image source, the replacement color, whether a border exists, the
 * embed flag and the colorize mode, and its setter splits it back into those parts.
 * IsAdaptableImage decides whether the friendly fill color and the border toggle are offered. The
 * border is exposed as a nested LineStyleTemplateSurrogate. It is cached per border template
 * instance, its change events are wired to subordinate_PropertyChanging and
 * subordinate_PropertyChanged, and its ShowFriendly flag follows this object's. Turning the border
 * off parks its template so that turning it on again restores the same settings.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing.Design;
using System.IO;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using Color = BriveVik.Drawing.Color;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates
{
    [DefaultResourceClass(typeof(StyleTemplatesResource))]
    class PunctiformStyleTemplateSurrogate : BaseStyleTemplateSurrogate
    {
        static PunctiformStyleTemplateSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(PunctiformStyleTemplateSurrogate));
        }

        public PunctiformStyleTemplateSurrogate(PunctiformStyleTemplate baseStyleTemplate, IServiceProvider serviceProvider) :
            base(baseStyleTemplate, serviceProvider)
        {
        }

        public PunctiformStyleTemplate PunctiformStyleTemplate
        {
            get { return (PunctiformStyleTemplate)Template; }
        }

        /// <summary>
        /// The border surrogate copies ShowFriendly only when it is created, so later changes have
        /// to be pushed to it here. If no border surrogate has been built yet, there is nothing to
        /// update.
        /// </summary>
        protected override void OnShowFriendlyChanged()
        {
            if (_borderStyleSurrogates != null)
            {
                _borderStyleSurrogates.ShowFriendly = ShowFriendly;
            }
            base.OnShowFriendlyChanged();
        }



        public bool ShowImageSourceFriendly
        {
            get
            {
                string image;

                // Both the image source and the replacement color must be literals for the
                // combined image editor to appear. The same out variable is reused and the parsed
                // values are never used.
                if (!ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(ImageSourceExpression, out image))
                {
                    return false;
                }

                if (!ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(ReplacementColorExpression, out image))
                {
                    return false;
                }

                return ShowFriendly;
            }
        }

        public bool ShowImageSourceUnfriendly
        {
            get { return !ShowImageSourceFriendly; }
        }


        [CategoryDarstellung]
        [PropertyImageSource(Condition = "ShowImageSourceUnfriendly")]
        [TypeConverter(typeof(StyleTemplateImageSourceExpressionConverter))]
        [Editor(typeof(StyleTemplateImageSourceExpressionEditor), typeof(LTTypeEditor))]
        public string ImageSourceExpression
        {
            get { return PunctiformStyleTemplate.ImageSourceExpressionObject.Expression; }
            set { ModifyExpression(PunctiformStyleTemplate.ImageSourceExpressionObject, value, "ImageSourceExpression"); }
        }





        [CategoryDarstellung]
        [PropertyImageSource(Condition = "ShowImageSourceFriendly")]
        [TypeConverter(typeof(ComponentModel.TypeConverters.StyleTemplateTransparentImageConverter))]
        [Editor(typeof(TransparentImageFlexiEditor), typeof(LTTypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public TransparentImage ImageAsTransparentImage
        {
            get
            {
                string image;

                // An image source that is not a literal yields null, leaving the combined image
                // editor without a value.
                if (!ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(ImageSourceExpression, out image))
                {
                    return null;
                }

                // No opacity expression is passed for the replacement color. BorderStyle here is
                // this class's surrogate property, so reading it can build and cache the border
                // surrogate as a side effect.
                TransparentImage result = PunctiformStyle.ToTransparentImage(image, Helper.GetColor(ReplacementColorExpression, null), BorderStyle != null, EmbedImage, ColorizeMode);


                return result;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }


                string image = PunctiformStyle.ToImageSource(value);
                // The image is turned into a source string and then into a literal expression,
                // which is the form ShowImageSourceFriendly and the getter can convert back.
                ImageSourceExpression = image.LiteralToExpression();

                Color replacementColor = value.TransparencyColor;

                // The opacity setter does nothing, so only the replacement color expression is
                // written and the image's transparency color carries no opacity.
                Helper.SetColor(replacementColor, x => ReplacementColorExpression = x, x => { });

                // EmbedImage and ColorizeMode are written directly to the template, without going
                // through ModifyExpression.
                EmbedImage = value.EmbedPicture;

                ColorizeMode = value.ColorizeMode;
            }
        }

        /// <summary>
        /// FillColor is the only kind that also accepts .emf files in IsAdaptableImage. Other gets
        /// no such extra case.
        /// </summary>
        public enum AdaptionType
        {
            FillColor = 0,
            Other = 1
        }

        /// <summary>
        /// The checks run in this order: a non-literal expression gives true, an empty literal
        /// gives false, a well-known symbol gives true, and an .emf file gives true for FillColor.
        /// Anything else depends on ColorizeMode being OnlyTransparent. For example, a literal
        /// "pin.EMF" lowercases to ".emf", so it gives true for FillColor. For Other it gives true
        /// only under OnlyTransparent, and a null ColorizeMode gives false.
        /// </summary>
        public bool IsAdaptableImage(AdaptionType adaptionType)
        {
            string image;

            if (!ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(ImageSourceExpression, out image))
            {
                return true;
            }

            if (string.IsNullOrEmpty(image))
            {
                return false;
            }

            string extension = Path.GetExtension(image).ToLowerInvariant();

            // Symbol recognition is given the whole image string, not the extension.
            if (WellKnownSymbolsExtensions.FromString(image) != WellKnownSymbols.None)
            {
                return true;
            }

            if (adaptionType == AdaptionType.FillColor && extension == ".emf")
            {
                return true;
            }

            return ColorizeMode == BriveVik.Common.Graphics.TransparentImage.ColorizeMode.OnlyTransparent;
        }


        [CategoryDarstellung]
        [PropertySymbolSize]
        [TypeConverter(typeof(ComponentModel.TypeConverters.StyleTemplateSymbolSizeExpressionConverter))]
        [Editor(typeof(ComponentModel.TypeEditors.StyleTemplateSymbolSizeExpressionEditor), typeof(LTTypeEditor))]
        public string SymbolSizeExpression
        {
            get { return PunctiformStyleTemplate.SymbolSizeExpressionObject.Expression; }
            set { ModifyExpression(PunctiformStyleTemplate.SymbolSizeExpressionObject, value, "SymbolSizeExpression"); }
        }





        public bool ShowFillColorFriendly
        {
            get
            {
                // The friendly fill editor needs an image adaptable to fill color, literal color
                // and opacity expressions, and ShowFriendly.
                if (!IsAdaptableImage(AdaptionType.FillColor))
                {
                    return false;
                }

                string color;

                if (!ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(FillColorExpression, out color))
                {
                    return false;
                }

                double opacity;

                if (!ComponentModel.TypeConverters.StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(FillOpacityExpression, out opacity))
                {
                    return false;
                }

                return ShowFriendly;
            }
        }



        public bool ShowFillColorUnfriendly
        {
            get
            {
                // In friendly mode with a non-adaptable image, both this and ShowFillColorFriendly
                // are false, so no fill property is shown at all. For example, with ShowFriendly
                // true and "a.png" with a null ColorizeMode, IsAdaptableImage is false and this
                // returns false. When ShowFriendly is false, ShowFillColorFriendly is false and
                // this returns true.
                if (ShowFriendly && !IsAdaptableImage(AdaptionType.FillColor))
                {
                    return false;
                }

                return !ShowFillColorFriendly;
            }
        }

        [CategoryDarstellung]
        [PropertyFill(Condition = "ShowFillColorUnfriendly")]
        [TypeConverter(typeof(ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>))]
        [Editor(typeof(ComponentModel.TypeEditors.StyleTemplateExpressionEditor), typeof(LTTypeEditor))]
        public string FillColorExpression
        {
            get { return PunctiformStyleTemplate.FillColorExpressionObject.Expression; }
            set { ModifyExpression(PunctiformStyleTemplate.FillColorExpressionObject, value, "FillColorExpression"); }
        }





        [CategoryDarstellung]
        [PropertyOpacity(Order = 301, Condition = "ShowFillColorUnfriendly")]
        [TypeConverter(typeof(ComponentModel.TypeConverters.StyleTemplateExpressionConverter<double>))]
        [Editor(typeof(ComponentModel.TypeEditors.StyleTemplateExpressionEditor), typeof(LTTypeEditor))]
        public string FillOpacityExpression
        {
            get { return PunctiformStyleTemplate.FillOpacityExpressionObject.Expression; }
            set { ModifyExpression(PunctiformStyleTemplate.FillOpacityExpressionObject, value, "FillOpacityExpression"); }
        }





        [CategoryDarstellung]
        [PropertyFill(Condition = "ShowFillColorFriendly")]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        [Editor(typeof(ColorAllowTransparencyDropDownEditor), typeof(LTTypeEditor))]
        public Color FillColor
        {
            // This works like StrokeColor in the line surrogate: one Color is built from the fill
            // color and fill opacity expressions, and one edit writes both.
            get { return Helper.GetColor(FillColorExpression, FillOpacityExpression); }

            set { Helper.SetColor(value, x => FillColorExpression = x, x => FillOpacityExpression = x); }
        }





        public bool ShowReplacementColor
        {
            // In friendly mode the replacement color is edited through ImageAsTransparentImage
            // instead.
            get { return !ShowFriendly; }
        }

        [CategoryDarstellung]
        [LTPropertyRes("ReplacementColor", Condition = "ShowReplacementColor", Order = 301)]
        [TypeConverter(typeof(ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>))]
        [Editor(typeof(ComponentModel.TypeEditors.StyleTemplateExpressionEditor), typeof(LTTypeEditor))]
        public string ReplacementColorExpression
        {
            get { return PunctiformStyleTemplate.ReplacementColorExpressionObject.Expression; }
            set { ModifyExpression(PunctiformStyleTemplate.ReplacementColorExpressionObject, value, "ReplacementColorExpression"); }
        }





        public bool EmbedImage
        {
            get { return PunctiformStyleTemplate.EmbedImage; }
            set { PunctiformStyleTemplate.EmbedImage = value; }
        }

        public ColorizeMode? ColorizeMode
        {
            get { return PunctiformStyleTemplate.ColorizeMode; }
            set { PunctiformStyleTemplate.ColorizeMode = value; }
        }




        public bool ShowEnableBorderStyle
        {
            // The toggle always stays visible once a border exists, so it can be switched off. It
            // is also shown in non-friendly mode and for images adaptable under
            // AdaptionType.Other, which does not include the .emf case.
            get { return EnableBorderStyle || !ShowFriendly || IsAdaptableImage(AdaptionType.Other); }
        }

        [CategoryFlaechenumring]
        [LTPropertyRes("FlaechenumringVerwenden", Order = 399, Condition = "ShowEnableBorderStyle")]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool EnableBorderStyle
        {
            get { return PunctiformStyleTemplate.BorderStyle != null; }
            set
            {
                if (!value)
                {
                    // Disabling moves the current border template into _parkedLineStyleTemplate
                    // rather than discarding it.
                    _parkedLineStyleTemplate = PunctiformStyleTemplate.BorderStyle;
                    PunctiformStyleTemplate.BorderStyle = null;
                }
                else
                {
                    if (_parkedLineStyleTemplate != null)
                    {
                        // Re-enabling restores the parked instance as it is, keeping the settings
                        // it had before it was turned off.
                        PunctiformStyleTemplate.BorderStyle = _parkedLineStyleTemplate;
                    }
                    else
                    {
                        // With nothing parked, a new border is created with the point template's
                        // Unit, a literal color string and width 1. These values are assigned
                        // directly to the expression objects, not through ModifyExpression.
                        LineStyleTemplate b = new LineStyleTemplate();

                        b.Unit = PunctiformStyleTemplate.Unit;
                        b.StrokeColorExpressionObject.Expression = "\"#000000\"";
                        b.StrokeWidthExpressionObject.Expression = "1";

                        PunctiformStyleTemplate.BorderStyle = b;
                    }
                }
            }
        }





        [CategoryFlaechenumring]
        [LtNestedObject(ApplyParentCategory = true)]
        public LineStyleTemplateSurrogate BorderStyle
        {
            get
            {
                if (PunctiformStyleTemplate.BorderStyle == null)
                {
                    return null;
                }
                // The cache is tied to the current BorderStyle instance. If the template is
                // swapped, for example when a parked border is restored, a new surrogate is built.
                if (_borderStyleSurrogates == null || _borderStyleSurrogateTemplate != PunctiformStyleTemplate.BorderStyle)
                {
                    // Handlers are removed from the previous surrogate before it is replaced, so
                    // it no longer forwards change events.
                    if (_borderStyleSurrogates != null)
                    {
                        _borderStyleSurrogates.PropertyChanging -= subordinate_PropertyChanging;
                        _borderStyleSurrogates.PropertyChanged -= subordinate_PropertyChanged;
                    }
                    _borderStyleSurrogateTemplate = PunctiformStyleTemplate.BorderStyle;
                    _borderStyleSurrogates = new LineStyleTemplateSurrogate(PunctiformStyleTemplate.BorderStyle, ServiceProvider);
                    // ShowFriendly is copied once here, and OnShowFriendlyChanged keeps it in step
                    // afterwards.
                    _borderStyleSurrogates.ShowFriendly = ShowFriendly;
                    _borderStyleSurrogates.PropertyChanging += subordinate_PropertyChanging;
                    _borderStyleSurrogates.PropertyChanged += subordinate_PropertyChanged;
                }

                // Both assertions check one expectation, because ShowLineCap returns
                // AllowEditJoinAndCap: a border template does not allow join or cap editing, so
                // the nested surrogate shows neither.
                TraceHelper.Assert(!PunctiformStyleTemplate.BorderStyle.AllowEditJoinAndCap, false);
                TraceHelper.Assert(!_borderStyleSurrogates.ShowLineCap, false);

                return _borderStyleSurrogates;
            }
        }
        /// <summary>
        /// Holds the border template while EnableBorderStyle is false, so it can be reused when the
        /// border is turned on again.
        /// </summary>
        LineStyleTemplate _parkedLineStyleTemplate;
        LineStyleTemplateSurrogate _borderStyleSurrogates;
        /// <summary>
        /// Records which border template _borderStyleSurrogates was built for, and the getter
        /// compares against it to detect a replaced template.
        /// </summary>
        LineStyleTemplate _borderStyleSurrogateTemplate;

        /// <summary>
        /// Returns true unconditionally for this template type.
        /// </summary>
        protected override bool ShowPrioritySetting()
        {
            return true;
        }
    }
}
