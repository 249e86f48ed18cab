using System;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
    /// <summary>
    /// Allows editing values of some enum type.
    /// </summary>
    internal class StyleTemplateEnumExpressionEditor<TEnum> : StyleTemplateTypedExpressionEditorBase<TEnum>
        where TEnum : Enum
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public StyleTemplateEnumExpressionEditor()
        {
        }

        /// <summary>
        /// Checks whether the expression can be converted to an enum value.
        /// </summary>
        protected override bool CanConvertFromExpression(string expression)
        {
            return ScriptingEnumExpression<TEnum>.CanConvertExpressionToEnumLiteral(expression);
        }

        /// <summary>
        /// Converts an expression to an enum value.
        /// </summary>
        protected override TEnum ConvertFromExpression(string expression)
        {
            var result = ScriptingEnumExpression<TEnum>.FromConstantExpression(expression);
            return result;
        }

        /// <summary>
        /// Converts an enum value, that can be edited by an editor to a constant expression.
        /// </summary>
        protected override string ConvertToExpression(TEnum obj)
        {
            var expression = ScriptingEnumExpression<TEnum>.ToConstantExpression(obj);
            return expression;
        }
    }
}
