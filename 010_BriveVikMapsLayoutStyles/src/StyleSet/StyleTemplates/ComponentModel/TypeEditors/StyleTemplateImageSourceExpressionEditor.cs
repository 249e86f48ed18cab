/*
 * Expression editor for image sources that maps between well-known symbol names stored in
 * expressions and the image file names ImageSourceEditor works with.
 */
using System;
using BriveVik.Common.TypeEditors;
using BriveVik.Data.Common.Scripting.UI;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
    internal class StyleTemplateImageSourceExpressionEditor : StyleTemplateTypedExpressionEditorBase<string>
    {
        public static string ExpressionLiteralToFilename(string literal)
        {
            // A literal that names a well-known symbol becomes that symbol's equivalent image if
            // it has one. Any other literal is returned unchanged.
            var wellknownSymbol = WellKnownSymbolsExtensions.FromString(literal);
            if (wellknownSymbol != WellKnownSymbols.None)
            {
                var result = wellknownSymbol.TryGetEquivalentImage(null);
                if (result != null)
                {
                    return result;
                }
            }
            return literal;
        }

        protected override string? ConvertFromExpression(string expression)
        {
            var result = base.ConvertFromExpression(expression);
            // When the base conversion yields null, the raw expression text goes to the editor.
            if (result == null)
            {
                return expression;
            }
            return ExpressionLiteralToFilename(result);
        }

        protected override string ConvertToExpression(string obj)
        {
            var image = obj;
            // The reverse step stores an image that matches a well-known symbol by the symbol's
            // name.
            var symbol = WellKnownSymbolsExtensions.TryGetEquivalentWellKnownSymbol(image);
            if (symbol != WellKnownSymbols.None)
            {
                image = symbol.ToString();
            }
            return base.ConvertToExpression(image);
        }


        protected override Type GetSpecificEditorType()
        {
            return typeof(ImageSourceEditor);
        }
    }
}
