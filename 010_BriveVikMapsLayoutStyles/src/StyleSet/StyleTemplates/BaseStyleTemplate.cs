/*
 * Provides the shared base for style templates: identity, visibility, unit, scale-denominator
 * range, filter and priority expressions, legend data and optional element selection options.
 * Property setters report changes through RaisePropertyChangingEvent and
 * RaisePropertyChangedEvent, which a counter driven by SuspendRaiseChanged and ResumeRaiseChanged
 * can silence. Subordinate objects forward their events through the subordinate_ handlers, so
 * listeners receive them from this template. ReadXml and WriteXml share a fixed set of attribute
 * and element names that must stay in step. CreateStyle builds a style through the overridable
 * OnCreateStyle, and GetService forwards to the provider set through IServiceProviderSite.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.PropertyChangeArgs;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates;
using BriveVik.Maps.Layout.Styles.UI;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Helper = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal.Helper;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
        [DebuggerDisplay("Name={Name}, Tntervall={ScaleDenominatorMin}...{ScaleDenominatorMax}, Type={GetType()}")]
        [UnitProperty("Unit")]
    internal class BaseStyleTemplate : IStyleTemplate, IXmlSerializable, INotifyPropertyChanging, INotifyPropertyChanged, IServiceProviderSite, IServiceProvider, ICloneable, IEditSurrogateProvider, IStyle, BriveVik.Common.Interfaces.IExternalResourceDependent
    {
        /// <summary>
        /// Read when each instance is built, so changing it affects only templates created
        /// afterwards.
        /// </summary>
        public static Double DefaultPriority = 1000;

        static BaseStyleTemplate() {
            // The static constructor runs once, before the first instance is created or a static
            // member is used.
            BriveVik.Maps.Layout.Initializer.Initialize();
        }

        /// <summary>
        /// IsAlwaysInvisible treats a filter whose expression text equals false.ToString(), that is
        /// "False", as making the template always invisible.
        /// </summary>
        public StyleScriptingExpression<bool> FilterExpressionObject { get; private set; } = new StyleScriptingExpression<bool>();
        public StyleScriptingExpression<double> PriorityExpressionObject { get; private set; } = new StyleScriptingExpression<double>(BaseStyleTemplate.DefaultPriority);

        /// <summary>
        /// Nicht bei StyleVisibility verwendet.
        /// </summary>
        public bool IsSubordinate { get; set; }

        public String LayerName { get; set; }

        public int InverseRank { get; set; }

        private bool _visible = true;
        public bool Visible {
            get {
                return _visible;
            }
            set {
                // Unlike Name, Visible raises both events even when the value does not change.
                RaisePropertyChangingEvent("Visible");
                _visible = value;
                RaisePropertyChangedEvent("Visible");
            }
        }

        private string _name;
        public string Name {
            get {
                return _name;
            }
            set {
                // Assigning the current name raises no events.
                if (value == _name)
                    return;
                RaisePropertyChangingEvent("Name");
                _name = value;
                RaisePropertyChangedEvent("Name");
            }
        }

        public override string ToString() {
            if (Name != null) {
                return Name;
            } else {
                return Styles_Resources.Geklammert_Unbenannt;
            }
        }

        public virtual bool AllowChangeScaleRange() {
            return true;
        }

        /// <summary>
        /// The scale setters raise no change events and do no range check; only SetScaleInterval
        /// compares min with max.
        /// </summary>
        private int _scaleDenominatorMin = 0;
        [System.ComponentModel.DefaultValue(0d)]
        public int ScaleDenominatorMin {
            get {
                return _scaleDenominatorMin;
            }
            set {
                _scaleDenominatorMin = value;
            }
        }

        private int _scaleDenominatorMax = Int32.MaxValue;
        [System.ComponentModel.DefaultValue(Int32.MaxValue)]
        public int ScaleDenominatorMax {
            get {
                return _scaleDenominatorMax;
            }
            set {
                _scaleDenominatorMax = value;
            }
        }

        public void SetScaleInterval(int scaleDenominatorMin, int scaleDenominatorMax) {
            // Min greater than max throws; equal bounds are only asserted against, not rejected,
            // and IsAlwaysInvisible treats such a range as always invisible.
            if (scaleDenominatorMin > scaleDenominatorMax) {
                throw new ArgumentException("scaleDenominatorMin > scaleDenominatorMax");
            }
            TraceHelper.Assert(scaleDenominatorMin != scaleDenominatorMax, "scaleDenominatorMin == scaleDenominatorMax");
            // The fields are written directly, so no change events are raised for the new
            // interval.
            _scaleDenominatorMin = scaleDenominatorMin;
            _scaleDenominatorMax = scaleDenominatorMax;
        }

        MultiMatchBehaviour multiMatchBehaviour = MultiMatchBehaviour.Break;

        public MultiMatchBehaviour MultiMatchBehaviour {
            get {
                return multiMatchBehaviour;
            }
            set {
                multiMatchBehaviour = value;
            }
        }

        /// <summary>
        /// Protected so that derived templates can turn on ShowLegendSettings, which has no setter.
        /// </summary>
        protected bool _showLegendSettings = false;

        public bool ShowLegendSettings {
            get {
                return _showLegendSettings;
            }
        }

        private string _legendEntry = null;

        public string LegendEntry {
            get {
                return _legendEntry;
            }
            set {
                RaisePropertyChangingEvent("LegendEntry");
                _legendEntry = value;
                RaisePropertyChangedEvent("LegendEntry");
            }
        }

        private bool _visibleInLegend = true;

        public bool VisibleInLegend {
            get {
                return _visibleInLegend;
            }
            set {
                RaisePropertyChangingEvent("VisibleInLegend");
                _visibleInLegend = value;
                RaisePropertyChangedEvent("VisibleInLegend");
            }
        }

        /// <summary>
        /// Each instance gets a fresh Guid; ReadXml assigns the one read from the Guid attribute.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        public Guid Guid {
            get {
                return _guid;
            }
        }

        protected virtual void OnScaleStyle(float fakX, float fakY) {
        }

        /// <summary>
        /// A literal value is multiplied directly and written back as a literal; any other
        /// expression is wrapped. Example: "2" with fakY 1.5 becomes the literal for 3, while
        /// "Width" with fakY 0.5 becomes "0.5*(Width)".
        /// </summary>
        protected void ScaleExpression(string expression, Action<string> setExpression, float fakX, float fakY) {
            Double literalValue;
            if (StyleTemplateExpressionConverter<Double>.TryExpressionToLiteral(expression, out literalValue)) {
                // Nur die Y-Richtung wird berücksichtigt, weil sie einfach mit einem einzelnen Skalar skaliert werden kann.
                // X-Richtung benötigte Sonderbehandlung
                literalValue *= fakY;
                setExpression((literalValue).LiteralToExpression<double>());
                return;
            }
            // XmlConvert.ToString writes the factor in invariant form, so the decimal separator is
            // a point in every culture.
            setExpression(XmlConvert.ToString(fakY) + "*(" + expression + ")");
        }

        public void Scale(float fakX, float fakY) {
            // Scaling only has an effect where a derived template overrides OnScaleStyle; the base
            // version does nothing.
            OnScaleStyle(fakX, fakY);
            return;
        }

        private Units _unit;
        public Units Unit {
            get {
                return _unit;
            }
            set {
                RaisePropertyChangingEvent("Unit");
                _unit = value;
                // Keeps the element selection options on the same unit as the template; ReadXml
                // enforces the same rule after reading.
                if (_elementSelectionOptions != null) {
                    _elementSelectionOptions.Unit = value;
                }
                RaisePropertyChangedEvent("Unit");
            }
        }

        private ElementSelectionOptionsTemplate _elementSelectionOptions = null;

        public ElementSelectionOptionsTemplate ElementSelectionOptions {
            get {
                return _elementSelectionOptions;
            }
            set {
                RaisePropertyChangingEvent("ElementSelectionOptions");
                // This setter neither attaches nor detaches event handlers;
                // CreateElementSelectionOptions and ReadXml do that.
                _elementSelectionOptions = value;
                RaisePropertyChangedEvent("ElementSelectionOptions");
            }
        }

        internal void CreateElementSelectionOptions() {
            // Returns early when options already exist, so calling it twice does not subscribe the
            // handlers twice.
            if (ElementSelectionOptions != null)
                return;
            ElementSelectionOptions = new ElementSelectionOptionsTemplate() { Unit = Unit };
            ElementSelectionOptions.PropertyChanged += this.subordinate_PropertyChanged;
            ElementSelectionOptions.PropertyChanging += this.subordinate_PropertyChanging;
        }

        public object Clone() {
            var result = SerializationBasedClone.CloneBySerialization(this);
            return result;
        }

        public XmlSchema GetSchema() {
            return null;
        }

        public virtual void ReadXml(XmlReader reader) {
            var helper = new LTXmlReaderHelper(reader);
            // Suspension silences change events for the whole read, but setters still run, so side
            // effects such as pushing Unit to the selection options still happen.
            SuspendRaiseChanged();
            try {
            this.IsSubordinate = helper.GetAttribute("IsSubordinate", this.IsSubordinate);
            this.Visible = helper.GetAttribute("Visible", this.Visible);
            this.Name = helper.GetAttribute("Name", this.Name);
            this._guid = helper.GetAttribute("Guid", this.Guid);
            this.Unit = helper.GetEnumValue<Units>("Unit", this.Unit);
            this.MultiMatchBehaviour = helper.GetEnumValue<MultiMatchBehaviour>("MultiMatchBehaviour", this.MultiMatchBehaviour);
            var scaleDenominatorMin = helper.GetAttribute("ScaleDenominatorMin", this.ScaleDenominatorMin);
            var scaleDenominatorMax = helper.GetAttribute("ScaleDenominatorMax", this.ScaleDenominatorMax);
            // The scale bounds go straight to the fields, bypassing SetScaleInterval, so stored
            // values are taken without the check that min does not exceed max.
            _scaleDenominatorMin = scaleDenominatorMin;
            _scaleDenominatorMax = scaleDenominatorMax;
            this.InverseRank = helper.GetAttribute("InverseRank", this.InverseRank);
            this.VisibleInLegend = helper.GetAttribute("VisibleInLegend", this.VisibleInLegend);
            this.LegendEntry = helper.GetAttribute("LegendEntry", this.LegendEntry);
            helper.AddCustomHandler("FilterExpression", this.FilterExpressionObject.ReadXml);
            helper.AddCustomHandler("PriorityExpression", this.PriorityExpressionObject.ReadXml);

            // The old options are unhooked and dropped; new options appear only if the element is
            // present, so a template read without it ends with no options.
            if (this.ElementSelectionOptions != null) {
                ElementSelectionOptions.PropertyChanged -= this.subordinate_PropertyChanged;
                ElementSelectionOptions.PropertyChanging -= this.subordinate_PropertyChanging;
            }
            this.ElementSelectionOptions = null;
            // The element is named PointVisibilityOptions for both reading and writing.
            helper.AddCustomHandler("PointVisibilityOptions", (_rdr) => {
                CreateElementSelectionOptions();
                ElementSelectionOptions.ReadXml(_rdr);
            });

            helper.ReadElements();
            // CreateElementSelectionOptions gives new options the template's unit, but their own
            // ReadXml can change it; a mismatch is asserted and then overwritten with the
            // template's unit.
            if (this.ElementSelectionOptions != null && this.ElementSelectionOptions.Unit != this.Unit) {
                // Die beiden sollten eigentlich immer gleich sein
                TraceHelper.Assert(false);
                this.ElementSelectionOptions.Unit = this.Unit;
            }
            }
            finally {
                // Resuming in finally keeps the counter balanced even when reading throws;
                // otherwise events would stay silenced from then on.
                ResumeRaiseChanged();
            }
        }

        public virtual void WriteXml(XmlWriter writer) {
            var helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("IsSubordinate", this.IsSubordinate);
            helper.WriteAttributeString("Visible", this.Visible);
            helper.WriteAttributeString("Name", this.Name);
            helper.WriteAttributeString("Guid", this.Guid);
            helper.WriteEnumValue<Units>("Unit", this.Unit);
            helper.WriteEnumValue<MultiMatchBehaviour>("MultiMatchBehaviour", this.MultiMatchBehaviour);
            helper.WriteAttributeString("ScaleDenominatorMin", this.ScaleDenominatorMin);
            helper.WriteAttributeString("ScaleDenominatorMax", this.ScaleDenominatorMax);
            helper.WriteAttributeString("InverseRank", this.InverseRank);
            helper.WriteAttributeString("VisibleInLegend", this.VisibleInLegend);
            helper.WriteAttributeString("LegendEntry", this.LegendEntry);

            // All attributes are written before this call and the element writes come after it,
            // since an XmlWriter cannot add attributes once child content has started.
            helper.WriteBaseClass(null);
            WriteExpression(helper, "FilterExpression", FilterExpressionObject);
            WriteExpression(helper, "PriorityExpression", PriorityExpressionObject);
            // Options equal to their defaults are omitted, so reading such a template back yields
            // no options object at all.
            if ((this.ElementSelectionOptions != null) && (!this.ElementSelectionOptions.IsDefault())) {
                helper.WriteWithoutType("PointVisibilityOptions", this.ElementSelectionOptions);
            }
        }

        protected static void WriteExpression(LTXmlWriterHelper wtr, string name, IXmlSerializable xmlSerializable) {
            Helper.WriteExpression(wtr, name, xmlSerializable);
        }

        /// <summary>
        /// A nesting counter, not a flag: each SuspendRaiseChanged needs one matching
        /// ResumeRaiseChanged, and events are raised only at zero.
        /// </summary>
        private int _raiseChangedSuspended;

        protected void SuspendRaiseChanged() {
            _raiseChangedSuspended++;
        }

        protected void ResumeRaiseChanged() {
            _raiseChangedSuspended--;
        }

        protected void RaisePropertyChangingEvent(string name) {
            RaiseChildPropertyChangingEvent(this, name);
        }

        protected internal void RaiseChildPropertyChangingEvent(object child, string name) {
            // The args record the object that changed, while this template is always the sender.
            var evArgs = new StylePropertyChangingEventArgs(child, name);
            if (PropertyChanging != null && _raiseChangedSuspended == 0) {
                PropertyChanging(this, evArgs);
            }
        }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        protected void RaisePropertyChangedEvent(string name) {
            RaiseChildPropertyChangedEvent(this, name);
        }

        protected internal void RaiseChildPropertyChangedEvent(object child, string name) {
            // OnPropertyChanged runs before the suspension check, so derived templates react to
            // changes even while events are silenced, for example during ReadXml.
            OnPropertyChanged(name);
            var evArgs = new StylePropertyChangedEventArgs(child, name);
            if (PropertyChanged != null && _raiseChangedSuspended == 0) {
                PropertyChanged(this, evArgs);
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;



        /// <summary>
        /// Handler für die interne Instanz
        /// </summary>
        protected void subordinate_PropertyChanging(object sender, System.ComponentModel.PropertyChangingEventArgs e) {
            // Unlike RaiseChildPropertyChangingEvent, this handler returns at once when nobody
            // listens or events are suspended.
            if (PropertyChanging == null)
                return;

            if (_raiseChangedSuspended > 0) {
                // Aus irgendeinem Grund nicht zu updaten
                return;
            }

            // Das Property kann von uns stammen, dann sollte das Originalobjekt e zurückgegeben werden
            var see = e as BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.PropertyChangeArgs.StylePropertyChangingEventArgs;
            // Plain args are wrapped with the sender as the changed object, while style args pass
            // through unchanged, so a change keeps its originating object however many templates
            // forward it.
            if (see == null) {
                TraceHelper.Assert(e.GetType() == typeof(System.ComponentModel.PropertyChangingEventArgs), "Werden hier wirklich Ableitungen verwendet?");
                see = new BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.PropertyChangeArgs.StylePropertyChangingEventArgs(sender, e.PropertyName);
            }
            PropertyChanging(this, see);
        }

        /// <summary>
        /// Handler für die interne Instanz
        /// </summary>
        protected void subordinate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // A forwarded change reaches only this template's listeners; OnPropertyChanged is not
            // called here.
            if (PropertyChanged == null)
                return;
            if (_raiseChangedSuspended > 0) {
                // Aus irgendeinem Grund nicht zu updaten
                return;
            }

            // Das Property kann von uns stammen, dann sollte das Originalobjekt e zurückgegeben werden
            var see = e as BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.PropertyChangeArgs.StylePropertyChangedEventArgs;
            // Same wrapping rule as for the changing event: the original changed object is kept
            // when the args already carry one.
            if (see == null) {
                TraceHelper.Assert(e.GetType() == typeof(System.ComponentModel.PropertyChangedEventArgs), "Werden hier wirklich Ableitungen verwendet?");
                see = new BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.PropertyChangeArgs.StylePropertyChangedEventArgs(sender, e.PropertyName);
            }
            PropertyChanged(this, see);
        }

        protected virtual void OnPropertyChanged(string propertyName) {
        }

        public static void CopyBasicSettings(BaseStyleTemplate src, BaseStyleTemplate dst) {
            // The destination's events are suspended, so copying raises nothing on it, and
            // AreaStyleTemplate's own handler does not react to its own copy.
            dst.SuspendRaiseChanged();
            try {
                dst.Unit = src.Unit;
                dst.ScaleDenominatorMin = src.ScaleDenominatorMin;
                    dst.ScaleDenominatorMax = src.ScaleDenominatorMax;
            }
            finally {
                dst.ResumeRaiseChanged();
            }
        }

        protected virtual IStyle OnCreateStyle(IStyleGeneratorScriptingContext scriptingContext) {
            var style = new BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances.BaseStyle(this, scriptingContext);
            return style;
        }

        private Type _lastUsedContextType = null;

        public IStyle CreateStyle(IStyleGeneratorScriptingContext scriptingContext) {
            // A template stays bound to the first non-null context type it was used with. Example:
            // a call with context type A records A, a later call with type B throws, and a call
            // with null is always allowed and records nothing.
            if (_lastUsedContextType != null && scriptingContext != null && scriptingContext.GetType() != _lastUsedContextType) {
                throw new ArgumentException("64395729: Dieselbe Instanz eines Style-Templates darf nur mit einem Typ IStyleGeneratorScriptingContext verwendet werden. (Vorher: " + _lastUsedContextType.Name + "), Jetzt: " + scriptingContext.GetType().Name);
            }

            var result = OnCreateStyle(scriptingContext);
            if (scriptingContext != null) {
                // The type is recorded only after OnCreateStyle returns, so a first call that
                // throws binds no type.
                _lastUsedContextType = scriptingContext.GetType();
            }
            return result;
        }

        public virtual StyleTypes GetStyleType() {
            return StyleTypes.None;
        }

        public virtual bool IsAlwaysInvisible() {
            // An empty or inverted scale range, such as min 5000 and max 5000, is always
            // invisible; otherwise only a filter whose text is exactly "False" counts.
            if (ScaleDenominatorMin < ScaleDenominatorMax) {
                return FilterExpressionObject.Expression == false.ToString();
            }
            return true;
        }

        protected virtual IEnumerable<BriveVik.Common.Interfaces.IExternalResource> InternalEnumerateExternalResources() {
            yield break;
        }

        IEnumerable<BriveVik.Common.Interfaces.IExternalResource> BriveVik.Common.Interfaces.IExternalResourceDependent.GetExternalResources() {
            return this.InternalEnumerateExternalResources();
        }

        IServiceProvider IServiceProviderSite.ServiceProvider {
            get {
                return _sp;
            }
            set {
                _sp = value;
            }
        }

        public object GetService(Type serviceType) {
            // The provider comes from the IServiceProviderSite slot; without one, the call asserts
            // and returns null.
            var sp = (this as IServiceProviderSite)?.ServiceProvider;
            TraceHelper.Assert(sp != null, "Es wurde kein ServiceProvider über IServiceProviderSite gesetzt.");
            var result = sp != null ? sp.GetService(serviceType) : null;
            if (result != null) {
                return result;
            }
            return null;
        }

        IServiceProvider _sp = null;

        private LayerStylingCapabilities? _LayerStylingCapabilities; // Zwischenspeicher

        public LayerStylingCapabilities LayerStylingCapabilities {
            get {
                // Once a value is cached, later calls return it even if the provider changes;
                // nothing in this class clears the cache.
                if (_LayerStylingCapabilities.HasValue) {
                    return _LayerStylingCapabilities.Value;
                }
                // These early returns give None without caching it, so a later call made after a
                // provider is set still asks the provider.
                if ((this as IServiceProviderSite)?.ServiceProvider == null) {
                    return LayerStylingCapabilities.None;
                }
                if (this.IsSubordinate == true) {
                    // Hier nicht fragen, weil das temporär ist und in der Gui
                    // oft falsch gesetzt ist. Untergeordnete Styles benutzen in dem Fall die Capabilities vom übergeordneten Layer.
                    return LayerStylingCapabilities.None;
                }
                // A missing service, or a null answer from it, is cached as None.
                _LayerStylingCapabilities = this.GetService<ILayerStylingCapabilitiesProvider>()?.GetLayerStylingCapabilities();
                if (!_LayerStylingCapabilities.HasValue) {
                    _LayerStylingCapabilities = LayerStylingCapabilities.None;
                }
                return _LayerStylingCapabilities.Value;
            }
        }

        /// <summary>
        /// Nicht Throwing, weil zumindest in der Testanwendung noch nichts verbunden ist.
        /// </summary>
        protected virtual object InternalGetEditSurrogate(EditSurrogateArgs editSurrogateArgs) {
            TraceHelper.Assert(false, "Dürfte hier eignetlich nicht hinkommen, müssete überall überschrieben sein.");            
            return new BaseStyleTemplateSurrogate(this, editSurrogateArgs.ServiceProvider);
        }

        internal static object GetEditSurrogate(BaseStyleTemplate baseStyleTemplate, IServiceProvider serviceProvider) {
                // Goes through the explicit interface member, which calls the virtual
                // InternalGetEditSurrogate, so an override such as AreaStyleTemplate's is used.
                return ((IEditSurrogateProvider)baseStyleTemplate).GetEditSurrogate(new EditSurrogateArgs(serviceProvider));
        }

        object IEditSurrogateProvider.GetEditSurrogate(EditSurrogateArgs editSurrogateArgs) {
            return this.InternalGetEditSurrogate(editSurrogateArgs);
        }
    }
}
