/*
 * Scripting expression for style templates that reads its XML inside a wrapper element and can
 * test a candidate expression for compile errors. The test swaps the candidate into Expression and
 * compiles it against a context bound from the given provider. It then restores the previous
 * expression and unbinds the context. The explicit IExpressionValuePretest member routes to the
 * virtual test, so subclasses can add checks after the compile.
 */
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Maps.Layout.Styles.StyleSet.Scripting;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel
{
    /// <summary>
    /// Validates expression against a set of extended scripting contexts
    /// </summary>
    internal class StyleScriptingExpression<T> : ScriptingExpression<T>, IExpressionValuePretest
    {
        /// <summary>
        /// Generic constructor
        /// </summary>
        public StyleScriptingExpression()
        {
        }

        /// <summary>
        /// Creates a new instance which returns literalValue for its expression.
        /// </summary>
        public StyleScriptingExpression(T literalValue)
        {
            this.Expression = literalValue.LiteralToExpression<T>();
        }

        /// <summary>
        /// Reads the XML.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void ReadXml(XmlReader reader)
        {
            var nrHelper = new LTXmlReaderHelper(reader);
            // swallow <StyleScriptingExpression> and </StyleScriptingExpression>
            nrHelper.ReadElements(base.ReadXml);
            // A single leading "=" is removed after reading, e.g. "=Scale*2" becomes "Scale*2"; a
            // null Expression is left as is.
            if (this.Expression?.StartsWith("=") ?? false)
            {
                this.Expression = this.Expression.Substring(1);
            }
        }

        /// <summary>
        /// Returns null when there is nothing to report: no provider, no bound context, or a
        /// successful compile. Otherwise it returns the compile error message or a generic error
        /// text.
        /// </summary>
        protected virtual string? InternalGetExpressionError(string expression, IScriptingContextProvider? scriptingExpressionProvider)
        {
            if (scriptingExpressionProvider == null)
            {
                return null;
            }
            string? result = null;
            var context = scriptingExpressionProvider.BindScriptingContext();
            Common.Logging.TraceHelper.Assert(context == null || context is Scripting.BaseRenderScriptingContext, false);
            var oldExpression = Expression;
            try
            {
                this.Expression = expression;
                if (context != null)
                {
                    if (!Compile(context))
                    {
                        result = _LastCompileError?.Message ?? Common.Resources.TextFehler;
                    }
                }
            }
            finally
            {
                // Restoring in finally keeps the stored expression unchanged even when Compile
                // throws.
                this.Expression = oldExpression;
                scriptingExpressionProvider.UnbindScriptingContext(context);
            }
            return result;
        }

        string? IExpressionValuePretest.GetExpressionError(string expression, IScriptingContextProvider? scriptingExpressionProvider)
        {
            return InternalGetExpressionError(expression, scriptingExpressionProvider);
        }
    }
}
