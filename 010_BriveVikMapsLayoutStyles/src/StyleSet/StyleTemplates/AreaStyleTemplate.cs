/*
 * Describes a filled area style as a template: a fill color and opacity expression, an optional
 * fill brush and an optional line template for the border, which this template hooks into while it
 * is attached. Setting BorderStyle routes the border's change events into this template's own
 * events and makes this template the border's service provider. The constructor's own
 * PropertyChanged handler then copies unit and scale range onto the border after each raised
 * change. Every change that reaches OnPropertyChanged empties BrushCache, whose expression list
 * comes from InitCaches. Serialization writes base data first, then expressions, border and
 * pattern, and reads them back with change events suspended.
 */
using System;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
    internal class AreaStyleTemplate : BaseStyleTemplate {
        public AreaStyleTemplate() 
        {
            // Subscribing to its own event means every raised change, including changes forwarded
            // from the border, reapplies unit and scale range to the border; while changes are
            // suspended the handler does not run.
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AreaStyleTemplate_PropertyChanged);
            // BrushCache is assigned by its property initializer, which runs before this
            // constructor body, so it is already non-null here.
            InitCaches();
        }

        /// <summary>
        /// Die Farbe von Stricheln oder Flächen
        /// </summary>
        internal StyleScriptingExpression<string> FillColorExpressionObject {
            get;
            set;
        } = StyleScriptingExpressionExtensions.CreateForLiteral<string>("#ffffff");

        /// <summary>
        /// Für Stricheln
        /// </summary>
        internal StyleScriptingExpression<double> FillOpacityExpressionObject {
            get;
            private set;
        } = StyleScriptingExpressionExtensions.CreateForLiteral<double>(255);

        protected override object InternalGetEditSurrogate(BriveVik.Maps.Layout.Styles.UI.EditSurrogateArgs editSurrogateArgs) {
            return new AreaStyleTemplateSurrogate(this, editSurrogateArgs.ServiceProvider);
        }

        private Brush _vorlageBrush;
        
        /// <summary>
        /// Wert kann null sein.
        /// </summary>
        public Brush FillPattern {
            get {
                // ggf. verändern soll kein Effekt haben.
                var b = System.ExtensionMethodsCommon.CloneTyped<Brush>((Brush)_vorlageBrush);
                return b;
            }
            set {
                // Because CommonBrushComparer decides equality, assigning an equal brush raises no
                // events and keeps the stored copy.
                if (CommonBrushComparer.Instance.Equals(_vorlageBrush, value))
                    return;
                RaisePropertyChangingEvent("FillPattern");
                // A copy is stored, so later edits to the caller's brush do not reach the
                // template; null clears the pattern.
                _vorlageBrush = value != null ? System.ExtensionMethodsCommon.CloneTyped<Brush>((Brush)value) : null;
                RaisePropertyChangedEvent("FillPattern");
            }
        }

        private LineStyleTemplate _borderStyle;

        /// <summary>
        /// Für die Flächen.
        /// </summary>
        public LineStyleTemplate BorderStyle {
            get {
                return _borderStyle;
            }
            set {
                // The unit check runs before anything changes, so a failing value leaves the
                // current border and events untouched.
                if (value != null && Unit != value.Unit) {
                    throw new System.ComponentModel.InvalidEnumArgumentException("Der gesetzte untergeordnete Style muss die gleiche Einheit haben");
                }
                RaisePropertyChangingEvent("BorderStyle");
                // Before it is replaced, the old border is unhooked from the events and loses this
                // template as its service provider, so it no longer forwards changes here.
                if (_borderStyle != null) {
                    _borderStyle.PropertyChanging -= subordinate_PropertyChanging;
                    _borderStyle.PropertyChanged -= subordinate_PropertyChanged;
                    var oldSite = _borderStyle as BriveVik.Common.ComponentModel.IServiceProviderSite;
                    if (oldSite != null) {
                        oldSite.ServiceProvider = null;
                    }
                }
                _borderStyle = value;
                if (_borderStyle != null) {
                    // The new border takes this template's unit and scale range with its own
                    // events suspended, is marked subordinate, and has AllowEditJoinAndCap turned
                    // off.
                    CopyBasicSettings(this, _borderStyle);
                    _borderStyle.IsSubordinate = true;
                    _borderStyle.AllowEditJoinAndCap = false;
                    _borderStyle.PropertyChanging += subordinate_PropertyChanging;
                    _borderStyle.PropertyChanged += subordinate_PropertyChanged;
                    var newSite = _borderStyle as BriveVik.Common.ComponentModel.IServiceProviderSite;
                    if (newSite != null) {
                        // With this template as its provider, the border's GetService calls pass
                        // on through this template's GetService to whatever provider this template
                        // has.
                        newSite.ServiceProvider = this;
                    }
                }
                RaisePropertyChangedEvent("BorderStyle");
            }
        }

        void AreaStyleTemplate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // CopyBasicSettings suspends the border's events, so the border's resulting changes
            // are not forwarded back here and cannot loop.
            if (BorderStyle != null) {
                CopyBasicSettings(this, BorderStyle);
            }
        }

        protected override IStyle OnCreateStyle(IStyleGeneratorScriptingContext scriptingContext) {
            return new AreaStyle(this, scriptingContext);
        }

        public override StyleTypes GetStyleType() {
            return StyleTypes.Areal;
        }

        /// <summary>
        /// Beyond the base rules, an area counts as invisible only when the opacity expression is
        /// the literal 0 and there is either no pattern or the pattern's secondary color has alpha
        /// 0. Example: opacity "0" with no pattern gives true; opacity "0.5", or any expression
        /// that is not a literal, gives false.
        /// </summary>
        public override bool IsAlwaysInvisible() {
            if (base.IsAlwaysInvisible()) {
                return true;
            }

            double valueOfFillOpacityExpressionObject;
            if (StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(this.FillOpacityExpressionObject.Expression, out valueOfFillOpacityExpressionObject)) {
                if (valueOfFillOpacityExpressionObject == 0) {
                    if (this.FillPattern == null) {
                        return true;
                    }
                    else {
                        return CommonBrush.GetSecondaryColor(this.FillPattern).A == 0;
                    }
                }
            }

            return false;
        }

        public override void WriteXml(XmlWriter writer) {
            var helper = new LTXmlWriterHelper(writer);
            helper.WriteBaseClass(base.WriteXml);
            // These element names must match the handler names in ReadXml; the opacity expression
            // is stored under FillOpacityExpression, not under its property name.
            WriteExpression(helper, "FillColorExpressionObject", this.FillColorExpressionObject);
            WriteExpression(helper, "FillOpacityExpression", this.FillOpacityExpressionObject);

            // Border and pattern are written only when they are set.
            if (BorderStyle != null) {
                helper.Write("BorderStyle", (System.Xml.Serialization.IXmlSerializable)this.BorderStyle);
            }
            if (this.FillPattern != null) {
                helper.Write("FillPattern", this.FillPattern);
            }
        }

        public override void ReadXml(XmlReader reader) {
            // This read and the base read both suspend, so the counter stays above zero and no
            // change events fire until the outer finally has resumed; OnPropertyChanged still runs
            // and empties BrushCache.
            SuspendRaiseChanged();
            try {
            var helper = new LTXmlReaderHelper(reader);
            // Handlers are registered before ReadElements, so the matching child elements are read
            // into the existing expression objects.
            helper.AddCustomHandler("FillColorExpressionObject", this.FillColorExpressionObject.ReadXml);
            helper.AddCustomHandler("FillOpacityExpression", this.FillOpacityExpressionObject.ReadXml);
            // The pattern is assigned through the property setter, which stores a copy of the
            // brush.
            helper.ReadDelayed("FillPattern", (Action<Brush>)(b => this.FillPattern = b));

            helper.ReadElements(base.ReadXml);
            // The border is assigned through the setter only after ReadElements returns, so it is
            // checked against the unit as read and gets the event hookup and basic settings.
            BorderStyle = helper.Read("BorderStyle", (System.Xml.Serialization.IXmlSerializable)this.BorderStyle) as LineStyleTemplate;
            }
            finally {
                ResumeRaiseChanged();
            }
        }

        private void InitCaches() {
            // The delegate reads the properties each time it is called, so a replaced
            // FillColorExpressionObject is seen by the cache.
            BrushCache.EnumerateUsedExpressions = () => {
                return new IScriptingExpression[] {
                    FillColorExpressionObject,
                    FillOpacityExpressionObject,
                };
            };
        }

        void LineStyleTemplate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            BrushCache.Invalidate();
        }

        /// <summary>
        /// Runs for each change raised through RaisePropertyChangedEvent, even while events are
        /// suspended, so cached brushes do not outlive a setter call on this template.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName) {
            base.OnPropertyChanged(propertyName);
            BrushCache.Invalidate();
        }

        internal GraphicsObjectCache<Brush> BrushCache {
            get;
            private set;
        } = new GraphicsObjectCache<Brush>();
    }
}
