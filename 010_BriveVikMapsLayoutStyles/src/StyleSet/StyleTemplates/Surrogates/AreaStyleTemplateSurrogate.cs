/*
 * Exposes an area style template to a property grid as editable properties: fill color and fill
 * opacity as script expressions, a fill pattern brush, a combined Fill brush built from those
 * three, and an optional border line style. The condition properties ShowColorFriendly and
 * HideColorFriendly pick the view. The combined Fill editor appears only in friendly mode when
 * both expressions reduce to literals; otherwise the raw expression editors are shown. The border
 * is switched by EnableBorderStyle, which parks a removed line template so that enabling it again
 * restores it. BorderStyle wraps the current border template in a cached nested surrogate and
 * re-raises its change events as this surrogate's own, and friendly-mode changes are pushed down
 * to it.
 */
using BriveVik.Data.Common.Scripting;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Layout.Styles.Special;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Common.Logging;
using System;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates
{
    /// <summary>
    /// Casts the base Template to AreaStyleTemplate and relies on the base class for change events
    /// and for validating expressions.
    /// </summary>
    [DefaultResourceClass(typeof(StyleTemplatesResource))]
    internal class AreaStyleTemplateSurrogate: BaseStyleTemplateSurrogate
    {
        #region fields

        /// <summary>
        /// Holds the border template taken off the area by the most recent disable, so that
        /// re-enabling brings back its earlier settings instead of a fresh default border.
        /// </summary>
        private LineStyleTemplate _parkedLineStyleTemplate;
        /// <summary>
        /// Starts as whether the area had a border when the surrogate was built, and becomes true
        /// on any enable. Once true, the enable switch stays visible even in friendly mode.
        /// </summary>
        private bool _initialEnabledBorderStyle;
        /// <summary>
        /// Cached nested surrogate for the border. It is rebuilt when the area's border template no
        /// longer matches the template it was built for.
        /// </summary>
        private LineStyleTemplateSurrogate _borderStyle;
        /// <summary>
        /// Border template the cached surrogate was built for. The BorderStyle getter compares it
        /// with the area's current border to detect a stale cache.
        /// </summary>
        private LineStyleTemplate _borderStyleTemplate;

        #endregion

        #region constructor

        /// <summary>
        /// Registers this type with LtPropertySpecTypeDescriptionProvider once, before the first
        /// instance is created or any static member is used.
        /// </summary>
        static AreaStyleTemplateSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AreaStyleTemplateSurrogate));
        }

        public AreaStyleTemplateSurrogate(AreaStyleTemplate baseStyleTemplate, IServiceProvider serviceProvider)
            : base(baseStyleTemplate, serviceProvider)
        {
            // Read after the base constructor has set Template, so it reflects whether the area
            // has a border at creation.
            _initialEnabledBorderStyle = EnableBorderStyle;
        }

        #endregion

        #region public properties

        public AreaStyleTemplate AreaStyleTemplate => (AreaStyleTemplate)Template;

        #endregion

        #region protected methods

        /// <summary>
        /// Keeps the border surrogate's friendly mode in step with this one; the base call does the
        /// same for the element selection options.
        /// </summary>
        protected override void OnShowFriendlyChanged()
        {
            if (_borderStyle != null)
                _borderStyle.ShowFriendly = ShowFriendly;

            base.OnShowFriendlyChanged();
        }

        #endregion

        #region color properties

        /// <summary>
        /// True only when friendly mode is on and both the fill color expression and the opacity
        /// expression convert to literals, as a string and a double. If either fails to convert,
        /// the Fill editor is hidden and the three raw properties below are shown instead.
        /// </summary>
        public bool ShowColorFriendly
        {
            get
            {
                string colorValue;
                if (!StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(FillColorExpression, out colorValue))
                    return false;

                double opacityValue;
                if (!StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(FillOpacityExpression, out opacityValue))
                    return false;

                return ShowFriendly;
            }
        }

        public bool HideColorFriendly => !ShowColorFriendly;

        /// <summary>
        /// Writes go through ModifyExpression, which validates the text and raises the surrogate
        /// and template change events before and after the assignment.
        /// </summary>
        [CategoryDarstellung]
        [PropertyFill(Condition = nameof(HideColorFriendly))]
        [TypeConverter(typeof(StyleTemplateExpressionConverter<string>))]
        [Editor(typeof(StyleTemplateExpressionEditor), typeof(LTTypeEditor))]
        public string FillColorExpression
        {
            get
            {
                return (string)AreaStyleTemplate.FillColorExpressionObject.Expression;
            }
            set
            {
                ModifyExpression(AreaStyleTemplate.FillColorExpressionObject, value, nameof(FillColorExpression));
            }
        }

        /// <summary>
        /// Opacity expression; like the color expression, it is shown only when the combined Fill
        /// editor is hidden.
        /// </summary>
        [CategoryDarstellung]
        [PropertyOpacity(Order = 301, Condition = nameof(HideColorFriendly))]
        [TypeConverter(typeof(StyleTemplateExpressionConverter<double>))]
        [Editor(typeof(StyleTemplateExpressionEditor), typeof(LTTypeEditor))]
        public string FillOpacityExpression
        {
            get
            {
                return (string)AreaStyleTemplate.FillOpacityExpressionObject.Expression;
            }
            set
            {
                ModifyExpression(AreaStyleTemplate.FillOpacityExpressionObject, value, nameof(FillOpacityExpression));
            }
        }

        /// <summary>
        /// Pattern brush kept alongside the color expressions. A null pattern means a solid fill.
        /// </summary>
        [CategoryDarstellung]
        [PropertyFillStyle(Condition = nameof(HideColorFriendly))]
        [Editor(typeof(BrushVorlageEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushVorlageTypeConverterNullIsSolid))]
        public Brush FillPattern
        {
            get
            {
                var result = AreaStyleTemplate.FillPattern;
                return result;
            }
            set
            {
                // Brushes that CommonBrushComparer reports as equal leave the template untouched
                // and raise no events.
                if (CommonBrushComparer.Instance.Equals(FillPattern, value))
                    return;

                RaisePropertyChangingEvent(nameof(FillPattern));
                // Stores the result of CloneTyped, not the caller's brush instance.
                AreaStyleTemplate.FillPattern = value == null ? null : (Brush)value.CloneTyped<Brush>();
                RaisePropertyChangedEvent(nameof(FillPattern));
            }
        }

        /// <summary>
        /// Friendly editor that presents color, opacity and pattern as one brush.
        /// </summary>
        [CategoryDarstellung]
        [PropertyFill(Condition = nameof(ShowColorFriendly))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        public Brush Fill
        {
            get
            {
                // The color is built from the two expressions. Without a pattern the result is a
                // solid brush in that color; with one, the pattern is recolored with it.
                Color color = Helper.GetColor(FillColorExpression, FillOpacityExpression);
                var brush = FillPattern;
                if (brush == null)
                    brush = new SolidBrush(color);
                else
                    brush = CommonBrush.ReplaceColor(brush, color);

                return brush;
            }
            set
            {
                // Unlike FillPattern, null is rejected here.
                if (value == null)
                    throw new ArgumentNullException(nameof(Fill), "Fill brush cannot be null.");

                // The brush's representative color is written back through the two expression
                // setters, so each passes validation and raises its own events.
                Color color = CommonBrush.GetRepresentativeColor(value);
                Helper.SetColor(color, _x => FillColorExpression = _x, _x => FillOpacityExpression = _x);

                // A solid brush is fully described by the color, so the stored pattern is cleared.
                // Any other brush is kept as the pattern.
                if (value is SolidBrush)
                {
                    FillPattern = null;
                    return;
                }

                Brush colorlessPattern = CommonBrush.ReplaceColor(value, Color.Transparent);
                FillPattern = value;
            }
        }

        #endregion

        #region border style properties

        /// <summary>
        /// Always true in expert mode. In friendly mode it is true only if a border existed at
        /// creation or has been enabled since.
        /// </summary>
        public bool ShowEnableBorderStyle => !ShowFriendly || _initialEnabledBorderStyle;

        /// <summary>
        /// RefreshProperties.All makes the grid re-query all properties, so BorderStyle appears or
        /// disappears with this switch. Enabled simply means the area has a border template.
        /// </summary>
        [CategoryFlaechenumring]
        [LTPropertyRes("FlaechenumringVerwenden", Order = 399, Condition = nameof(ShowEnableBorderStyle))]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool EnableBorderStyle
        {
            get
            {
                return AreaStyleTemplate.BorderStyle != null;
            }
            set
            {
                // Disabling moves the current border into the parked field and removes it from the
                // area.
                if (!value)
                {
                    _parkedLineStyleTemplate = AreaStyleTemplate.BorderStyle;
                    AreaStyleTemplate.BorderStyle = null;
                    return;
                }

                _initialEnabledBorderStyle = true;

                // A parked template is put back as it was, keeping its earlier edits.
                if (_parkedLineStyleTemplate != null)
                {
                    AreaStyleTemplate.BorderStyle = _parkedLineStyleTemplate;
                    return;
                }

                // With nothing parked, a new subordinate border is built: the area's unit, join
                // and cap editing off, and a black stroke of width 1 given as expression literals.
                var lst = new LineStyleTemplate();
                lst.Unit = AreaStyleTemplate.Unit;
                lst.IsSubordinate = true;
                lst.AllowEditJoinAndCap = false;
                lst.StrokeColorExpressionObject.Expression = "\"#000000\"";
                lst.StrokeWidthExpressionObject.Expression = "1";
                AreaStyleTemplate.BorderStyle = lst;
            }
        }

        /// <summary>
        /// Returns null when the area has no border; the Condition on EnableBorderStyle hides it
        /// then as well.
        /// </summary>
        [CategoryFlaechenumring]
        [LtNestedObject(ApplyParentCategory = true, Condition = nameof(EnableBorderStyle))]
        public LineStyleTemplateSurrogate BorderStyle
        {
            get
            {
                if (AreaStyleTemplate.BorderStyle == null)
                    return null;

                // The nested surrogate is cached per border template, so its event subscriptions
                // are made only once. Its changes are forwarded as changes of this surrogate.
                if (_borderStyle == null || _borderStyleTemplate != AreaStyleTemplate.BorderStyle)
                {
                    // Unhooks the old nested surrogate before replacing it, so it stops forwarding
                    // events.
                    if (_borderStyle != null)
                    {
                        _borderStyle.PropertyChanging -= subordinate_PropertyChanging;
                        _borderStyle.PropertyChanged -= subordinate_PropertyChanged;
                    }
                    _borderStyleTemplate = AreaStyleTemplate.BorderStyle;
                    // The cast expects the surrogate factory to return a
                    // LineStyleTemplateSurrogate for a line template.
                    _borderStyle = (LineStyleTemplateSurrogate)BaseStyleTemplate.GetEditSurrogate(AreaStyleTemplate.BorderStyle, ServiceProvider);
                    _borderStyle.ShowFriendly = ShowFriendly;
                    _borderStyle.PropertyChanging += subordinate_PropertyChanging;
                    _borderStyle.PropertyChanged += subordinate_PropertyChanged;
                }

                // Checks that join and cap editing stay off for the border template and that its
                // surrogate hides the line cap.
                TraceHelper.Assert(!AreaStyleTemplate.BorderStyle.AllowEditJoinAndCap);
                TraceHelper.Assert(!_borderStyle.ShowLineCap);
                return _borderStyle;
            }
        }

        #endregion
    }
}
