/*
 * Lets a property grid edit a text style template. Most settings are stored as expression strings
 * on the wrapped template, and each setter writes through the base class with change events around
 * it. Where every expression behind a setting is a literal and ShowFriendly is on, one combined
 * property (Font, FontColor, HaloColor) replaces the raw expressions. The Condition attributes
 * name the boolean properties that make this choice. The background symbol and the label placement
 * options are wrapped in nested surrogates that are created on first access and cached in fields;
 * their change events are passed up through the subordinate handlers, and OnShowFriendlyChanged
 * pushes the friendly mode down to every nested surrogate that already exists.
 */
using System;
using System.Linq;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Layout.Styles.StyleSet.Scripting;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates
{
    /// <summary>
    /// Besides the template reached through Template, each instance holds its own state: the cached
    /// nested surrogates and a parked background symbol. That state lives only as long as the
    /// instance and is never shared with another surrogate.
    /// </summary>
    [BriveVik.Common.PropertyGrid.DefaultResourceClass(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleTemplatesResource))]
    internal class TextStyleTemplateSurrogate : BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates.BaseStyleTemplateSurrogate
    {
        /// <summary>
        /// Holds the background symbol that was removed when EnableBackgroundSymbol was set to
        /// false. Setting it to true again puts this same template back, with all its edited
        /// settings, instead of building a fresh default. The field is not cleared on restore, so
        /// the next disable simply overwrites it.
        /// </summary>
        private BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.PunctiformStyleTemplate _parkedBackgroundSymbol;

        #region Ctor
        // Static constructor
        static TextStyleTemplateSurrogate()
        {
            // Register the type description provider
            BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates.TextStyleTemplateSurrogate));
        }
        #endregion Ctor

        #region Properties
        /// <summary>
        /// Gets the style template properties.
        /// </summary>
        public TextStyleTemplate TextStyleTemplate
        {
            // The Template held by the base class is cast on every access. If it holds any other
            // template type, this throws InvalidCastException.
            get { return (TextStyleTemplate)this.Template; }
        }        
        #endregion Properties

        /// <summary>
        /// Only nested surrogates that already exist are updated here. Ones created later copy
        /// ShowFriendly in their getters, so they never start out in the wrong mode.
        /// </summary>
        protected override void OnShowFriendlyChanged()
        {
            if (_backgroundSymbol != null)
            {
                _backgroundSymbol.ShowFriendly = this.ShowFriendly;
            }
            if (_linearLabelPlacementOptions != null)
            {
                _linearLabelPlacementOptions.ShowFriendly = this.ShowFriendly;
            }
            if (_pointLabelAutoplacementOptions != null)
            {
                _pointLabelAutoplacementOptions.ShowFriendly = this.ShowFriendly;
            }
            if (_arealLabelPlacementOptions != null)
            {
                _arealLabelPlacementOptions.ShowFriendly = this.ShowFriendly;
            }

            // The base runs only after the nested surrogates have been switched, so anything the
            // base does in response already sees the children in the new mode.
            base.OnShowFriendlyChanged();
        }

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="TextStyleTemplateSurrogate"/> class.
        /// </summary>
        /// <param name="baseStyleTemplate">The base style template.</param>
        /// <param name="serviceProvider">The service provider.</param>
        public TextStyleTemplateSurrogate(TextStyleTemplate baseStyleTemplate, IServiceProvider serviceProvider)
            : base(baseStyleTemplate, serviceProvider)
        {
        }
        #endregion Ctor

        #region データ
        /// <summary>
        /// Unlike the other expression properties, this one writes the template property directly
        /// rather than through ModifyExpression. It wraps the assignment in its own changing and
        /// changed events.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryDarstellung]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyTextContent]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters.StyleTemplateScriptedTextConverter))]
        [System.ComponentModel.Editor(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors.StyleTemplateScriptedTextEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public string TaggedTextContentExpression
        {
            get { return this.TextStyleTemplate.TaggedTextContentExpression; }
            set
            {
                // The changing event is raised before the write and the changed event after it, so
                // listeners can see the old value and then the new one.
                RaisePropertyChangingEvent("TaggedTextContentExpression");
                this.TextStyleTemplate.TaggedTextContentExpression = value;
                RaisePropertyChangedEvent("TaggedTextContentExpression");
            }
        }
        #endregion データ

        #region Schrift

        /// <summary>
        /// Gets a value indicating whether the font and its related properties can be shown in friendly mode.
        /// </summary>
        public bool ShowFontFriendly
        {
            // The three parsed literals are thrown away; only whether each parse succeeded counts.
            // For example, FontSizeExpression "12.0" is a literal and passes, but an expression
            // that reads a feature field fails, which yields false and keeps the raw expression
            // rows visible.
            get
            {
                // All Expressions must be literals
                string familyNameLiteral;
                if (!StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(this.FontNameExpression,
                    out familyNameLiteral))
                {
                    return false;
                }

                double sizeLiteral;
                if (!StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(this.FontSizeExpression,
                    out sizeLiteral))
                {
                    return false;
                }

                string styleLiteral;
                if (!StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(this.FontStyleExpression,
                    out styleLiteral))
                {
                    return false;
                }

                // Even when all three are literals, the combined Font row is offered only while
                // the surrogate is in friendly mode.
                return this.ShowFriendly;
            }
        }

        /// <summary>
        /// Execute logical negation of the value indicating whether the text symbol font can be displayed as a Font object 
        /// in the friendly editor.
        /// </summary>
        public bool HideFontFriendly
        {
            get
            {
                // This is the Condition of the three font expression properties, while
                // ShowFontFriendly is the Condition of Font, so at any moment the grid shows
                // exactly one of the two forms.
                return !ShowFontFriendly;
            }
        }

        /// <summary>
        /// Gets/sets the font family expression.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryDarstellung]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyFont(Condition = "HideFontFriendly")]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>))]
        [System.ComponentModel.Editor(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors.StyleTemplateExpressionEditor),
         typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public string FontNameExpression
        {
            get
            {
                // The getter returns the stored expression text unchanged, even if it is not a
                // literal.
                return this.TextStyleTemplate.FontNameExpressionObject.Expression;
            }
            set
            {
                // Each expression setter hands ModifyExpression the template's expression object,
                // the new text and this property's name, so the write and its notification go
                // through one shared path.
                ModifyExpression(this.TextStyleTemplate.FontNameExpressionObject, value, "FontNameExpression");
            }
        }

        /// <summary>
        /// Gets/sets the font size expression.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryDarstellung]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyFontSize(Condition = "HideFontFriendly")]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters.StyleTemplateExpressionConverter<double>))]
        [System.ComponentModel.Editor(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors.StyleTemplateExpressionEditor),
         typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public string FontSizeExpression
        {
            get
            {
                // Reads the raw size expression. The friendly Font property parses this as a
                // double and narrows it to a float.
                return this.TextStyleTemplate.FontSizeExpressionObject.Expression;
            }
            set
            {
                // A write here can change the result of ShowFontFriendly, for example when a
                // literal size is replaced by a scripted one.
                ModifyExpression(this.TextStyleTemplate.FontSizeExpressionObject, value, "FontSizeExpression");
            }
        }

        /// <summary>
        /// Gets/sets the font style expression.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryDarstellung]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyFontStyle(Condition = "HideFontFriendly")]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters.StyleTemplateEnumExpressionConverter<BriveVik.Drawing.FontStyle>))]
        [System.ComponentModel.Editor(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors.StyleTemplateEnumExpressionEditor<BriveVik.Drawing.FontStyle>),
         typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public string FontStyleExpression
        {
            get
            {
                // The editor attributes treat this as a FontStyle enum expression, while the
                // checks in ShowFontFriendly and Font read its literal as a string.
                return this.TextStyleTemplate.FontStyleExpressionObject.Expression;
            }
            set
            {
                // Like the other font expressions, this write goes through ModifyExpression under
                // its own property name.
                ModifyExpression(this.TextStyleTemplate.FontStyleExpressionObject, value, "FontStyleExpression");
            }
        }

        /// <summary>
        /// Gets/sets the font.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryDarstellung]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyFont(Condition = "ShowFontFriendly")]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Layout.Styles.UI.MapFontConverter))]
        [System.ComponentModel.Editor(typeof(BriveVik.Maps.Layout.Styles.UI.MapFontEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public BriveVik.Drawing.Font Font
        {
            get
            {
                // The conditions "HideFontFriendly" and "ShowFontFriendly" should ensure that getter and setter
                // of this property are never called if the properties edited by this property are not literals.

                // All Expressions must be literals
                string familyNameLiteral;
                if (!StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(this.FontNameExpression,
                    out familyNameLiteral))
                {
                    // If any font expression is not a literal, the getter returns null rather than
                    // throwing, which covers a grid that reads it before the conditions are
                    // re-evaluated.
                    return null;
                }

                double sizeLiteral;
                if (!StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(this.FontSizeExpression,
                    out sizeLiteral))
                {
                    return null;
                }

                string styleLiteral;
                if (!StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(this.FontStyleExpression,
                    out styleLiteral))
                {
                    return null;
                }

                // Parse style expression to object member
                BriveVik.Drawing.FontStyle style = (BriveVik.Drawing.FontStyle)Enum.Parse(typeof(BriveVik.Drawing.FontStyle), styleLiteral, true);

                // Create the font
                BriveVik.Drawing.Font font = new BriveVik.Drawing.Font(familyNameLiteral, (float)sizeLiteral, style, BriveVik.Drawing.GraphicsUnit.World);
                // Example: name "Arial", size 12.0 and style "Bold" give a Font("Arial", 12f,
                // Bold, World). The World unit means the size is not tied to points or pixels.
                return font;
            }
            // A null value throws NullReferenceException at the first dereference. The three
            // assignments run in order, each through its own setter with its own change
            // notification, and nothing groups them into a single edit.
            set
            {
                // Set the members of the font object as expressions
                FontNameExpression = value.FontFamily.Name.LiteralToExpression();
                FontSizeExpression = value.Size.LiteralToExpression();
                // The style is written as its enum name, which the getter reads back with
                // Enum.Parse, so a style survives the round trip.
                FontStyleExpression = value.Style.ToString().LiteralToExpression();
            }
        }

        #endregion Schrift

        #region Schriftfarbe

        /// <summary>
        /// Gets a value indicating whether the text color and opacity can be displayed in friendly mode.
        /// </summary>
        public bool ShowFontColorFriendly
        {
            get
            {
                // All Expressions must be literals
                string colorLiteral;
                // Both the color and the opacity must be literals. Either one being scripted turns
                // the combined FontColor row off.
                if (!StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(this.FontColorExpression,
                    out colorLiteral))
                {
                    return false;
                }

                double opacity;
                if (!StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(this.FontOpacityExpression,
                    out opacity))
                {
                    return false;
                }

                // As with the font, literal values only allow the combined row; friendly mode must
                // also be on.
                return this.ShowFriendly;
            }
        }

        /// <summary>
        /// Execute logical negation of the value indicating whether the text color can be displayed as a Color object 
        /// in the friendly editor.
        /// </summary>
        public bool HideStrokeColorFriendly
        {
            // This is the Condition of FontColorExpression and FontOpacityExpression, which are
            // shown exactly when the combined FontColor row is hidden.
            get { return !ShowFontColorFriendly; }
        }

        /// <summary>
        /// Gets the Expression which determines the text color.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryDarstellung]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyTextColor(Condition = "HideStrokeColorFriendly")]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>))]
        [System.ComponentModel.Editor(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors.StyleTemplateExpressionEditor),
         typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public string FontColorExpression
        {
            get
            {
                // Returns the stored text of the color expression without any parsing.
                return this.TextStyleTemplate.FontColorExpressionObject.Expression;
            }
            set
            {
                // Changing this to a non-literal hides FontColor and reveals the two raw
                // expressions.
                ModifyExpression(this.TextStyleTemplate.FontColorExpressionObject, value, "FontColorExpression");
            }
        }

        /// <summary>
        /// Gets the Expression which determines the transparency for the text color.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryDarstellung]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyOpacity(Condition = "HideStrokeColorFriendly")]
        [System.ComponentModel.TypeConverter(typeof(StyleTemplateExpressionConverter<double>))]
        [System.ComponentModel.Editor(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors.StyleTemplateExpressionEditor),
         typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public string FontOpacityExpression
        {
            get
            {
                // Returns the stored opacity expression text without any parsing.
                return this.TextStyleTemplate.FontOpacityExpressionObject.Expression;
            }
            set
            {
                // This write goes through ModifyExpression in the same way as the color
                // expression.
                ModifyExpression(this.TextStyleTemplate.FontOpacityExpressionObject, value, "FontOpacityExpression");
            }
        }

        /// <summary>
        /// Gets/sets the color.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryDarstellung]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyTextColor(Condition = "ShowFontColorFriendly")]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
        [System.ComponentModel.Editor(typeof(BriveVik.Common.TypeEditors.ColorAllowTransparencyDropDownEditor),
         typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public BriveVik.Drawing.Color FontColor
        {
            get
            {
                // The helper builds a single Color from the color expression and the opacity
                // expression.
                return BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal.Helper.GetColor(this.FontColorExpression, this.FontOpacityExpression);
            }
            set
            {
                // The helper splits the color into two expression strings and sets each through
                // the lambdas. Both therefore go through the normal expression setters and raise
                // their own events.
                BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal.Helper.SetColor(value, _x => FontColorExpression = _x, _x => FontOpacityExpression = _x);
            }
        }

        #endregion Schriftfarbe

        #region Texteffekt
        /// <summary>
        /// Here the text effect is not stored; it is worked out from the halo width.
        /// RefreshProperties.All makes the grid re-query every property after a change, so
        /// conditions such as ShowHaloWidth and ShowHaloColorFriendly are re-evaluated.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryTextEffect]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyTextEffect]
        [System.ComponentModel.TypeConverter(typeof(ReducedTextEffectTypeConverter))]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public BriveVik.Common.Graphics.Text.TextEffect TextEffect
        {
            get
            {
                // The width is parsed as a float here, while the setter parses it as a double.
                float haloWidthLiteral;
                if (StyleTemplateExpressionConverter<float>.TryExpressionToLiteral(HaloWidthExpression,
                    out haloWidthLiteral) && haloWidthLiteral <= 0.0f)
                {
                    // None is reported only when the width is a literal of zero or less. For
                    // example, "0.0" gives None, "1.5" gives Halo, and a scripted width that
                    // cannot be parsed as a literal also gives Halo.
                    return BriveVik.Common.Graphics.Text.TextEffect.None;
                }
                else
                {
                    return BriveVik.Common.Graphics.Text.TextEffect.Halo;
                }
            }
            set
            {
                double haloWidthLiteral;
                // Choosing Halo while the width is exactly zero would otherwise read back as None
                // at once. The width is therefore raised to "0.1", which the getter turns into
                // Halo.
                if (value == BriveVik.Common.Graphics.Text.TextEffect.Halo &&
                    StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(HaloWidthExpression, out haloWidthLiteral)
                    && haloWidthLiteral == 0.0)
                {
                    // If the width is any other literal, or an expression, choosing Halo leaves it
                    // as it is.
                    HaloWidthExpression = "0.1";
                }

                if (!value.Equals(BriveVik.Common.Graphics.Text.TextEffect.Halo))
                {
                    // Any value other than Halo stores a width of "0.0". The getter maps that back
                    // to None, so choosing None sticks.
                    HaloWidthExpression = "0.0";
                }
            }
        }

        /// <summary>
        /// Determines, whether in friendly mode the halo color and its transparency can be shown.
        /// </summary>
        /// <returns>
        /// Whether the halo color and its transparency can be shown.
        /// </returns>
        private bool CanShowHaloColorFriendly()
        {
            // All Expressions must be literals
            string haloColorLiteral;
            // This check looks only at whether the expressions are literals. It ignores both
            // ShowFriendly and TextEffect, and the two callers below add those checks in different
            // ways.
            if (!StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(this.HaloColorExpression,
                out haloColorLiteral))
            {
                return false;
            }

            double haloOpacityLiteral;
            if (!StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(this.HaloOpacityExpression,
                out haloOpacityLiteral))
            {
                return false;
            }

            // True only when both the halo color and the halo opacity parse as literals.
            return true;
        }

        /// <inheritdoc cref="CanShowHaloColorFriendly()" />
        public bool ShowHaloColorFriendly
        {
            get
            {
                // With no effect there is no halo color to edit, so the combined row is hidden
                // whatever the expressions hold.
                if (this.TextEffect == BriveVik.Common.Graphics.Text.TextEffect.None)
                {
                    return false;
                }

                if (!CanShowHaloColorFriendly())
                {
                    return false;
                }

                // The combined HaloColor row needs an active effect, literal color and opacity,
                // and friendly mode.
                return this.ShowFriendly;
            }
        }

        /// <summary>
        /// This is the Condition of the raw halo color and opacity rows. Unlike
        /// ShowHaloColorFriendly, it does not look at TextEffect. Example: in friendly mode with
        /// literal values and effect None, both properties are false, so no halo color row is
        /// shown; with a scripted color, the raw rows appear even when the effect is None.
        /// </summary>
        public bool ShowHaloColorSeparated
        {
            get
            {
                if (!this.ShowFriendly)
                {
                    return true;
                }

                if (!CanShowHaloColorFriendly())
                {
                    return true;
                }

                // False only in friendly mode with literal values, where HaloColor shows those
                // values instead.
                return false;
            }
        }

        /// <summary>
        /// Gets the Expression which determines the halo color.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryTextEffect]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyHaloColor(Condition = "ShowHaloColorSeparated")]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>))]
        [System.ComponentModel.Editor(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors.StyleTemplateExpressionEditor),
         typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public string HaloColorExpression
        {
            get
            {
                // Returns the stored halo color expression without any parsing.
                return this.TextStyleTemplate.HaloColorExpressionObject.Expression;
            }
            set
            {
                // Changing this can switch between HaloColor and the raw halo rows, because the
                // choice depends on whether it is a literal.
                ModifyExpression(this.TextStyleTemplate.HaloColorExpressionObject, value, "HaloColorExpression");
            }
        }

        /// <summary>
        /// Gets the Expression which determines the transparency for the halo color.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryTextEffect]
        [BriveVik.Common.PropertyGrid.LTPropertyRes("HaloTransparenz", Order = 631, Condition = "ShowHaloColorSeparated")]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters.StyleTemplateExpressionConverter<double>))]
        [System.ComponentModel.Editor(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors.StyleTemplateExpressionEditor),
         typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public string HaloOpacityExpression
        {
            get
            {
                // Returns the stored halo opacity expression without any parsing.
                return this.TextStyleTemplate.HaloOpacityExpressionObject.Expression;
            }
            set
            {
                // Like the halo color, this write goes through ModifyExpression under its own
                // name.
                ModifyExpression(this.TextStyleTemplate.HaloOpacityExpressionObject, value, "HaloOpacityExpression");
            }
        }

        /// <summary>
        /// Gets/sets the color.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryTextEffect]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyEffectColor(Condition = "ShowHaloColorFriendly")]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
        [System.ComponentModel.Editor(typeof(BriveVik.Common.TypeEditors.ColorAllowTransparencyDropDownEditor),
         typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public BriveVik.Drawing.Color HaloColor
        {
            get
            {
                // Same combination as FontColor, but from the halo color and halo opacity
                // expressions.
                return BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal.Helper.GetColor(this.HaloColorExpression, this.HaloOpacityExpression);
            }
            set
            {
                // The helper splits the color into halo color and halo opacity expressions, each
                // written through its own setter.
                BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal.Helper.SetColor(value, _x => HaloColorExpression = _x, _x => HaloOpacityExpression = _x);
            }
        }

        /// <summary>
        /// Determines, whether the property HaloWidthExpression should be shown.
        /// </summary>
        public bool ShowHaloWidth
        {
            // Because TextEffect is derived from the width, this hides the width row exactly when
            // a literal width of zero or less is stored.
            get { return this.TextEffect != BriveVik.Common.Graphics.Text.TextEffect.None; }
        }

        /// <summary>
        /// Edits to this width feed TextEffect directly, so a change here can flip the effect
        /// between None and Halo.
        /// </summary>
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryTextEffect]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyEffectWidth(Condition = "ShowHaloWidth")]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters.StyleTemplateLineWidthExpressionConverter))]
        [System.ComponentModel.Editor(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors.StyleTemplateLineWidthExpressionEditor),
         typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public string HaloWidthExpression
        {
            get
            {
                // Returns the stored halo width expression, which is the only input TextEffect
                // reads.
                return this.TextStyleTemplate.HaloWidthExpressionObject.Expression;
            }
            set
            {
                // The write goes through ModifyExpression. Only the refresh triggered by
                // TextEffect's attribute re-evaluates the halo conditions; a direct edit here does
                // not carry that attribute.
                ModifyExpression(this.TextStyleTemplate.HaloWidthExpressionObject, value, "HaloWidthExpression");
            }
        }

        #endregion
        #region Textausrichtung

        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryDarstellung]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyHorizontalAlign]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters.StyleTemplateHorizontalExpressionConverter))]
        [System.ComponentModel.Editor(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors.StyleTemplateHorizontalStringAlignmentExpressionEditor),
         typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public string HorizontalAlignmentExpression
        {
            // Returns the stored horizontal alignment expression without any parsing.
            get { return this.TextStyleTemplate.HorizontalAlignmentExpressionObject.Expression; }
            set
            {
                // This row has no Condition, so it is shown in both friendly and expression mode.
                ModifyExpression(this.TextStyleTemplate.HorizontalAlignmentExpressionObject, value,
                    "HorizontalAlignmentExpression");
            }
        }

        /// <summary>
        /// A private property named by a Condition on VerticalAlignmentExpression. The row is shown
        /// only outside friendly mode.
        /// </summary>
        private bool ShowVerticalAlignmentExpression
        {
            get { return !this.ShowFriendly; }
        }

        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryDarstellung]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyVerticalAlign(Condition = "ShowVerticalAlignmentExpression")]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters.StyleTemplateVerticalExpressionConverter))]
        public string VerticalAlignmentExpression
        {
            get { return this.TextStyleTemplate.VerticalAlignmentExpressionObject.Expression; }
            set
            {
                // The write goes through ModifyExpression under this property's name.
                ModifyExpression(this.TextStyleTemplate.VerticalAlignmentExpressionObject, value,
                    "VerticalAlignmentExpression");
            }
        }
        #endregion Textausrichtung
        #region Textfeld

        private const int FirstTextfeldProperty = 210;

        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryTextfeld]
        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.PropertyEnableTextBackground(Order = 205)]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Common.TypeConverter.BoolDefaultTypeConverter))]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public bool EnableBackgroundSymbol
        {
            // The toggle is not stored separately; it reads as true exactly when the template
            // holds a background symbol.
            get { return this.TextStyleTemplate.BackgroundSymbol != null; }
            set
            {
                RaisePropertyChangingEvent("EnableBackgroundSymbol");
                // Disabling keeps the current symbol in the parking field before removing it, so
                // its settings are not lost.
                if (!value)
                {
                    _parkedBackgroundSymbol = this.TextStyleTemplate.BackgroundSymbol;
                    this.TextStyleTemplate.BackgroundSymbol = null;
                }
                else if (_parkedBackgroundSymbol != null)
                {
                    // Re-enabling after a disable restores the parked symbol rather than creating
                    // a new default one.
                    this.TextStyleTemplate.BackgroundSymbol = _parkedBackgroundSymbol;
                }
                else
                {
                    // With nothing parked, a default punctiform symbol is built and attached to
                    // the template.
                    PunctiformStyleTemplate punctBaseStyleTemplate = new PunctiformStyleTemplate();
                    punctBaseStyleTemplate.IsSubordinate = true;
                    // The default symbol takes the text template's unit, so its size is measured
                    // in the same unit as the font size.
                    punctBaseStyleTemplate.Unit = this.TextStyleTemplate.Unit;

                    // The font size expression text is copied as it is, so a scripted font size
                    // also gives a scripted symbol size.
                    punctBaseStyleTemplate.SymbolSizeExpressionObject.Expression = this.FontSizeExpression;
                    // The square symbol's name is formatted as a string literal expression, so the
                    // image source is a constant and not a field reference.
                    punctBaseStyleTemplate.ImageSourceExpressionObject.Expression =
                        WellKnownSymbols.Square.ToString().FormatLiteral(
                            StyleSet.Scripting.RenderScriptingContextExpressionHelper.FieldTypes.String);
                    punctBaseStyleTemplate.FillColorExpressionObject.Expression = "\"#BBBBBB\"";
                    punctBaseStyleTemplate.FillOpacityExpressionObject.Expression = "255.0";

                    this.TextStyleTemplate.BackgroundSymbol = punctBaseStyleTemplate;
                }
                // The changing and changed events wrap the whole switch, whichever of the three
                // branches ran.
                RaisePropertyChangedEvent("EnableBackgroundSymbol");
            }
        }

        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryTextfeld]
        [BriveVik.Common.PropertyGrid.LTPropertyRes("BackgroundSymbolResizeOption", Order = 221, Condition = "EnableBackgroundSymbol")]
        [System.ComponentModel.TypeConverter(typeof(BackgroundSymbolResizeOptionsTypeConverter))]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public BackgroundSymbolResizeOptions BackgroundSymbolResizeOptions
        {
            // Returns the resize option held by the template. The row is shown only while a
            // background symbol exists.
            get { return this.TextStyleTemplate.BackgroundSymbolResizeOptions; }
            set
            {
                RaisePropertyChangingEvent("BackgroundSymbolResizeOptions");
                // The value is written directly to the template between the two events.
                this.TextStyleTemplate.BackgroundSymbolResizeOptions = value;
                RaisePropertyChangedEvent("BackgroundSymbolResizeOptions");
            }
        }

        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryTextfeld]
        [BriveVik.Common.PropertyGrid.LTPropertyRes("GraphicMargin", Order = 222, Condition = "EnableBackgroundSymbol")]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Layout.Styles.UI.LineWidthConverter))]
        public float BackgroundSymbolMargin
        {
            // Returns the margin held by the template. The row is shown only while a background
            // symbol exists.
            get { return this.TextStyleTemplate.BackgroundSymbolMargin; }
            set
            {
                RaisePropertyChangingEvent("BackgroundSymbolMargin");
                // The value is written directly to the template between the two events.
                this.TextStyleTemplate.BackgroundSymbolMargin = value;
                RaisePropertyChangedEvent("BackgroundSymbolMargin");
            }
        }

        /// <summary>
        /// Cached nested surrogate for the background symbol. It stays set after the symbol is
        /// removed, so OnShowFriendlyChanged can still reach it.
        /// </summary>
        private PunctiformStyleTemplateSurrogate _backgroundSymbol;
        /// <summary>
        /// Records which template the cached surrogate wraps. The getter compares this by reference
        /// to notice that the template's symbol has been replaced.
        /// </summary>
        private PunctiformStyleTemplate _backgroundSymbolTemplate;

        [BriveVik.Maps.Layout.Styles.UI.CommonProperties.CategoryTextfeld]
        [BriveVik.Common.PropertyGrid.LtNestedObject(ApplyParentCategory = true, Condition = "EnableBackgroundSymbol")]
        public PunctiformStyleTemplateSurrogate BackgroundSymbol
        {
            get
            {
                // While the symbol is disabled there is nothing to edit, and the grid also hides
                // this row through its Condition.
                if (this.TextStyleTemplate.BackgroundSymbol == null) return null;

                // The surrogate is cached per background symbol, so the change handlers are
                // attached only once. Its edits are passed on through this surrogate's subordinate
                // handlers.
                if (_backgroundSymbol == null || _backgroundSymbolTemplate != this.TextStyleTemplate.BackgroundSymbol)
                {
                    if (_backgroundSymbol != null)
                    {
                        // Before a new surrogate replaces the old one, the old one's handlers are
                        // detached. After that the old surrogate no longer passes changes upward,
                        // and neither surrogate is subscribed twice.
                        _backgroundSymbol.PropertyChanging -= subordinate_PropertyChanging;
                        _backgroundSymbol.PropertyChanged -= subordinate_PropertyChanged;
                    }
                    _backgroundSymbolTemplate = this.TextStyleTemplate.BackgroundSymbol;
                    // The base factory picks the surrogate, and the cast assumes it returns a
                    // PunctiformStyleTemplateSurrogate for a punctiform template; any other type
                    // makes the cast throw.
                    _backgroundSymbol = (PunctiformStyleTemplateSurrogate)BaseStyleTemplate.GetEditSurrogate(this.TextStyleTemplate.BackgroundSymbol, ServiceProvider);
                    // The new surrogate starts in this surrogate's current mode, because
                    // OnShowFriendlyChanged reaches only surrogates that already exist.
                    _backgroundSymbol.ShowFriendly = this.ShowFriendly;
                    _backgroundSymbol.PropertyChanging += subordinate_PropertyChanging;
                    _backgroundSymbol.PropertyChanged += subordinate_PropertyChanged;
                }
                return _backgroundSymbol;
            }
        }
        #endregion Textfeld

        // ---------------------------------------------------
        // Options templates / label placement options
        // ---------------------------------------------------
        #region OptionsTemplates/Labelplacement
        /// <summary>
        /// Determines whether the <see cref="PointLabelAutoplacementOptions"/> should be shown or not.
        /// </summary>
        public bool ShowPointLabelAutoplacementOptions
        {
            get
            {
                // True only when every bit of the PointLabelPlacement flag is set in the layer's
                // styling capabilities.
                return (this.LayerStylingCapabilities & Styles.StyleSet.LayerStylingCapabilities.PointLabelPlacement) ==
                    Styles.StyleSet.LayerStylingCapabilities.PointLabelPlacement;
            }
        }

        private BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates.PointLabelAutoplacementOptionsTemplateSurrogate _pointLabelAutoplacementOptions;

        [BriveVik.Common.PropertyGrid.LtNestedObject(Condition = "ShowPointLabelAutoplacementOptions")]
        public BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates.PointLabelAutoplacementOptionsTemplateSurrogate PointLabelAutoplacementOptions
        {
            get
            {
                // If the template has no point placement options, null is returned and no
                // surrogate is created.
                if (this.TextStyleTemplate.PointLabelAutoplacementOptions == null)
                {
                    return null;
                }

                // The surrogate is created on first access and then kept. It wraps whichever
                // options object the template held at that moment.
                if (_pointLabelAutoplacementOptions == null)
                {
                    // The new surrogate starts with the current friendly mode and scripting
                    // context provider; its events are then routed through the subordinate
                    // handlers.
                    _pointLabelAutoplacementOptions = new BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates.PointLabelAutoplacementOptionsTemplateSurrogate(TextStyleTemplate.PointLabelAutoplacementOptions)
                    {
                        ShowFriendly = this.ShowFriendly,
                        ScriptingContextProvider = this.ScriptingContextProvider
                    };
                    _pointLabelAutoplacementOptions.PropertyChanging += subordinate_PropertyChanging;
                    _pointLabelAutoplacementOptions.PropertyChanged += subordinate_PropertyChanged;
                }
                return _pointLabelAutoplacementOptions;
            }
        }

        /// <summary>
        /// Determines whether the <see cref="LinearLabelPlacementOptions"/> should be shown or not.
        /// </summary>
        public bool ShowLinearLabelPlacementOptions
        {
            get
            {
                // Same flag test as for point placement, using the LineLabelPlacement bit.
                return (this.LayerStylingCapabilities & Styles.StyleSet.LayerStylingCapabilities.LineLabelPlacement) ==
                    Styles.StyleSet.LayerStylingCapabilities.LineLabelPlacement;
            }
        }

        private BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates.LinearLabelPlacementOptionsTemplateSurrogate _linearLabelPlacementOptions;

        [BriveVik.Common.PropertyGrid.LtNestedObject(Condition = "ShowLinearLabelPlacementOptions")]
        public BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates.LinearLabelPlacementOptionsTemplateSurrogate LinearLabelPlacementOptions
        {
            get
            {
                if (this.TextStyleTemplate.LinearLabelPlacementOptions == null)
                {
                    return null;
                }

                // Created on first access and then kept, like the point placement surrogate.
                if (_linearLabelPlacementOptions == null)
                {
                    _linearLabelPlacementOptions = new BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates.LinearLabelPlacementOptionsTemplateSurrogate(this.TextStyleTemplate.LinearLabelPlacementOptions)
                    {
                        ShowFriendly = this.ShowFriendly,
                        ScriptingContextProvider = this.ScriptingContextProvider
                    };
                    // Edits in the nested options surrogate are reported up through this
                    // surrogate's subordinate handlers.
                    _linearLabelPlacementOptions.PropertyChanging += subordinate_PropertyChanging;
                    _linearLabelPlacementOptions.PropertyChanged += subordinate_PropertyChanged;
                }
                return _linearLabelPlacementOptions;
            }

        }

        /// <summary>
        /// Determines whether the <see cref="ArealLabelPlacementOptions"/> should be shown or not.
        /// </summary>
        public bool ShowArealLabelPlacementOptions
        {
            get
            {
                // Same flag test, using the AreaLabelPlacement bit.
                return (this.LayerStylingCapabilities & Styles.StyleSet.LayerStylingCapabilities.AreaLabelPlacement) ==
                    Styles.StyleSet.LayerStylingCapabilities.AreaLabelPlacement;
            }
        }

        private BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates.ArealLabelPlacementOptionsTemplateSurrogate _arealLabelPlacementOptions;

        /// <summary>
        /// Gets the ArealLabelPlacementOptions.
        /// </summary>
        [BriveVik.Common.PropertyGrid.LtNestedObject(Condition = "ShowArealLabelPlacementOptions")]
        public BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates.ArealLabelPlacementOptionsTemplateSurrogate ArealLabelPlacementOptions
        {
            get
            {
                if (this.TextStyleTemplate.ArealLabelPlacementOptions == null)
                {
                    return null;
                }

                // Created on first access and then kept, like the other placement surrogates.
                if (_arealLabelPlacementOptions == null)
                {
                    _arealLabelPlacementOptions = new BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates.ArealLabelPlacementOptionsTemplateSurrogate(this.TextStyleTemplate.ArealLabelPlacementOptions)
                    {
                        ShowFriendly = this.ShowFriendly,
                        ScriptingContextProvider = this.ScriptingContextProvider
                    };
                    // As with the other nested surrogates, the changing and changed events are
                    // passed up through the subordinate handlers.
                    _arealLabelPlacementOptions.PropertyChanging += subordinate_PropertyChanging;
                    _arealLabelPlacementOptions.PropertyChanged += subordinate_PropertyChanged;
                }
                return _arealLabelPlacementOptions;
            }
        }
        #endregion OptionsTemplates/Labelplacement

        protected override void OnUnitEdited(Styles.Units previousUnit, Styles.Units newUnit)
        {
            base.OnUnitEdited(previousUnit, newUnit);
        }

        /// <summary>
        /// Returns true in every state, so the base class offers its priority setting for each text
        /// template.
        /// </summary>
        protected override bool ShowPrioritySetting()
        {
            return true;
        }

        /// <summary>
        /// A text effect converter whose list has one entry taken out, so the grid offers one fewer
        /// effect than the base converter.
        /// </summary>
        private class ReducedTextEffectTypeConverter : Common.Graphics.Text.TextEffectTypeConverter
        {
            #region Konstruktor
            /// <summary>
            /// Creates a new instances of class <see cref="ReducedTextEffectTypeConverter"/>.
            /// </summary>
            public ReducedTextEffectTypeConverter()
            {
                // The entry at index 2 is removed from the descriptions.
                m_Descriptions = m_Descriptions.Where((val, idx) => (idx != 2)).ToArray();
                // The same index is removed from the values, so the descriptions and values stay
                // aligned position by position.
                m_Values = ((object[])m_Values).Where((val, idx) => (idx != 2)).ToArray();
            }
            #endregion Konstruktor
        }
    }
}
