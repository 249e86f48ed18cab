/*
 * Holds the settings of a symbol style as scripting expressions and plain properties, creates a
 * PunctiformStyle from them per scripting context, and hands an edit surrogate to the editor. The
 * optional border is a LineStyleTemplate that this template owns while it is attached: it marks it
 * subordinate, subscribes to its change events and acts as its service provider. Every change
 * raised on this template re-copies the basic settings onto the border and drops the cached
 * brushes. ReadXml depends on its order: attributes first, then expression elements and base
 * elements, and the border last.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates;
using Helper = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal.Helper;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
    /// <summary>
    /// Symbol style: image source (a well known symbol name or an image), symbol size, fill colour
    /// and opacity, replacement colour for the image, and an optional border line style that is
    /// kept in step with this template's unit and scale range.
    /// </summary>
    internal class PunctiformStyleTemplate : BaseStyleTemplate
    {
        /// <summary>
        /// Subscribing to its own event means the border is re-synced after every raised change,
        /// including the assignment of BorderStyle itself.
        /// </summary>
        public PunctiformStyleTemplate()
        {
            // Keeps BorderStyle's unit and scale range in step after every change raised here.
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(PunctiformStyleTemplate_PropertyChanged);
            // The brush cache has to know its expressions before any brush is built, so this runs
            // during construction.
            InitCaches();
        }

        /// <summary>
        /// Bildquelle: Name eines bekannten Symbols oder Bild.
        /// </summary>
        internal StyleScriptingExpression<string> ImageSourceExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral<string>(WellKnownSymbols.Circle.ToString());

        /// <summary>
        /// Symbolgröße in der Einheit des Styles.
        /// </summary>
        internal StyleScriptingExpression<double> SymbolSizeExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral<double>(12);

        /// <summary>
        /// Fill colour as a colour string, "#000000" by default; together with the opacity below it
        /// is what the brush cache depends on.
        /// </summary>
        internal StyleScriptingExpression<string> FillColorExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral<string>("#000000");

        /// <summary>
        /// Fill opacity on the same 0..255 scale as the line opacity, fully opaque by default.
        /// </summary>
        internal StyleScriptingExpression<double> FillOpacityExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral<double>(255);

        /// <summary>
        /// Farbe, die im Bild ersetzt (transparent) wird.
        /// </summary>
        internal StyleScriptingExpression<string> ReplacementColorExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral<string>("#ffffff");

        /// <summary>
        /// True by default, so a new template stores its image with the document unless this is
        /// switched off.
        /// </summary>
        private bool _embedImage = true;

        /// <summary>
        /// Whether the image is stored with the document.
        /// </summary>
        public bool EmbedImage
        {
            get { return _embedImage; }
            set
            {
                // Assigning the current value raises no events, so re-reading an unchanged
                // attribute triggers no handlers.
                if (_embedImage == value)
                    return;
                RaisePropertyChangingEvent("EmbedImage");
                _embedImage = value;
                RaisePropertyChangedEvent("EmbedImage");
            }
        }

        /// <summary>
        /// Null is written to XML by leaving the attribute out, and ReadXml turns a missing
        /// attribute back into null.
        /// </summary>
        private ColorizeMode? _colorizeMode;

        /// <summary>
        /// How the image is coloured; null means it follows the image type.
        /// </summary>
        public ColorizeMode? ColorizeMode
        {
            get { return _colorizeMode; }
            set
            {
                if (_colorizeMode == value)
                    return;
                RaisePropertyChangingEvent("ColorizeMode");
                _colorizeMode = value;
                RaisePropertyChangedEvent("ColorizeMode");
            }
        }

        /// <summary>
        /// Null while the symbol has no border; WriteXml and the enumeration of external resources
        /// then skip it.
        /// </summary>
        private LineStyleTemplate _borderStyle;

        /// <summary>
        /// Umrandung des Symbols; kann null sein.
        /// </summary>
        public LineStyleTemplate BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                // This setter has no equality check, so every assignment raises both events, even
                // null over null or the same instance again.
                RaisePropertyChangingEvent("BorderStyle");
                if (_borderStyle != null)
                {
                    // Detaching the old border's handlers first means changes on a border that has
                    // been replaced no longer reach this template.
                    _borderStyle.PropertyChanging -= subordinate_PropertyChanging;
                    _borderStyle.PropertyChanged -= subordinate_PropertyChanged;
                    var oldSite = _borderStyle as BriveVik.Common.ComponentModel.IServiceProviderSite;
                    if (oldSite != null)
                    {
                        // The replaced border stops resolving services through this template.
                        oldSite.ServiceProvider = null;
                    }
                }
                _borderStyle = value;
                if (_borderStyle != null)
                {
                    // A border is accepted only in the same unit as this template, for example a
                    // point-based border on a point-based symbol.
                    if (Unit != _borderStyle.Unit)
                    {
                        throw new System.ComponentModel.InvalidEnumArgumentException("Der gesetzte untergeordnete Style muss die gleiche Einheit haben");
                    }
                    // Basic settings are copied and the border is marked subordinate and limited
                    // to colour, opacity, width and dash before any handler is attached, so this
                    // setup raises nothing here.
                    CopyBasicSettings(this, _borderStyle);
                    _borderStyle.IsSubordinate = true;
                    _borderStyle.AllowEditJoinAndCap = false;
                    _borderStyle.PropertyChanging += subordinate_PropertyChanging;
                    _borderStyle.PropertyChanged += subordinate_PropertyChanged;
                    var newSite = _borderStyle as BriveVik.Common.ComponentModel.IServiceProviderSite;
                    if (newSite != null)
                    {
                        // From here on the border resolves its services through this template.
                        newSite.ServiceProvider = this;
                    }
                }
                RaisePropertyChangedEvent("BorderStyle");
            }
        }

        void PunctiformStyleTemplate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BorderStyle != null)
            {
                // This runs after every change raised on this template, not only unit or scale
                // changes, so the border always mirrors the current basic settings.
                CopyBasicSettings(this, BorderStyle);
            }
        }

        protected override object InternalGetEditSurrogate(BriveVik.Maps.Layout.Styles.UI.EditSurrogateArgs editSurrogateArgs)
        {
            return new PunctiformStyleTemplateSurrogate(this, editSurrogateArgs.ServiceProvider);
        }

        protected override IStyle OnCreateStyle(IStyleGeneratorScriptingContext scriptingContext)
        {
            // Each call builds a new instance bound to the given scripting context.
            return new StyleInstances.PunctiformStyle(this, scriptingContext);
        }

        public override StyleTypes GetStyleType()
        {
            return StyleTypes.Symbol;
        }

        /// <summary>
        /// A symbol is always invisible if the base rule applies or its size is the literal 0.
        /// </summary>
        public override bool IsAlwaysInvisible()
        {
            if (base.IsAlwaysInvisible())
                return true;

            double size;
            // The size counts only when its expression converts to a literal; a literal 0 makes
            // the symbol invisible, while a literal 12 or a size taken from a field leaves it
            // possibly visible.
            if (StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(this.SymbolSizeExpressionObject.Expression, out size))
            {
                if (size == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The symbol size and the border are scaled.
        /// </summary>
        protected override void OnScaleStyle(float fakX, float fakY)
        {
            base.OnScaleStyle(fakX, fakY);
            // The border is scaled by the same factors through its own Scale, so its width changes
            // in step with the symbol size.
            this.SymbolSizeExpressionObject.Expression = Helper.GetScaledExpression(this.SymbolSizeExpressionObject.Expression, fakX, fakY);
            this.BorderStyle?.Scale(fakX, fakY);
        }

        protected override IEnumerable<BriveVik.Common.Interfaces.IExternalResource> InternalEnumerateExternalResources()
        {
            // Yields the base resources first and then the border's; without a border only the
            // base resources come back.
            foreach (var resource in base.InternalEnumerateExternalResources())
            {
                yield return resource;
            }
            BriveVik.Common.Interfaces.IExternalResourceDependent border = this.BorderStyle;
            if (border != null)
            {
                foreach (var resource in border.GetExternalResources())
                {
                    yield return resource;
                }
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("EmbedImage", this.EmbedImage);
            if (this.ColorizeMode.HasValue)
            {
                // Stored as the enum name, which ReadXml turns back with Enum.Parse.
                helper.WriteAttributeString("ColorizeMode", this.ColorizeMode.Value.ToString());
            }
            helper.WriteBaseClass(base.WriteXml);
            WriteExpression(helper, "ImageSourceExpressionObject", this.ImageSourceExpressionObject);
            WriteExpression(helper, "SymbolSizeExpressionObject", this.SymbolSizeExpressionObject);
            WriteExpression(helper, "FillColorExpressionObject", this.FillColorExpressionObject);
            WriteExpression(helper, "FillOpacityExpressionObject", this.FillOpacityExpressionObject);
            WriteExpression(helper, "ReplacementColorExpressionObject", this.ReplacementColorExpressionObject);
            if (BorderStyle != null)
            {
                // Written as a nested element only when a border exists, so a symbol without a
                // border produces no BorderStyle element.
                helper.Write("BorderStyle", (System.Xml.Serialization.IXmlSerializable)this.BorderStyle);
            }
        }

        public override void ReadXml(XmlReader reader)
        {
            // Change events stay suspended while reading, so the setters below do not re-sync the
            // border or drop caches on each single value.
            SuspendRaiseChanged();
            var helper = new LTXmlReaderHelper(reader);
            // The current value serves as the default when the attribute is missing.
            this.EmbedImage = helper.GetAttribute("EmbedImage", this.EmbedImage);
            var colorizeMode = helper.GetAttribute("ColorizeMode", (string)null);
            // Enum.Parse throws on a name that is not a member of ColorizeMode, so an unknown mode
            // stops the read.
            this.ColorizeMode = string.IsNullOrEmpty(colorizeMode) ? (ColorizeMode?)null : (ColorizeMode)Enum.Parse(typeof(ColorizeMode), colorizeMode);
            helper.AddCustomHandler("ImageSourceExpressionObject", this.ImageSourceExpressionObject.ReadXml);
            helper.AddCustomHandler("SymbolSizeExpressionObject", this.SymbolSizeExpressionObject.ReadXml);
            helper.AddCustomHandler("FillColorExpressionObject", this.FillColorExpressionObject.ReadXml);
            helper.AddCustomHandler("FillOpacityExpressionObject", this.FillOpacityExpressionObject.ReadXml);
            helper.AddCustomHandler("ReplacementColorExpressionObject", this.ReplacementColorExpressionObject.ReadXml);
            helper.ReadElements(base.ReadXml);
            // Assigned after the base elements, so the unit read by the base is already set when
            // the setter checks that the units match.
            BorderStyle = helper.Read("BorderStyle", (System.Xml.Serialization.IXmlSerializable)this.BorderStyle) as LineStyleTemplate;
            ResumeRaiseChanged();
            // Cached brushes are dropped explicitly after reading, apart from the change events
            // suspended during it.
            BrushCache.Invalidate();
        }

        /// <summary>
        /// Only fill colour and opacity are listed, so changes to image source, size or replacement
        /// colour are not among the expressions this cache depends on.
        /// </summary>
        private void InitCaches()
        {
            BrushCache.EnumerateUsedExpressions = () => {
                return new IScriptingExpression[] {
                    FillColorExpressionObject,
                    FillOpacityExpressionObject,
                };
            };
        }

        /// <summary>
        /// Every property change on this template drops all cached brushes, whatever the property
        /// was.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            BrushCache.Invalidate();
        }

        /// <summary>
        /// Each template instance has its own cache.
        /// </summary>
        internal GraphicsObjectCache<Brush> BrushCache { get; private set; } = new GraphicsObjectCache<Brush>();
    }
}
