/*
 * Typed expression editor for double line widths that uses LineWidthEditor, which works on float
 * values. Editing is allowed only where LineWidthConverterHelper accepts the context.
 */
using BriveVik.Maps.Layout.Styles.UI;
using System;
using System.ComponentModel;
namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
    internal class StyleTemplateLineWidthExpressionEditor : StyleTemplateTypedExpressionEditorBase<double>
    {
        protected override Type GetSpecificEditorType()
        {
            return typeof(LineWidthEditor);
        }

        protected override bool AllowEdit(ITypeDescriptorContext context)
        {
            return LineWidthConverterHelper.CanUseConversionLogic(context);
        }

        protected override object ConvertValueToEditorValue(double value)
        {
            return (float)value;
        }
        /// <summary>
        /// The edit result must be a boxed float; any other type throws on unboxing.
        /// </summary>
        protected override double ConvertEditorValueToValue(object editResult)
        {
            return (float)editResult;
        }
    }
}
