/*
 * Typed expression editor for double symbol sizes that reuses LineWidthEditor and does not
 * override AllowEdit.
 */
using BriveVik.Maps.Layout.Styles.UI;
using System;
namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
    internal class StyleTemplateSymbolSizeExpressionEditor : StyleTemplateTypedExpressionEditorBase<double>
    {
        protected override Type GetSpecificEditorType()
        {
            return typeof(LineWidthEditor);
        }

        /// <summary>
        /// Narrowed to float for the editor, so 0.1 comes back as about 0.10000000149.
        /// </summary>
        protected override object ConvertValueToEditorValue(double value)
        {
            return (float)value;
        }
        protected override double ConvertEditorValueToValue(object editResult)
        {
            return (float)editResult;
        }
    }
}
