/*
 * Defines a text label style template: scriptable expressions for font, colour, halo and
 * alignment, plus an optional background symbol and three sets of label placement options, all
 * kept as child objects. Change events from the child objects are raised again on this template.
 * Its own change handler copies basic settings to the background symbol, passes a unit change to
 * the placement options, and invalidates the font and brush caches. XML reading runs with change
 * notification suspended, and ends by re-attaching the placement options and aligning their units.
 * TextStyle instances are created from the template with a scripting context, and a
 * ScriptingManager is created on first access.
 */
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates;
using BriveVik.Maps.Layout.Styles.UI;
using System.Collections.Generic;
using System.Xml;
using Helper = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal.Helper;
using System;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
    /// <summary>
    /// Every style expression starts as a literal: Arial, size 0, regular, centred both ways, black
    /// text, white halo of width 0, and both opacities at 255.0. IsAlwaysInvisible reads the font
    /// opacity on that same scale, where 0.0 means the text cannot be seen.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S3263:Static fields should appear in the order they must be initialized", Justification = "<Ausstehend>")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S3604:Member initializer values should not be redundant", Justification = "<Ausstehend>")]
    internal class TextStyleTemplate : BaseStyleTemplate
    {
        internal StyleScriptingExpression<string> FontNameExpressionObject { get; private set; } =  StyleScriptingExpressionExtensions.CreateForLiteral("Arial");
        internal StyleScriptingExpression<double> FontSizeExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral(0.0);
        internal ScriptingEnumExpression<FontStyle> FontStyleExpressionObject { get; private set; } = ScriptingEnumExpressionExtensions.CreateForLiteral(FontStyle.Regular);
        internal ScriptingEnumExpression<StringAlignment> HorizontalAlignmentExpressionObject { get; private set; } = ScriptingEnumExpressionExtensions.CreateForLiteral(StringAlignment.Center);
        internal ScriptingEnumExpression<StringAlignment> VerticalAlignmentExpressionObject { get; private set; }= ScriptingEnumExpressionExtensions.CreateForLiteral(StringAlignment.Center);
        internal StyleScriptingExpression<string> FontColorExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral("#000000");
        internal StyleScriptingExpression<double> FontOpacityExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral(255.0);
        internal StyleScriptingExpression<string> HaloColorExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral("#ffffff");
        internal StyleScriptingExpression<double> HaloOpacityExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral(255.0);
        internal StyleScriptingExpression<double> HaloWidthExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral(0.0);

        /// <summary>
        /// Kept as a string and passed through as set, with no parsing here.
        /// </summary>
        private string _taggedTextContentExpression;
        private PunctiformStyleTemplate _backgroundSymbol;
		/// <summary>
		/// Written and read as an enum value in the XML; it defaults to AdaptToText.
		/// </summary>
		private BackgroundSymbolResizeOptions _backgroundSymbolResizeOptions = BackgroundSymbolResizeOptions.AdaptToText;
		private float _backgroundSymbolMargin;
        /// <summary>
        /// The three placement option templates exist from construction on, but ReadXml and the
        /// setters can leave any of them null. Code that uses them goes through
        /// GetLabelPlacementOptionsTemplates, which skips null entries.
        /// </summary>
        private LinearLabelPlacementOptionsTemplate _linearAutoplacementOptions = new LinearLabelPlacementOptionsTemplate();
        private ArealLabelPlacementOptionsTemplate _arealAutoplacementOptions = new ArealLabelPlacementOptionsTemplate();
        private PointLabelAutoplacementOptionsTemplate _pointLabelAutoplacementOptions = new PointLabelAutoplacementOptionsTemplate();

        /// <summary>
        /// Each cache is told which expressions it depends on in InitCaches; the change handlers
        /// clear both caches.
        /// </summary>
        internal GraphicsObjectCache<Font> FontCache {get;private set;} = new GraphicsObjectCache<Font>();
        internal GraphicsObjectCache<Brush> BrushCache {get;private set;} = new GraphicsObjectCache<Brush>();

        /// <summary>
        /// The handler for its own PropertyChanged is subscribed first, then the placement option
        /// templates made by the field initialisers, so their changes are raised on this template
        /// too.
        /// </summary>
        public TextStyleTemplate()
        {
            PropertyChanged += TextStyleTemplate_PropertyChanged;

            foreach (LabelPlacementOptionsBaseTemplate subordinate in GetLabelPlacementOptionsTemplates())
            {
                subordinate.PropertyChanging += subordinate_PropertyChanging;
                subordinate.PropertyChanged += subordinate_PropertyChanged;
            }

            // InitCaches must run after the field initialisers, because its delegates read the
            // expression properties.
            this.InitCaches();
        }

        /// <summary>
        /// The surrogate gets this template and the service provider from the arguments, for
        /// editing.
        /// </summary>
        protected override object InternalGetEditSurrogate(EditSurrogateArgs editSurrogateArgs)
		{
            return new TextStyleTemplateSurrogate(this, editSurrogateArgs.ServiceProvider);
		}

		#region Öffentliche Eigenschaften

		/// <summary>
		/// The setter raises PropertyChanging and PropertyChanged around the assignment, as the
		/// other setters here do, even when the value stays the same.
		/// </summary>
		public string TaggedTextContentExpression {
            get { return _taggedTextContentExpression; }
            set {
                RaisePropertyChangingEvent("TaggedTextContentExpression");
                _taggedTextContentExpression = value;
                RaisePropertyChangedEvent("TaggedTextContentExpression");
            }
        }

		/// <summary>
		/// Only a symbol with the same Unit as this template is accepted, and the check comes
		/// before the Changing event. A mismatch throws InvalidEnumArgumentException and leaves the
		/// old symbol in place. Null is allowed and removes the symbol.
		/// </summary>
		public PunctiformStyleTemplate BackgroundSymbol {
            get { return _backgroundSymbol; }
            set {
                if (value != null && Unit != value.Unit) throw new System.ComponentModel.InvalidEnumArgumentException("Der gesetzte untergeordnete Style muss die gleiche Einheit haben");
                RaisePropertyChangingEvent("BackgroundSymbol");
                // The outgoing symbol loses its event handlers and its service provider link, so
                // it no longer passes changes up or resolves services through this template.
                if (_backgroundSymbol != null)
                {
                    _backgroundSymbol.PropertyChanged -= this.backgroundSymbol_PropertyChanged;
                    _backgroundSymbol.PropertyChanging -= this.backgroundSymbol_PropertyChanging;
                    var serviceProviderSite = _backgroundSymbol as BriveVik.Common.ComponentModel.IServiceProviderSite;
                    if (serviceProviderSite != null) serviceProviderSite.ServiceProvider = null;
                }
                _backgroundSymbol = value;
                if (_backgroundSymbol != null)
                {
                    // The new symbol is marked as subordinate and gets this template as its
                    // service provider, so it resolves services through its owner.
                    _backgroundSymbol.IsSubordinate = true;
                    _backgroundSymbol.PropertyChanged += this.backgroundSymbol_PropertyChanged;
                    _backgroundSymbol.PropertyChanging += this.backgroundSymbol_PropertyChanging;
                    var serviceProviderSite = _backgroundSymbol as BriveVik.Common.ComponentModel.IServiceProviderSite;
                    if (serviceProviderSite != null) serviceProviderSite.ServiceProvider = this;
                }
                RaisePropertyChangedEvent("BackgroundSymbol");
            }
        }

        /// <summary>
        /// Any property change on the background symbol is raised here as a change of
        /// BackgroundSymbol as a whole, so listeners only need to watch this template.
        /// </summary>
        void backgroundSymbol_PropertyChanging(object sender, System.ComponentModel.PropertyChangingEventArgs e)
        {
            RaisePropertyChangingEvent("BackgroundSymbol");
        }

        void backgroundSymbol_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChangedEvent("BackgroundSymbol");
        }

        public BackgroundSymbolResizeOptions BackgroundSymbolResizeOptions
        {
            get { return _backgroundSymbolResizeOptions; }
            set
            {
                RaisePropertyChangingEvent("BackgroundSymbolResizeOptions");
                _backgroundSymbolResizeOptions = value;
                RaisePropertyChangedEvent("BackgroundSymbolResizeOptions");
            }
        }

        /// <summary>
        /// The margin goes to the XML as an attribute; nothing shown here checks its range.
        /// </summary>
        public float BackgroundSymbolMargin
        {
            get { return _backgroundSymbolMargin; }
            set
            {
                RaisePropertyChangingEvent("BackgroundSymbolMargin");
                _backgroundSymbolMargin = value;
                RaisePropertyChangedEvent("BackgroundSymbolMargin");
            }
        }


        /// <summary>
        /// The three placement option setters all follow the same order: Changing event, detach the
        /// old value, store the new one, attach it (which also sets its Unit), then the Changed
        /// event. Null is accepted.
        /// </summary>
        public LinearLabelPlacementOptionsTemplate LinearLabelPlacementOptions {
            get { return _linearAutoplacementOptions; }
            set
            {
                RaisePropertyChangingEvent("LinearLabelPlacementOptions");
                DetachPlacementOptions(_linearAutoplacementOptions);
                _linearAutoplacementOptions = value;
                AttachPlacementOptions(_linearAutoplacementOptions);
                RaisePropertyChangedEvent("LinearLabelPlacementOptions");
            }
        }

        public ArealLabelPlacementOptionsTemplate ArealLabelPlacementOptions {
            get { return _arealAutoplacementOptions; }
            set
            {
                RaisePropertyChangingEvent("ArealLabelPlacementOptions");
                DetachPlacementOptions(_arealAutoplacementOptions);
                _arealAutoplacementOptions = value;
                AttachPlacementOptions(_arealAutoplacementOptions);
                RaisePropertyChangedEvent("ArealLabelPlacementOptions");
            }
        }

        public PointLabelAutoplacementOptionsTemplate PointLabelAutoplacementOptions {
            get { return _pointLabelAutoplacementOptions; }
            set
            {
                RaisePropertyChangingEvent("PointLabelAutoplacementOptions");
                DetachPlacementOptions(_pointLabelAutoplacementOptions);
                _pointLabelAutoplacementOptions = value;
                AttachPlacementOptions(_pointLabelAutoplacementOptions);
                RaisePropertyChangedEvent("PointLabelAutoplacementOptions");
            }
        }

        /// <summary>
        /// An iterator, so each enumeration reads the fields as they are at that moment. Order is
        /// linear, areal, point, and null entries are skipped.
        /// </summary>
        private IEnumerable<LabelPlacementOptionsBaseTemplate> GetLabelPlacementOptionsTemplates()
        {
            if (_linearAutoplacementOptions != null) yield return _linearAutoplacementOptions;
            if (_arealAutoplacementOptions != null) yield return _arealAutoplacementOptions;
            if (_pointLabelAutoplacementOptions != null) yield return _pointLabelAutoplacementOptions;
        }

        private void DetachPlacementOptions(LabelPlacementOptionsBaseTemplate options)
        {
            if (options == null) return;
            options.PropertyChanging -= subordinate_PropertyChanging;
            options.PropertyChanged -= subordinate_PropertyChanged;
        }

        /// <summary>
        /// Detaching before attaching keeps each handler subscribed only once, even when the same
        /// object is attached twice. Attaching also sets the child's Unit to this template's Unit.
        /// </summary>
        private void AttachPlacementOptions(LabelPlacementOptionsBaseTemplate options)
        {
            if (options == null) return;
            options.Unit = Unit;
            DetachPlacementOptions(options);
            options.PropertyChanging += subordinate_PropertyChanging;
            options.PropertyChanged += subordinate_PropertyChanged;
        }
        #endregion

        /// <summary>
        /// Runs on every property change of this template. Whatever the property, basic settings go
        /// to the background symbol again, and both caches are cleared.
        /// </summary>
        void TextStyleTemplate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_backgroundSymbol != null) BaseStyleTemplate.CopyBasicSettings(this, _backgroundSymbol);
            if (e.PropertyName == "Unit")
            {
                // Only a Unit change is passed down to the placement options; for any other
                // property they are left alone.
                GetLabelPlacementOptionsTemplates().Foreach(_tmpl => { _tmpl.Unit = Unit; });
            }
            this.FontCache.Invalidate();
            this.BrushCache.Invalidate();
        }

        /// <summary>
        /// Sets this template's Unit on every placement option template that is present and on
        /// ElementSelectionOptions when it is not null. The background symbol is not touched here.
        /// </summary>
        public void ApplyUnitsForChildObjects()
        {
            GetLabelPlacementOptionsTemplates().Foreach(_tmpl =>
            {
                _tmpl.Unit = Unit;
            });

            if (this.ElementSelectionOptions != null) this.ElementSelectionOptions.Unit = this.Unit;
        }

        protected override IStyle OnCreateStyle(IStyleGeneratorScriptingContext scriptingContext)
        {
            return new TextStyle(this, scriptingContext);
        }

        public override StyleTypes GetStyleType()
        {
            return StyleTypes.Text;
        }

        /// <summary>
        /// True when the base already says so, or when the font opacity expression is the literal
        /// 0.0. If the expression is not a plain literal, its value cannot be known here and the
        /// result is false.
        /// </summary>
        public override bool IsAlwaysInvisible()
        {
            if(base.IsAlwaysInvisible()) return true;

            double fontOpacity;
            if(ComponentModel.TypeConverters.StyleTemplateExpressionConverter< double>.TryExpressionToLiteral(this.FontOpacityExpressionObject.Expression, out fontOpacity))
            {
                if (fontOpacity == 0.0) return true;
            }

            return false;
        }


        /// <summary>
        /// Only the size-like values are scaled: font size and halo width expressions, and every
        /// placement option template. Font name, colours, opacities and alignments stay as they
        /// are.
        /// </summary>
        protected override void OnScaleStyle(float fakX, float fakY)
        {
            base.OnScaleStyle(fakX, fakY);
            this.FontSizeExpressionObject.Expression = Helper.GetScaledExpression(this.FontSizeExpressionObject.Expression, fakX, fakY);
            this.HaloWidthExpressionObject.Expression = Helper.GetScaledExpression(this.HaloWidthExpressionObject.Expression, fakX, fakY);
            GetLabelPlacementOptionsTemplates().Foreach(_tmpl => _tmpl.Scale(fakX, fakY));
        }

        /// <summary>
        /// The attributes come first, since an XmlWriter needs them before any child element. After
        /// the base class, each expression is written as its own element, then the three placement
        /// option sets. A BackgroundSymbol element is written only when a symbol exists, and
        /// ReadXml treats a missing element as no symbol.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            var helper = new Common.Xml.LTXmlWriterHelper(writer);
            helper.WriteAttributeString("TaggedTextContentExpression", this.TaggedTextContentExpression);
            helper.WriteEnumValue<BackgroundSymbolResizeOptions>("BackgroundSymbolResizeOptions", BackgroundSymbolResizeOptions);
            helper.WriteAttributeString("BackgroundSymbolMargin", this.BackgroundSymbolMargin);
            helper.WriteBaseClass(base.WriteXml);

            WriteExpression(helper, "FontNameExpressionObject", this.FontNameExpressionObject);
            WriteExpression(helper, "FontSizeExpressionObject", this.FontSizeExpressionObject);
            WriteExpression(helper, "FontStyleExpressionObject", this.FontStyleExpressionObject);
            WriteExpression(helper, "FontColorExpressionObject", this.FontColorExpressionObject);
            WriteExpression(helper, "FontOpacityExpressionObject", this.FontOpacityExpressionObject);
            WriteExpression(helper, "HaloColorExpressionObject", this.HaloColorExpressionObject);
            WriteExpression(helper, "HaloOpacityExpressionObject", this.HaloOpacityExpressionObject);
            WriteExpression(helper, "HaloWidthExpressionObject", this.HaloWidthExpressionObject);
            WriteExpression(helper, "HorizontalAlignmentExpressionObject", this.HorizontalAlignmentExpressionObject);
            WriteExpression(helper, "VerticalAlignmentExpressionObject", this.VerticalAlignmentExpressionObject);

            Helper.WriteWithoutType(helper, "LinearLabelPlacementOptions", this.LinearLabelPlacementOptions);
            Helper.WriteWithoutType(helper, "PointLabelAutoplacementOptions", this.PointLabelAutoplacementOptions);
            Helper.WriteWithoutType(helper, "ArealLabelPlacementOptions", this.ArealLabelPlacementOptions);

            if (this.BackgroundSymbol != null)
            {
                helper.Write("BackgroundSymbol", this.BackgroundSymbol);
            }
        }


        /// <summary>
        /// The whole read runs with change notification suspended, so each setter below does not
        /// invalidate caches or copy settings one by one. The finally block restores event wiring
        /// and resumes notification even when reading throws.
        /// </summary>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            this.SuspendRaiseChanged();
            try
            {
            BriveVik.Common.Xml.LTXmlReaderHelper helper = new Common.Xml.LTXmlReaderHelper(reader);

            // Each attribute falls back to the value already held when it is missing from the XML.
            this.TaggedTextContentExpression = helper.GetAttribute("TaggedTextContentExpression", this.TaggedTextContentExpression);
            BackgroundSymbolResizeOptions = helper.GetEnumValue("BackgroundSymbolResizeOptions", BackgroundSymbolResizeOptions);
            this.BackgroundSymbolMargin = helper.GetAttribute("BackgroundSymbolMargin", this.BackgroundSymbolMargin);

            // Each handler is linked to an element name. Its expression object reads that element
            // itself, so the existing objects are kept and filled in, not replaced.
            helper.AddCustomHandler("FontNameExpressionObject", this.FontNameExpressionObject.ReadXml);
            helper.AddCustomHandler("FontSizeExpressionObject", this.FontSizeExpressionObject.ReadXml);
            helper.AddCustomHandler("FontStyleExpressionObject", this.FontStyleExpressionObject.ReadXml);
            helper.AddCustomHandler("FontColorExpressionObject", this.FontColorExpressionObject.ReadXml);
            helper.AddCustomHandler("FontOpacityExpressionObject", this.FontOpacityExpressionObject.ReadXml);
            helper.AddCustomHandler("HaloColorExpressionObject", this.HaloColorExpressionObject.ReadXml);
            helper.AddCustomHandler("HaloOpacityExpressionObject", this.HaloOpacityExpressionObject.ReadXml);
            helper.AddCustomHandler("HaloWidthExpressionObject", this.HaloWidthExpressionObject.ReadXml);
            helper.AddCustomHandler("HorizontalAlignmentExpressionObject", this.HorizontalAlignmentExpressionObject.ReadXml);
            helper.AddCustomHandler("VerticalAlignmentExpressionObject", this.VerticalAlignmentExpressionObject.ReadXml);

            // Handlers are removed before the placement options are cleared, so the old objects
            // stop reporting changes here.
            foreach (LabelPlacementOptionsBaseTemplate subordinate in GetLabelPlacementOptionsTemplates())
            {
                subordinate.PropertyChanging -= subordinate_PropertyChanging;
                subordinate.PropertyChanged -= subordinate_PropertyChanged;
            }

            // Each set of placement options is first set to null and only created again if its
            // element is found. If the element is missing, the property stays null after reading.
            this.LinearLabelPlacementOptions = null;
            // The new object is given to the setter first, which attaches it and sets its Unit.
            // After that it reads its XML, which may change that Unit again; the finally block
            // deals with that case.
            helper.AddCustomHandler("LinearLabelPlacementOptions", (_rdr) => { this.LinearLabelPlacementOptions = new LinearLabelPlacementOptionsTemplate();this.LinearLabelPlacementOptions.ReadXml(_rdr); });
            this.PointLabelAutoplacementOptions = null;
            helper.AddCustomHandler("PointLabelAutoplacementOptions", (_rdr) => { this.PointLabelAutoplacementOptions = new PointLabelAutoplacementOptionsTemplate(); this.PointLabelAutoplacementOptions.ReadXml(_rdr); });
            this.ArealLabelPlacementOptions = null;
            helper.AddCustomHandler("ArealLabelPlacementOptions", (_rdr) => { this.ArealLabelPlacementOptions = new ArealLabelPlacementOptionsTemplate(); this.ArealLabelPlacementOptions.ReadXml(_rdr); });

            // The handlers registered above run when ReadElements reaches their elements;
            // base.ReadXml is passed along to it.
            helper.ReadElements(base.ReadXml);
            // This setter runs the unit check and hooks up events. A stored background symbol
            // whose unit differs from this template's unit therefore throws here. A missing
            // element means no symbol; a present one is read into the current symbol.
            this.BackgroundSymbol = helper.Contains("BackgroundSymbol") ? helper.Read("BackgroundSymbol", this.BackgroundSymbol) as PunctiformStyleTemplate : null;
            }
            finally
            {

            // Re-attaches each placement option set that is present, removing handlers first so
            // that each is subscribed once after the setters above. A child whose stored Unit does
            // not match this template's Unit triggers the trace assertion and is then brought into
            // line.
            foreach (LabelPlacementOptionsBaseTemplate subordinate in GetLabelPlacementOptionsTemplates())
            {
                DetachPlacementOptions(subordinate);
                subordinate.PropertyChanging += subordinate_PropertyChanging;
                subordinate.PropertyChanged += subordinate_PropertyChanged;
                if (subordinate.Unit != this.Unit)
                {
                    BriveVik.Common.Logging.TraceHelper.Assert(false, false);
                    subordinate.Unit = this.Unit;
                }
            }


            this.ResumeRaiseChanged();
            }
        }
        #region Caches

        /// <summary>
        /// The delegates capture this template and read the expression properties only when the
        /// cache calls them. The font cache depends on name, size and style; the brush cache on
        /// font colour and font opacity.
        /// </summary>
        private void InitCaches()
        {
            this.FontCache.EnumerateUsedExpressions = () => new IScriptingExpression[] {
                                                                    this.FontNameExpressionObject,
                                                                    this.FontSizeExpressionObject,
                                                                    this.FontStyleExpressionObject,
                                                                  };
            this.BrushCache.EnumerateUsedExpressions = () => new IScriptingExpression[] {
                                                                    this.FontColorExpressionObject,
                                                                    this.FontOpacityExpressionObject
                                                                  };
        }

        private void LineStyleTemplate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.FontCache.Invalidate();
            this.BrushCache.Invalidate();
        }

        /// <summary>
        /// Only the font cache is cleared here. The brush cache is cleared by
        /// TextStyleTemplate_PropertyChanged.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            this.FontCache.Invalidate();
        }
        #endregion

        /// <summary>
        /// Lists the base class resources first, then the font, but only when the font name is a
        /// plain literal. A computed font name adds no font resource. Last come the background
        /// symbol's own resources, if there is a symbol.
        /// </summary>
        protected override IEnumerable<Common.Interfaces.IExternalResource> InternalEnumerateExternalResources()
        {
            foreach (var resource in base.InternalEnumerateExternalResources())
            {
                yield return resource;
            }

            string fontName;
            if(ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(FontNameExpressionObject.Expression, out fontName))
			{
                yield return new Common.Interfaces.ExternalResources.ExternalFontResource(fontName);
            }

            Common.Interfaces.IExternalResourceDependent backgroundSymbol = this.BackgroundSymbol;
            if (backgroundSymbol != null)
            {
                foreach (var resource in backgroundSymbol.GetExternalResources())
                {
                    yield return resource;
                }
            }
        }


        /// <summary>
        /// Created on first access and then reused for the life of this template.
        /// </summary>
        internal Data.Common.Scripting.ScriptingManager ScriptingManager
        {
            get
            {
                if (_scriptingManager == null) _scriptingManager = new Data.Common.Scripting.ScriptingManager();
                return _scriptingManager;
            }
        }
        private Data.Common.Scripting.ScriptingManager _scriptingManager;

      }
}
