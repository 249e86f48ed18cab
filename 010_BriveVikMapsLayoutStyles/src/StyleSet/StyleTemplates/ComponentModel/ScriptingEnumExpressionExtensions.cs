using System;
using System.Linq;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel
{
    /// <summary>
    /// Helper routines for ScriptingEnumExpression
    /// </summary>
    internal class ScriptingEnumExpressionExtensions
    {
        /// <summary>
        /// Creates a new expression instance from a literal
        /// </summary>
        /// <typeparam name="T">The literals type</typeparam>
        /// <param name="expressionContent">The literal.</param>
        public static ScriptingEnumExpression<T> CreateForLiteral<T>(T expressionContent)
            where T : Enum
        {
            // The expression holds the member name as a string literal.
            var result = new ScriptingEnumExpression<T>();
            result.Expression = ScriptingEnumExpression<T>.ToConstantExpression(expressionContent);
            return result;
        }
    }
}
