using System.Linq;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel
{
    /// <summary>
    /// Addditional functionality for Maps StyleScriptingExpression.
    /// </summary>
    internal static class StyleScriptingExpressionExtensions
    {
        /// <summary>
        /// Creates a new expression instance from a literal
        /// </summary>
        /// <typeparam name="T">The literals type</typeparam>
        /// <param name="expressionContent">The literal.</param>
        /// <param name="defaultValue">This value can be later retrieved from an instance of StyleScriptingExpression</param>.
        /// <returns>The converted justified expression</returns>
        public static StyleScriptingExpression<T> CreateForLiteral<T>(T expressionContent, T defaultValue)
        {
            // The defaultValue constructor sets Expression first, and the next line overwrites it;
            // the default only survives as whatever state that constructor keeps besides
            // Expression.
            var result = new StyleScriptingExpression<T>(defaultValue);
            result.Expression = expressionContent.LiteralToExpression();
            return result;
        }

        /// <summary>
        /// Creates a new expression instance from a literal
        /// </summary>
        /// <typeparam name="T">The literals type</typeparam>
        /// <param name="expressionContent">The literal.</param>
        /// <returns>The converted justified expression</returns>
        public static StyleScriptingExpression<T> CreateForLiteral<T>(T expressionContent)
        {
            return CreateForLiteral(expressionContent, expressionContent);
        }
    

        /// <summary>
        /// Evaluates the expression; an empty expression gives default(T) (see
        /// ScriptingExpressionExtensions.EvalOrDefault).
        /// </summary>
        public static T EvalOrDefault<T>(this ScriptingExpression<T> expression, IScriptingContext scriptingContext)
        {
            return ScriptingExpressionExtensions.EvalOrDefault(expression, scriptingContext, default(T));
        }
    }
}
