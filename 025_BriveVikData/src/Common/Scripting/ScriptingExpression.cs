/*
 * Wraps one text expression that is parsed into a lambda over an IScriptingContext, compiled
 * lazily on the first Eval or Compile, and cached until the Expression text changes. Compile and
 * runtime failures do not escape Eval: they are stored in the context's CurrentException and
 * DefaultValue is returned instead. A re-entrancy counter turns a nested evaluation of the same
 * instance into a RecursionException, which is reported the same way. Static helpers convert
 * between plain values and literal expression text, so callers can recognise and produce
 * expressions that hold only a constant. XML serialization persists just the Expression text.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.MakroSupport;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Exceptions;
using BriveVik.Data.Common.Linq;


namespace BriveVik.Data.Common.Scripting
{
    [DebuggerDisplay("{GetType().Name}, Expression={Expression}")]
    [OmitType]
    public class ScriptingExpression<T> : IScriptingExpression, IDisposable, IXmlSerializable
    {

        /// <summary>
        /// Trimmed expression text; replaced by the default expression when it is set to null or
        /// empty while a default exists.
        /// </summary>
        protected string _Expression;

        /// <summary>
        /// Parsed lambda cached by CompileExpression; null means not yet compiled. It can stay set
        /// when a later step of compilation failed, so callers also check _LastCompileError.
        /// </summary>
        protected LambdaExpression _LambdaExpression;

        /// <summary>
        /// Concrete context type seen at compile time, compared only by the DEBUG check below.
        /// </summary>
        protected Type _ScriptingContextType;

        /// <summary>
        /// Wrapper around the compiled delegate that routes each call through ExecuteExpression.
        /// </summary>
        protected Func<IScriptingContext, T> _LambdaExpressionDelegate;

        /// <summary>
        /// Cached compile failure; while it is set, Eval returns DefaultValue without retrying
        /// until Clear resets it.
        /// </summary>
        protected Exception _LastCompileError;

        /// <summary>
        /// Nesting depth of the current evaluation; the base BeginEvaluating refuses to raise it
        /// above 1.
        /// </summary>
        private int _Evaluating;
        private string _DefaultExpression;

        /// <summary>
        /// For T = object the default result is DBNull.Value, so an empty or failing expression
        /// yields a database-style null rather than a plain null; other T keep default(T).
        /// </summary>
        public ScriptingExpression()
        {
            var tType = typeof(T);

            if (tType == typeof(object))
            {
                DefaultValue = (T)(object)DBNull.Value;
            }
        }

        public ScriptingExpression(T defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public Type DataType { get { return typeof(T); } }

        public string Expression
        {
            get
            {
                return _Expression;
            }
            set
            {
                // The comparison uses the untrimmed value, so setting " a " over "a" still trims
                // to "a" and clears the compiled cache.
                if (_Expression == value) { return; }

                _Expression = value == null ? null : value.Trim();

                // Empty text falls back to DefaultExpression, e.g. setting "" with default "=1"
                // stores "=1".
                if (!string.IsNullOrEmpty(_DefaultExpression) && string.IsNullOrEmpty(_Expression))
                {
                    _Expression = _DefaultExpression;
                }

                // Drops the cached lambda, delegate and error so the next Eval recompiles the new
                // text.
                Clear();
            }
        }



        public string DefaultExpression
        {
            get
            {
                return _DefaultExpression;
            }
            set
            {
                if (value == _DefaultExpression) { return; }

                _DefaultExpression = value == null ? null : value.Trim();

                // Applies the new default through the Expression setter only when no expression is
                // set, which also clears the compiled cache.
                if (!string.IsNullOrEmpty(_DefaultExpression) && string.IsNullOrEmpty(_Expression))
                {
                    Expression = _DefaultExpression;
                }
            }
        }

        public Exception CompileError { get { return _LastCompileError; } }

        public T DefaultValue { get; set; }

        public bool PreferInterpretation { get; set; }


        object IScriptingExpression.GetDefaultValue()
        {
            return DefaultValue;
        }


        /// <summary>
        /// Removes every leading '=' before parsing, e.g. "=A+1" becomes "A+1". Overridable to
        /// preprocess the text further.
        /// </summary>
        protected virtual string PrepareExpression()
        {
            string exp = Expression;
            return exp?.TrimStart('=');
        }


        /// <summary>
        /// Calls are removed from non-DEBUG builds; in DEBUG it throws when evaluation uses a
        /// different context type than the one the lambda was compiled against.
        /// </summary>
        [Conditional("DEBUG")]
        private void FailIfScriptingContextTypeChanged(IScriptingContext context)
        {
            if (_ScriptingContextType != null)
            {
                if (_ScriptingContextType != context?.GetType())
                {
                    throw new ArgumentException("75627569: Anderer Scripting-Kontext-Typ (" + context?.GetType().Name + ") zur Laufzeit als zur Kompilierzeit (" + _ScriptingContextType.Name + ")");
                }
            }
        }

        protected LambdaExpression CompileExpression(IScriptingContext context, string expression)
        {

            // A cached lambda is returned as is, even when a compile error was recorded after
            // parsing.
            if (_LambdaExpression != null) { return _LambdaExpression; }
            context.CurrentException = null;
            _LastCompileError = null;

            try
            {
                _LambdaExpression = FilterDynamicExpression.ParseLambda(context, typeof(T), expression, typeof(T) != typeof(object));

                _ScriptingContextType = context?.GetType();

                // Rejects a return type that cannot be assigned to T.
                if ((_LambdaExpression.ReturnType != typeof(T)) && (!typeof(T).IsAssignableFrom(_LambdaExpression.ReturnType)))
                {
                    // Caught below and recorded like a parse error, so for example a bool-valued
                    // expression in a ScriptingExpression<string> fails compilation.
                    throw new Exception("Type '" + typeof(T).Name + "' expected");
                }

                // PreferInterpretation is passed to LambdaExpression.Compile, which may then use
                // the expression interpreter instead of generating IL.
                var d = _LambdaExpression.Compile(PreferInterpretation);

                // The closure captures the compiled delegate, so every call passes through the
                // recursion guard and error capture in ExecuteExpression.
                _LambdaExpressionDelegate = (IScriptingContext exprRow) =>
                {
                    return ExecuteExpression(d, exprRow);
                };

            }
            catch (Exception x)
            {
                // The context gets the error wrapped in a CompilationException while the field
                // keeps the original exception; Eval then overwrites the context's value with the
                // original.
                context.CurrentException = new CompilationException(x.Message, x);
                _LastCompileError = x;
            }

            return _LambdaExpression;
        }

        private T ExecuteExpression(Delegate d, IScriptingContext context)
        {


            // Cleared first so a value left by an earlier evaluation on the same context does not
            // look like an error of this one.
            context.CurrentException = null;

            try
            {
                // Called outside the inner try: if it throws, the counter was not incremented and
                // EndEvaluating must not run.
                BeginEvaluating(context);
                try
                {
                    // A context implementing IScriptingContextExpressionExecutor performs the
                    // invocation itself; otherwise DynamicInvoke is used, which wraps thrown
                    // exceptions in a TargetInvocationException.
                    var se = context as IScriptingContextExpressionExecutor;
                    if (se != null)
                    {
                        return se.ExecuteExpression<T>(d);
                    }
                    else
                    {
                        return (T)d.DynamicInvoke(new object[] { context });
                    }
                }
                finally
                {
                    EndEvaluating(context);
                }
            }
            catch (Exception x)
            {
                // Every failure, including RecursionException, is reported through the context and
                // replaced by DefaultValue.
                context.CurrentException = x;
                return DefaultValue;
            }

        }

        protected Func<IScriptingContext, T> LambdaExpressionDelegate { get { return _LambdaExpressionDelegate; } }

        public T Eval(IScriptingContext scriptingContext)
        {
            // Empty text returns DefaultValue without touching the context's CurrentException.
            if (string.IsNullOrEmpty(Expression)) { return DefaultValue; }

            // Compiles only once; after a failure the stored error is reused instead of reparsing
            // on each call.
            if ((_LastCompileError == null) && (_LambdaExpression == null))
            {
                CompileExpression(scriptingContext, PrepareExpression());
            }

            if (_LastCompileError != null)
            {
                // Reports the original compile exception, not the CompilationException wrapper set
                // during compilation.
                scriptingContext.CurrentException = _LastCompileError;
                return DefaultValue;
            }

            var result = this.LambdaExpressionDelegate(scriptingContext);

            return result;
        }

        /// <summary>
        /// Returns true for empty text or a successful compile and false when a compile error is
        /// recorded; unlike Eval it does not run the expression.
        /// </summary>
        public bool Compile(IScriptingContext scriptingContext)
        {
            if (string.IsNullOrEmpty(Expression))
            {
                return true;
            }

            if (_LambdaExpression == null)
            {
                CompileExpression(scriptingContext, PrepareExpression());
            }

            if (_LastCompileError != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Guards against an expression that, directly or through the context, evaluates this same
        /// instance again; such a nested call fails instead of recursing without end.
        /// </summary>
        protected virtual void BeginEvaluating(IScriptingContext scriptingContext)
        {
            if (_Evaluating > 0)
            {
                throw new RecursionException();
            }

            _Evaluating += 1;
        }

        protected virtual void EndEvaluating(IScriptingContext scriptingContext)
        {
            _Evaluating -= 1;
        }

        /// <summary>
        /// Resets only the compile cache; the expression text and default expression stay.
        /// </summary>
        protected void Clear()
        {
            _LambdaExpression = null;
            _LambdaExpressionDelegate = null;
            _LastCompileError = null;
        }

        /// <summary>
        /// Clears the text directly, bypassing the setter, so DefaultExpression is not substituted.
        /// </summary>
        public virtual void Dispose()
        {
            _Expression = null;
            Clear();
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);
            // Goes through the Expression setter, so trimming, the default fallback and the cache
            // reset all apply.
            Expression = helper.GetAttribute("Expression");
            helper.ReadElements(null);
        }


        public virtual void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);
            // Only the Expression text is written; DefaultExpression, DefaultValue and
            // PreferInterpretation are not persisted.
            helper.WriteAttributeString("Expression", this.Expression);
        }
    }

    public static class ScriptingExpressionExtensions
    {

        /// <summary>
        /// Null or whitespace text yields the caller's defaultResult; otherwise the expression's
        /// own DefaultValue covers failures inside Eval.
        /// </summary>
        public static T EvalOrDefault<T>(this ScriptingExpression<T> expression, IScriptingContext scriptingContext, T defaultResult)
        {
            if ((expression == null) || (string.IsNullOrWhiteSpace(expression.Expression))) { return defaultResult; }

            return expression.Eval(scriptingContext);
        }

        /// <summary>
        /// Produces literal expression text: "abc" becomes "\"abc\"", 1.5 becomes "1.5" and true
        /// becomes "true" in invariant XML form, and an enum value becomes "TypeName.Member". Other
        /// types hit the assertion and fall back to ToString.
        /// </summary>
        public static string LiteralToExpression<T>(this T t)
        {
            if (typeof(T) == typeof(string))
            {
                return "\"" + t?.ToString() + "\"";
            }
            if (typeof(T) == typeof(double))
            {
                return XmlConvert.ToString((double)(object)t);
            }
            if (typeof(T) == typeof(float))
            {
                return XmlConvert.ToString((float)(object)t);
            }
            if (typeof(T) == typeof(bool))
            {
                return XmlConvert.ToString((bool)(object)t);
            }
            if (typeof(T).IsEnum)
            {
                return typeof(T).Name + "." + Enum.GetName(typeof(T), t);
            }

            TraceHelper.Assert(false);

            return t.ToString();
        }

        /// <summary>
        /// Strips one leading '=' and parses the rest as a constant of tResult; when it returns
        /// false, value keeps defaultResult. For string, "=\"abc\"" gives abc; for double, "=1.5"
        /// gives 1.5 in invariant culture. Only string, double, float and bool are recognised;
        /// every other type returns false.
        /// </summary>
        public static bool TryExpressionToLiteral(string expression, Type tResult, object defaultResult, out object value)
        {
            value = defaultResult;

            if (expression == null)
            {
                return false;
            }

            if (expression.StartsWith("="))
            {
                expression = expression.Substring(1);
            }

            if (tResult == typeof(string))
            {
                // A string literal needs a quote at both ends; quotes inside are not unescaped.
                if (
                    (expression.Length >= 2) &&
                    (expression[0] == '\"') &&
                    (expression[expression.Length - 1] == '\"')
                   )
                {
                    value = expression.Substring(1, expression.Length - 2);
                    return true;
                }
                return false;
            }

            if (tResult == typeof(double))
            {
                double d;
                if (double.TryParse(expression, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    value = d;
                    return true;
                }
                return false;
            }

            if (tResult == typeof(float))
            {
                float f;
                if (float.TryParse(expression, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                {
                    value = f;
                    return true;
                }
                return false;
            }

            if (tResult == typeof(bool))
            {
                bool b;
                if (bool.TryParse(expression, out b))
                {
                    value = b;
                    return true;
                }
                return false;
            }

            return false;
        }

        public static bool TryExpressionToLiteral<T>(this string expression, out T value)
        {
            var result = TryExpressionToLiteral(expression, typeof(T), default(T), out object v);
            // When parsing fails v holds boxed default(T), so the cast also succeeds for value
            // types.
            value = (T)v;
            return result;
        }

        public static bool TryExpressionToLiteral<T>(this ScriptingExpression<T> expression, out T value)
        {
            return TryExpressionToLiteral<T>(expression?.Expression, out value);
        }


        public static bool IsExpressionLiteral<T>(string expression)
        {
            T value;
            return TryExpressionToLiteral<T>(expression, out value);
        }

        public static bool IsExpressionLiteral<T>(this ScriptingExpression<T> expression)
        {
            return IsExpressionLiteral<T>(expression?.Expression);
        }

        public static bool IsExpressionLiteral(this IScriptingExpression expression)
        {
            object value;
            // A null expression makes both arguments null and returns false before the type is
            // consulted.
            return TryExpressionToLiteral(expression?.Expression, expression?.DataType, null, out value);
        }

        public static ScriptingExpression<T> CreateForLiteral<T>(T expressionContent, T defaultValue)
        {
            var result = new ScriptingExpression<T>(defaultValue);

            result.Expression = LiteralToExpression<T>(expressionContent);

            return result;
        }

        public static ScriptingExpression<T> CreateForLiteral<T>(T expressionContent)
        {
            // Uses the literal value itself as DefaultValue, so a failing evaluation still yields
            // that value.
            return CreateForLiteral<T>(expressionContent, expressionContent);
        }

    }


    public static class ScriptingExtensions
    {

        public static bool IsExpression(this IScriptingExpression expression)
        {
            // A leading '=' marks a computed expression rather than plain text.
            return (expression?.Expression?.StartsWith("=")) ?? false;
        }

        /// <summary>
        /// Compares data types after unwrapping one generic level, e.g. Nullable&lt;int&gt; against
        /// int; any two types for which IsNumeric holds also count as compatible.
        /// </summary>
        public static bool IsCompatibleTo(this IScriptingExpression expression, Type other)
        {
            if (expression == null) { return false; }

            Type t = other;
            Type tMe = expression.DataType;

            if (tMe.IsGenericType)
            {
                tMe = tMe.GenericTypeArguments.FirstOrDefault() ?? tMe;
            }

            if (t.IsGenericType)
            {
                t = t.GenericTypeArguments.FirstOrDefault() ?? t;
            }

            if (tMe == t)
            {
                return true;
            }

            if (tMe.IsNumeric() && t.IsNumeric())
            {
                return true;
            }


            return false;
        }

    }

}
