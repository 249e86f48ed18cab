/*
 * Adapts a LineStyleTemplate for a property grid by exposing its stroke color, opacity, width,
 * dash style, line join and line cap as expression strings. Every setter hands the template's
 * expression object, the new text and the property's own name to the base class's
 * ModifyExpression, and every getter reads the expression straight back. StrokeColor folds the
 * color and opacity expressions into one Color value. The Condition arguments in the attributes
 * refer by name to the boolean properties ShowStrokeColorFriendly, HideStrokeColorFriendly,
 * ShowLineJoin and ShowLineCap. Because HideStrokeColorFriendly is the negation of
 * ShowStrokeColorFriendly, exactly one of the two color views has a true condition at any time.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing.Design;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Data.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using Color = BriveVik.Drawing.Color;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates
{
    [DefaultResourceClass(typeof(StyleTemplatesResource))]
    class LineStyleTemplateSurrogate : BaseStyleTemplateSurrogate
    {

        static LineStyleTemplateSurrogate()
        {
            // A static constructor runs once, before the first instance is created or a static
            // member is used, so the type is registered with LtPropertySpecTypeDescriptionProvider
            // before any grid describes an instance.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LineStyleTemplateSurrogate));
        }

        public LineStyleTemplateSurrogate(LineStyleTemplate baseStyleTemplate, IServiceProvider serviceProvider) :
            base(baseStyleTemplate, serviceProvider)
        {
        }

        public LineStyleTemplate LineStyleTemplate
        {
            // The constructor accepts only a LineStyleTemplate and passes it to the base as
            // Template, which is what makes this cast hold.
            get { return (LineStyleTemplate)Template; }
        }


        /// <summary>
        /// Join and cap visibility both depend on this flag, which is read from the template on
        /// every access and never cached here.
        /// </summary>
        bool AllowEditJoinAndCap
        {
            get { return LineStyleTemplate.AllowEditJoinAndCap; }
        }


        public bool ShowStrokeColorFriendly
        {
            get
            {
                string color;

                // Both expressions must convert to literals, a string for the color and a double
                // for the opacity. If either conversion fails, the combined editor is hidden even
                // when ShowFriendly is true. The parsed values themselves are discarded.
                if (!ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(StrokeColorExpression, out color))
                {
                    return false;
                }

                double opacity;

                if (!ComponentModel.TypeConverters.StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(StrokeOpacityExpression, out opacity))
                {
                    return false;
                }

                return ShowFriendly;
            }
        }

        public bool HideStrokeColorFriendly
        {
            get { return !ShowStrokeColorFriendly; }
        }


        [CategoryDarstellung]
        [PropertyLineColor(Condition = "ShowStrokeColorFriendly")]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        [Editor(typeof(ColorAllowTransparencyDropDownEditor), typeof(LTTypeEditor))]
        public Color StrokeColor
        {
            // The color and opacity expressions are read together, so the grid sees them as one
            // Color value.
            get { return Helper.GetColor(StrokeColorExpression, StrokeOpacityExpression); }

            // SetColor receives one setter for the color and one for the opacity, so a single edit
            // writes both expressions, and each write goes through ModifyExpression.
            set { Helper.SetColor(value, x => StrokeColorExpression = x, x => StrokeOpacityExpression = x); }
        }





        [CategoryDarstellung]
        [PropertyLineColor(Condition = "HideStrokeColorFriendly")]
        [TypeConverter(typeof(ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>))]
        [Editor(typeof(ComponentModel.TypeEditors.StyleTemplateExpressionEditor), typeof(LTTypeEditor))]
        public string StrokeColorExpression
        {
            get { return LineStyleTemplate.StrokeColorExpressionObject.Expression; }
            set { ModifyExpression(LineStyleTemplate.StrokeColorExpressionObject, value, "StrokeColorExpression"); }
        }





        /// <summary>
        /// Order 401 is the only explicit ordering among the stroke properties.
        /// </summary>
        [CategoryDarstellung]
        [PropertyOpacity(Order = 401, Condition = "HideStrokeColorFriendly")]
        [TypeConverter(typeof(ComponentModel.TypeConverters.StyleTemplateExpressionConverter<double>))]
        [Editor(typeof(ExpressionTypeDialogEditor), typeof(LTTypeEditor))]
        public string StrokeOpacityExpression
        {
            get { return LineStyleTemplate.StrokeOpacityExpressionObject.Expression; }
            set { ModifyExpression(LineStyleTemplate.StrokeOpacityExpressionObject, value, "StrokeOpacityExpression"); }
        }





        [CategoryDarstellung]
        [PropertyLineWidth]
        [TypeConverter(typeof(ComponentModel.TypeConverters.StyleTemplateLineWidthExpressionConverter))]
        [Editor(typeof(ComponentModel.TypeEditors.StyleTemplateLineWidthExpressionEditor), typeof(LTTypeEditor))]
        [UI.Treat0AsHaarlinie(true)]
        public string StrokeWidthExpression
        {
            get { return LineStyleTemplate.StrokeWidthExpressionObject.Expression; }
            set { ModifyExpression(LineStyleTemplate.StrokeWidthExpressionObject, value, "StrokeWidthExpression"); }
        }





        [CategoryDarstellung]
        [PropertyDashStyle]
        [TypeConverter(typeof(ComponentModel.TypeConverters.StyleTemplateDashStyleExpressionConverter))]
        [Editor(typeof(ComponentModel.TypeEditors.StyleTemplateDashStyleExpressionEditor), typeof(LTTypeEditor))]
        public string StrokeDashStyleExpression
        {
            get { return LineStyleTemplate.StrokeDashStyleExpressionObject.Expression; }
            set { ModifyExpression(LineStyleTemplate.StrokeDashStyleExpressionObject, value, "StrokeDashStyleExpression"); }
        }





        public bool ShowLineJoin
        {
            // Line join requires ShowFriendly to be false as well as join and cap editing to be
            // allowed, so in friendly mode the join is hidden while the cap can still be shown.
            get { return !ShowFriendly && AllowEditJoinAndCap; }
        }

        [CategoryDarstellung]
        [PropertyLineJoin(Condition = "ShowLineJoin")]
        [TypeConverter(typeof(ComponentModel.TypeConverters.StyleTemplateLineJoinExpressionConverter))]
        [Editor(typeof(ComponentModel.TypeEditors.StyleTemplateLineJoinExpressionEditor), typeof(LTTypeEditor))]
        public string StrokeLineJoinExpression
        {
            get { return LineStyleTemplate.StrokeLineJoinExpressionObject.Expression; }
            set { ModifyExpression(LineStyleTemplate.StrokeLineJoinExpressionObject, value, "StrokeLineJoinExpression"); }
        }





        public bool ShowLineCap
        {
            // Unlike ShowLineJoin this ignores ShowFriendly, so the cap's visibility follows
            // AllowEditJoinAndCap alone.
            get { return AllowEditJoinAndCap; }
        }

        [CategoryDarstellung]
        [PropertyLineCaps(Condition = "ShowLineCap")]
        [TypeConverter(typeof(ComponentModel.TypeConverters.StyleTemplateLineCapExpressionConverter))]
        [Editor(typeof(ComponentModel.TypeEditors.StyleTemplateLineCapExpressionEditor), typeof(LTTypeEditor))]
        public string StrokeLineCapExpression
        {
            get { return LineStyleTemplate.StrokeLineCapExpressionObject.Expression; }
            set { ModifyExpression(LineStyleTemplate.StrokeLineCapExpressionObject, value, "StrokeLineCapExpression"); }
        }
    }
}
