/*
 * Base property-grid surrogate that wraps a style template and exposes its general, filter,
 * visibility, unit, priority and element selection settings. Most setters raise PropertyChanging
 * before and PropertyChanged after writing to the template. Expression-backed properties go
 * through ModifyExpression, which also validates the text against the scripting context and
 * notifies the template of the child change. Condition properties such as ShowBasicSettings,
 * ShowFriendly and ShowPriority decide which properties the grid shows, and subordinate templates
 * hide the basic and legend settings. Nested surrogates are created lazily, take their friendly
 * flag from this one, and are kept in step through OnShowFriendlyChanged, which subclasses extend.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.EditCommands;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.Logging;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using PropertyFilterAttribute = BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyFilterAttribute;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates
{
    /// <summary>
    /// Acts as its own IServiceProvider: GetService looks first in the site provider and then in
    /// the template. Its edit commands switch between the two view modes.
    /// </summary>
    [DefaultResourceClass(typeof(StyleTemplatesResource))]
    [UnitProperty("EditUnit")]
    internal class BaseStyleTemplateSurrogate : IServiceProviderSite, IServiceProvider, IScriptingContextProviderProperty, IEditCommands, IStylingSurrogate
    {
        /// <summary>
        /// Surrogates start with ShowFriendly true, the mode selected by the first of the two edit
        /// commands.
        /// </summary>
        public const bool DefaultShowFriendly = true;

        #region nested type: ShowFriendlyTypeConverter

        /// <summary>
        /// Bool converter that shows ShowFriendly values with the two resource texts instead of
        /// plain true and false.
        /// </summary>
        public class ShowFriendlyTypeConverter : BoolTypeConverter
        {
            public ShowFriendlyTypeConverter() : base(StyleTemplatesResource.ShowFriendlyTrue, StyleTemplatesResource.ShowFriendlyFalse)
            {
            }
        }

        #endregion

        #region fields
        /// <summary>
        /// Created on the first read of ElementSelectionOptions and reused afterwards.
        /// </summary>
        private ElementSelectionOptionsTemplateSurrogate _elementSelectionOptions;
        private bool _showFriendly = DefaultShowFriendly;
        /// <summary>
        /// Provider assigned through IServiceProviderSite. It is separate from the constructor's
        /// ServiceProvider and is the first one GetService asks.
        /// </summary>
        private IServiceProvider _sp;

        #endregion

        #region constructor

        static BaseStyleTemplateSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(BaseStyleTemplateSurrogate));
        }

        /// <summary>
        /// A null template throws. A null service provider is allowed and leaves
        /// ScriptingContextProvider null; a non-null provider is asserted to supply one.
        /// </summary>
        public BaseStyleTemplateSurrogate(BaseStyleTemplate baseStyleTemplate, IServiceProvider serviceProvider)
        {
            if (baseStyleTemplate == null)
                throw new ArgumentNullException(nameof(baseStyleTemplate));

            Template = baseStyleTemplate;
            ServiceProvider = serviceProvider;
            ScriptingContextProvider = serviceProvider?.GetService<IScriptingContextProvider>();
            TraceHelper.Assert(serviceProvider == null || ScriptingContextProvider != null, "ServiceProvider enthält keinen IScriptingContextProvider.");
        }

        #endregion

        #region public properties

        public BaseStyleTemplate Template { get; private set; }
        public IServiceProvider ServiceProvider { get; private set; }

        public bool IsSubordinate => Template.IsSubordinate;

        /// <summary>
        /// When true, ModifyExpression throws on expressions reported invalid; when false, any text
        /// is stored.
        /// </summary>
        public bool ThrowIfInvalidExpression { get; set; } = true;

        #endregion

        #region property change events

        protected void RaisePropertyChangingEvent(string name)
        {
            var e = new PropertyChangingEventArgs(name);
            PropertyChanging?.Invoke(this, e);
        }

        public event PropertyChangingEventHandler PropertyChanging;

        protected void RaisePropertyChangedEvent(string name)
        {
            var e = new PropertyChangedEventArgs(name);
            PropertyChanged?.Invoke(this, e);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers for nested surrogates. They re-raise a nested change as this surrogate's own
        /// event with the same property name.
        /// </summary>
        protected void subordinate_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            RaisePropertyChangingEvent(e.PropertyName);
        }

        protected void subordinate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// Equal values return early, with no validation and no events. Otherwise the value is
        /// validated first, so an invalid value throws before any listener is notified. Then the
        /// order is: surrogate changing, template child changing, assignment, surrogate changed,
        /// template child changed. A null property name skips only the two surrogate events.
        /// </summary>
        protected void ModifyExpression(IScriptingExpression expression, string value, string surrogatePropertyName)
        {
            if (Equals(expression.Expression, value))
                return;

            if (ThrowIfInvalidExpression)
            {
                if (expression is IExpressionValuePretest validation)
                {
                    // Only expression objects that implement IExpressionValuePretest are checked.
                    // A non-null message becomes an ArgumentException.
                    string errMsg = validation.GetExpressionError(value, ScriptingContextProvider);
                    if (errMsg != null)
                        throw new ArgumentException(errMsg);
                }
            }

            if (surrogatePropertyName != null)
                 RaisePropertyChangingEvent(surrogatePropertyName);

            Template.RaiseChildPropertyChangingEvent(expression, nameof(IScriptingExpression.Expression));
            expression.Expression = value;
            if (surrogatePropertyName != null)
                RaisePropertyChangedEvent(surrogatePropertyName);
            Template.RaiseChildPropertyChangedEvent(expression, nameof(IScriptingExpression.Expression));
        }

        #endregion

        #region complex type helper

        /// <summary>
        /// Wraps a caller-supplied setter in changing and changed events. A null value throws
        /// before any event is raised.
        /// </summary>
        protected void SetExpressionObject<T>(string propertyName, ScriptingExpression<T> value, Action<ScriptingExpression<T>> setExpression)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            RaisePropertyChangingEvent(propertyName);
            setExpression(value);
            RaisePropertyChangedEvent(propertyName);
        }

        #endregion

        public IScriptingContextProvider ScriptingContextProvider { get; set; }

        public LayerStylingCapabilities LayerStylingCapabilities => Template.LayerStylingCapabilities;

        /// <summary>
        /// The setter calls OnShowFriendlyChanged on every assignment, even an unchanged one, and
        /// raises no PropertyChanged event.
        /// </summary>
        public bool ShowFriendly
        {
            get => _showFriendly;
            set
            {
                _showFriendly = value;
                OnShowFriendlyChanged();
            }
        }

        /// <summary>
        /// Override point for pushing the mode down to nested surrogates; overrides should call
        /// this so the element selection options stay in step.
        /// </summary>
        protected virtual void OnShowFriendlyChanged()
        {
            if (_elementSelectionOptions != null)
                _elementSelectionOptions.ShowFriendly = ShowFriendly;
        }

        public bool HideFriendly => !ShowFriendly;

        #region base

        #region general

        /// <summary>
        /// Subordinate templates, such as a border created by an area surrogate, hide the basic
        /// settings. Legend settings additionally require the template's own flag.
        /// </summary>
        public bool ShowBasicSettings => !IsSubordinate;

        public bool ShowLegendSettings => !IsSubordinate && Template.ShowLegendSettings;

        /// <summary>
        /// RefreshProperties.All makes the grid reload, because a rename can also change
        /// LegendEntry.
        /// </summary>
        [CategoryAllgemein]
        [PropertyBezeichnung(Condition = nameof(ShowBasicSettings))]
        [RefreshProperties(RefreshProperties.All)]
        public string Name
        {
            get
            {
                return Template.Name;
            }
            set
            {
                if (value == Name)
                    return;

                RaisePropertyChangingEvent(nameof(Name));
                var oldValue = Name;
                Template.Name = value;
                RaisePropertyChangedEvent(nameof(Name));

                // After a rename, occurrences of the old name inside the legend entry are replaced
                // through the LegendEntry setter, which raises its events. For example, renaming
                // "Roads" to "Streets" turns "Roads (main)" into "Streets (main)". An empty or
                // null old name leaves the entry as it was.
                LegendEntry = string.IsNullOrEmpty(oldValue) ? LegendEntry : LegendEntry?.Replace(oldValue, value);
            }
        }

        [CategoryAllgemein]
        [PropertyLegendEntry(Condition = nameof(ShowLegendSettings))]
        public string LegendEntry
        {
            get { return Template.LegendEntry; }
            set
            {
                RaisePropertyChangingEvent(nameof(LegendEntry));
                Template.LegendEntry = value;
                RaisePropertyChangedEvent(nameof(LegendEntry));
            }
        }

        #endregion

        #region filter

        public bool ShowFilterExpressionUnfriendly => !IsSubordinate && !ShowFriendly;

        /// <summary>
        /// Numeric condition: 2 in friendly mode for a non-subordinate template with a non-empty
        /// filter, otherwise 0.
        /// </summary>
        public int ShowFilterExpressionFriendly
        {
            get
            {
                if (IsSubordinate || !ShowFriendly)
                    return 0;
                if (!string.IsNullOrEmpty(Template.FilterExpressionObject.Expression))
                    return 2;
                return 0;
            }
        }

        [CategoryAllgemein]
        [PropertyFilter(Condition = nameof(ShowFilterExpressionUnfriendly))]
        [TypeConverter(typeof(StyleTemplateExpressionConverter<bool>))]
        [Editor(typeof(StyleTemplateExpressionEditor), typeof(LTTypeEditor))]
        public string FilterExpression
        {
            get
            {
                return (string)Template.FilterExpressionObject.Expression;
            }
            set
            {
                ModifyExpression(Template.FilterExpressionObject, value, nameof(FilterExpression));
            }
        }

        /// <summary>
        /// Read-only mirror of FilterExpression for friendly mode; it has no setter, so it is
        /// edited only through FilterExpression.
        /// </summary>
        [CategoryAllgemein]
        [PropertyFilter(Condition = nameof(ShowFilterExpressionFriendly))]
        [TypeConverter(typeof(FilterTypeConverter))]
        public string FilterExpressionFriendly
        {
            get
            {
                return FilterExpression;
            }
        }

        /// <summary>
        /// ShowFilterExpressionFriendly is 0 whenever ShowFriendly is false, so this reduces to
        /// ShowFilterExpressionUnfriendly: a non-subordinate template in expert mode.
        /// </summary>
        public bool ShowInspectFurtherStylesAfterMatch => (ShowFilterExpressionFriendly > 0 ||  ShowFilterExpressionUnfriendly) && !ShowFriendly;

        [CategoryAllgemein]
        [LTPropertyRes("InspectFurtherStylesAfterMatch", Order = 31, Condition = nameof(ShowInspectFurtherStylesAfterMatch))]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool InspectFurtherStylesAfterMatch
        {
            // Continue reads as true and Abort as false; any other MultiMatchBehaviour value also
            // reads as false.
            get
            {
                return Template.MultiMatchBehaviour == BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.MultiMatchBehaviour.Continue;
            }
            set
            {
                RaisePropertyChangingEvent(nameof(InspectFurtherStylesAfterMatch));
                Template.MultiMatchBehaviour = value ? BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.MultiMatchBehaviour.Continue : BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.MultiMatchBehaviour.Abort;
                RaisePropertyChangedEvent(nameof(InspectFurtherStylesAfterMatch));
            }
        }

        #endregion

        #region visibility

        [CategoryVisibility]
        [PropertyVisible(Condition = nameof(ShowBasicSettings))]
        [TypeConverter(typeof(BoolVisibleTypeConverter))]
        public bool Visible
        {
            get { return Template.Visible; }
            set
            {
                RaisePropertyChangingEvent(nameof(Visible));
                Template.Visible = value;
                RaisePropertyChangedEvent(nameof(Visible));
            }
        }

        [CategoryVisibility]
        [PropertyVisibleInLegend(Condition = nameof(ShowLegendSettings))]
        [TypeConverter(typeof(BoolVisibleTypeConverter))]
        public bool VisibleInLegend
        {
            get { return Template.VisibleInLegend; }
            set
            {
                RaisePropertyChangingEvent(nameof(VisibleInLegend));
                Template.VisibleInLegend = value;
                RaisePropertyChangedEvent(nameof(VisibleInLegend));
            }
        }

        public bool ShowScaleSettings
            => ShowBasicSettings && Template.AllowChangeScaleRange();

        /// <summary>
        /// The getter builds a new object on each call, so changing its fields alters nothing until
        /// it is assigned back. The setter ignores null and applies both bounds through
        /// SetScaleInterval without raising change events.
        /// </summary>
        [CategoryVisibility]
        [PropertyMassstabsbereich(Condition = nameof(ShowScaleSettings))]
        [TypeConverter(typeof(ScaleDependentStyleConverter))]
        [Editor(typeof(MaßstabsbereichTypeEditor), typeof(LTTypeEditor))]
        public DefaultScaleDependentStyle ScaleDependentStyle
        {
            get
            {
                return new DefaultScaleDependentStyle()
                {
                    ScaleDenominatorMin = Template.ScaleDenominatorMin,
                    ScaleDenominatorMax = Template.ScaleDenominatorMax
                };
            }
            set
            {
                if (value == null)
                    return;
                Template.SetScaleInterval(value.ScaleDenominatorMin, value.ScaleDenominatorMax);
            }
        }

        #endregion

        #region units

        public bool ShowUnit => ShowBasicSettings;

        /// <summary>
        /// In friendly mode, template values are rescaled from the previous unit to the new one. In
        /// expert mode only the unit itself changes.
        /// </summary>
        protected virtual void OnUnitEdited(Units previousUnit, Units newUnit)
        {
            if (ShowFriendly)
                EditUnitSupport.ScaleValuesAfterUnitChange(Template, previousUnit, newUnit);
        }

        /// <summary>
        /// The setter raises no change events itself; RefreshProperties.All makes the grid reload
        /// the values that OnUnitEdited may have rescaled.
        /// </summary>
        [CategoryUnits]
        [PropertyUnit(Condition = nameof(ShowUnit))]
        [TypeConverter(typeof(UnitsConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public Units EditUnit
        {
            get
            {
                return Template.Unit;
            }
            set
            {
                Units previousUnit = Template.Unit;
                Template.Unit = value;

                OnUnitEdited(previousUnit, value);
            }
        }

        #endregion

        #region priority

        /// <summary>
        /// Base templates have no priority setting; subclasses return true to offer it.
        /// </summary>
        protected virtual bool ShowPrioritySetting()
        {
            return false;
        }

        /// <summary>
        /// Priority is shown only in expert mode and only when the subclass allows it.
        /// </summary>
        public virtual bool ShowPriority => !ShowFriendly && ShowPrioritySetting();

        [CategoryDarstellung]
        [LTPropertyRes("Priorität", Order = 80, Condition = nameof(ShowPriority))]
        [TypeConverter(typeof(StyleTemplateExpressionConverter<double>))]
        [Editor(typeof(StyleTemplateExpressionEditor), typeof(LTTypeEditor))]
        public string PriorityExpression
        {
            get
            {
                return (string)Template.PriorityExpressionObject.Expression;
            }
            set
            {
                ModifyExpression(Template.PriorityExpressionObject, value, nameof(PriorityExpression));
            }
        }

        #endregion

        #region ElementSelectionOptions

        /// <summary>
        /// Flag test: true only when every bit of AutomaticElementSelection is set in the
        /// template's capabilities.
        /// </summary>
        public bool ShowPointVisibilityOptions => (LayerStylingCapabilities & LayerStylingCapabilities.AutomaticElementSelection) == LayerStylingCapabilities.AutomaticElementSelection;

        [CategoryVisibility]
        [LtNestedObject(ApplyParentCategory = true, Condition = nameof(ShowPointVisibilityOptions))]
        public ElementSelectionOptionsTemplateSurrogate ElementSelectionOptions
        {
            // Returns null without the capability. Otherwise it creates the template's options if
            // they are absent, then wraps them once with the current friendly mode and scripting
            // context.
            get
            {
                if (!ShowPointVisibilityOptions)
                    return null;
                if (_elementSelectionOptions == null)
                {
                    if (Template.ElementSelectionOptions == null)
                        Template.CreateElementSelectionOptions();
                    _elementSelectionOptions = new ElementSelectionOptionsTemplateSurrogate(Template.ElementSelectionOptions)
                    {
                        ShowFriendly = ShowFriendly,
                        ScriptingContextProvider = ScriptingContextProvider
                    };
                }
                return _elementSelectionOptions;
            }
        }

        #endregion

        #endregion

        #region IServiceProviderSite

        IServiceProvider IServiceProviderSite.ServiceProvider
        {
            get
            {
                return _sp;
            }
            set
            {
                _sp = value;
            }
        }

        /// <summary>
        /// Asks the site provider first, then the template; the first non-null result wins. The
        /// constructor's ServiceProvider is not consulted here.
        /// </summary>
        public object GetService(Type serviceType)
        {
            object result = _sp?.GetService(serviceType);
            if (result != null)
                return result;

            result = Template.GetService(serviceType);
            if (result != null)
                return result;

            return null;
        }

        #endregion

        #region IEditCommands

        /// <summary>
        /// Offers two commands bound to this surrogate: one switches to friendly mode, the other to
        /// expert mode.
        /// </summary>
        CommandCollection IEditCommands.GetEditCommands(IServiceProvider context)
        {
            var result = new CommandCollection
            {
                new SwitchShowFriendlyCommand(Styles_Resources.Standardansicht, true) {StyleTemplateSurrogate = this},
                new SwitchShowFriendlyCommand(Styles_Resources.Expertenansicht, false) {StyleTemplateSurrogate = this}
            };
            return result;
        }

        #endregion

        #region IStylingSurrogate

        public bool AutoAdaptSizesAtUnitChange { get; set; } = true;

        #endregion
    }
}
