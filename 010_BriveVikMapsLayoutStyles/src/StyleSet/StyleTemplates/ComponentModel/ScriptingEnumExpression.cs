using System;
using System.Linq;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel
{
    /// <summary>
    /// Alternative to StyleScriptingExpression for enums. 
    /// </summary>
    internal class ScriptingEnumExpression<TEnum> : StyleScriptingExpression<string>, IExpressionValuePretest where TEnum : Enum
    {
        /// <summary>
        /// Generic constructor
        /// </summary>
        public ScriptingEnumExpression()
        {
        }

        /// <summary>
        /// Evaluates the contained scripting expression.
        /// </summary>
        /// <param name="scriptingContext">The scripting context.</param>
        public TEnum Eval(IScriptingContext scriptingContext)
        {
            // A null result from evaluation maps to default(TEnum), which is the member whose
            // value is 0.
            var str = base.Eval(scriptingContext);
            if (str == null)
            {
                return default(TEnum);
            }
            // Enum.Parse is case-sensitive here and throws on text that is not a member name; a
            // numeric string is accepted even when it is not a defined member.
            var result = (TEnum)Enum.Parse(typeof(TEnum), str);
            return result;
        }

        /// <summary>
        /// Converts an enum literal to its string representaion.
        /// </summary>
        /// <param name="t">The enum literal.</param>
        /// <returns>The string representation</returns>
        public static string ToString(TEnum t)
        {
            var result = t.ToString();
            return result;
        }

        /// <summary>
        /// Converts an enum literal to its string representaion.
        /// By default the same as the other ToString method.
        /// </summary>
        /// <param name="t">The enum literal.</param>
        /// <returns>The string representation</returns>
        public static string ToStringConstant(TEnum t)
        {
            var result = t.ToString();
            return result;
        }

        /// <summary>
        /// Creates a new expression from the enum literal-
        /// </summary>
        /// <param name="t">The enum literal.</param>
        /// <returns>The new expression.</returns>
        public static string ToConstantExpression(TEnum t)
        {
            var result = ToStringConstant(t);
            return result.LiteralToExpression();
        }

        /// <summary>
        /// Converts an string representation to an enum.
        /// </summary>
        /// <param name="enumValueAsString">Thes string literal.</param>
        /// <returns>The enum value.</returns>
        public static TEnum FromStringConstant(string enumValueAsString)
        {
            // Throws ArgumentException for unknown names and ArgumentNullException for null input.
            var result = (TEnum)Enum.Parse(typeof(TEnum), enumValueAsString);
            return result;
        }

        /// <summary>
        /// Converts an expression to an enum value.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>The converted literal , default(TEnum) otherwise.</returns>
        public static TEnum FromConstantExpression(string expression)
        {
            // An expression that is not a string literal yields default(TEnum), so it cannot be
            // told apart from a real literal of the zero member.
            if (!expression.TryExpressionToLiteral<string>(out var enumValueAsString))
            {
                return default(TEnum);
            }
            var result = FromStringConstant(enumValueAsString);
            return result;
        }

        /// <summary>
        /// False when the expression is not a literal or when the literal does not parse;
        /// exceptions are swallowed.
        /// </summary>
        public static bool CanConvertExpressionToEnumLiteral(string expression)
        {
            if (!expression.TryExpressionToLiteral<string>(out var literalAsString))
            {
                return false;
            }
            try
            {
                var result = FromStringConstant(literalAsString);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Errors from the base compile check come first. Expressions that are not literals are not
        /// checked against the enum, and only literals that fail to parse return the enum
        /// conversion error text.
        /// </summary>
        protected override string? InternalGetExpressionError(string expression, IScriptingContextProvider? scriptingContextProvider)
        {
            var result = base.InternalGetExpressionError(expression, scriptingContextProvider);
            if (result != null)
            {
                return result;
            }

            if (!expression.TryExpressionToLiteral<string>(out var literalAsString))
            {
                return null;
            }
            try
            {
                var result2 = FromStringConstant(literalAsString);
                return null;
            }
            catch
            {
                return TypeConverters.StyleTemplateEnumExpressionConverter<TEnum>.GetConversionErrorText();
            }
        }
    }
}
