/*
 * Translates between OGC filter objects and scripting expression text in both directions. Going
 * out, ToExpressionString walks comparison, logic and arithmetic nodes recursively, carrying a
 * field type from a literal over to the property on the other side of an operator so field reads
 * are formatted with a matching type. Coming in, text is parsed into a LINQ expression tree by
 * FilterDynamicExpression, and its binary nodes, constants and field-read calls are rebuilt as OGC
 * objects. Unsupported shapes throw inside, but the two text-parsing entry points catch every
 * exception and return null.
 */
using BriveVik.Data.Common.Linq;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc;
using BriveVik.Maps.Layout.Styles.StyleSet.Scripting;
using System;
using System.Linq.Expressions;
using ExpressionType = BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType;

namespace BriveVik.Maps.Layout.Styles.SLD.Internal
{
    internal static class OgcExpressionParser
    {
        /// <summary>
        /// Threshold for whole-number literals: any whose absolute value reaches it is typed and
        /// formatted as Double instead of Integer, e.g. with 10000, "9999" stays Integer while
        /// "10000" and "-10000" become Double. Changing this static field affects every later
        /// conversion.
        /// </summary>
        public static long MaxInteger = 10000;

        /// <summary>
        /// Pairs generated text with the field type it implies; Unknown means the text offers no
        /// type to pass on to the other operand.
        /// </summary>
        private struct ParseResult
        {
            public string Expression;
            public RenderScriptingContextExpressionHelper.FieldTypes ResultType;

            public ParseResult(string expression, RenderScriptingContextExpressionHelper.FieldTypes resultType)
            {
                this.Expression = expression;
                this.ResultType = resultType;
            }
        }

        /// <summary>
        /// A property name becomes a field access formatted for the requested type and reports that
        /// same type back, so it is Unknown when none was requested; literals choose their own
        /// type. Any other node type throws NotSupportedException.
        /// </summary>
        private static ParseResult InternalToExpressionString(
            ExpressionType expression,
            RenderScriptingContextExpressionHelper.FieldTypes fieldType)
        {
            var exprProp = expression as PropertyNameType;

            if (exprProp != null)
            {
                return new ParseResult(RenderScriptingContextExpressionHelper.FormatFieldAccess(
                    exprProp.PropertyName, fieldType),
                    fieldType);
            }

            if (expression as LiteralType is { } exprLit)
            {
                return ToLiteral(exprLit);
            }

            if (expression as BinaryOperatorType is { } exprBinOp)
            {
                var binRes = ToExpressionString(exprBinOp);
                // Parentheses keep the tree's grouping in nested arithmetic. The requested type is
                // not passed into the arithmetic, whose operands type each other, and the result
                // reports Unknown.
                return new ParseResult("(" + binRes.Expression + ")", binRes.ResultType);
            }

            throw new NotSupportedException(string.Format("ExpressionType {0} nicht unterstützt.", expression));
        }

        /// <summary>
        /// Tries an invariant-culture long first, then a double, else keeps String. Numbers are
        /// rewritten in XML form before FormatLiteral, e.g. "42" → Integer "42", "12.50" → Double
        /// "12.5", "abc" → String unchanged.
        /// </summary>
        private static ParseResult ToLiteral(LiteralType lt)
        {
            var resultType = RenderScriptingContextExpressionHelper.FieldTypes.String;
            var literal = lt.LiteralValue;
            if (long.TryParse(literal, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out long longVal))
            {
                // A large integer is converted to double but still prints as a whole number, e.g.
                // 20000 prints as "20000" typed Double.
                if (longVal >= MaxInteger || longVal <= -MaxInteger)
                {
                    resultType = RenderScriptingContextExpressionHelper.FieldTypes.Double;
                    literal = System.Xml.XmlConvert.ToString((double)longVal);
                }
                else
                {
                    resultType = RenderScriptingContextExpressionHelper.FieldTypes.Integer;
                    literal = System.Xml.XmlConvert.ToString(longVal);
                }
            }
            else if (double.TryParse(literal, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double dblVal))
            {
                resultType = RenderScriptingContextExpressionHelper.FieldTypes.Double;
                literal = System.Xml.XmlConvert.ToString(dblVal);
            }

            string literalExpr = RenderScriptingContextExpressionHelper.FormatLiteral(literal, resultType);

            return new ParseResult(literalExpr, resultType);
        }

        /// <summary>
        /// Builds "left op right" text for a two-operand comparison. The right operand is tried
        /// first with no type; if it yields one, as literals do, the left is formatted with it.
        /// Example: pop &gt; 5000 gives the Integer literal first, so pop is formatted as an
        /// Integer field read. The comparison itself reports Unknown; any other operand count
        /// throws InvalidOperationException.
        /// </summary>
        private static ParseResult ToExpressionString(BinaryComparisonOpType binaryComparison)
        {
            if (binaryComparison.Expression.Count == 2)
            {
                var exprRight = InternalToExpressionString(
                    binaryComparison.Expression[1],
                    RenderScriptingContextExpressionHelper.FieldTypes.Unknown
                    );

                if (exprRight.ResultType != RenderScriptingContextExpressionHelper.FieldTypes.Unknown)
                {
                    var exprLeft = InternalToExpressionString(binaryComparison.Expression[0], exprRight.ResultType);

                    string exprResult = exprLeft.Expression + GetOperator(binaryComparison) + exprRight.Expression;
                    return new ParseResult(exprResult, RenderScriptingContextExpressionHelper.FieldTypes.Unknown);
                }
                else
                {
                    var exprLeft = InternalToExpressionString(
                    binaryComparison.Expression[0],
                    RenderScriptingContextExpressionHelper.FieldTypes.Unknown
                    );

                    if (exprLeft.ResultType != RenderScriptingContextExpressionHelper.FieldTypes.Unknown)
                    {
                        // The right side is evaluated a second time so a property there picks up
                        // the left literal's type.
                        exprRight = InternalToExpressionString(binaryComparison.Expression[1], exprLeft.ResultType);

                        string exprResult = exprLeft.Expression + GetOperator(binaryComparison) + exprRight.Expression;
                        return new ParseResult(exprResult, RenderScriptingContextExpressionHelper.FieldTypes.Unknown);
                    }
                    else
                    {
                        // Neither side fixed a type, e.g. two property names, so both keep their
                        // Unknown formatting.
                        string exprResult = exprLeft.Expression + GetOperator(binaryComparison) + exprRight.Expression;
                        return new ParseResult(exprResult, RenderScriptingContextExpressionHelper.FieldTypes.Unknown);
                    }
                }
            }

            throw new InvalidOperationException(string.Format("Für den Vergleich {0} werden 2 Expressions erwartet.", binaryComparison));
        }

        /// <summary>
        /// Maps each comparison class to its scripting operator; an unlisted subclass gets null.
        /// </summary>
        private static string GetOperator(BinaryComparisonOpType binaryOp)
        {
            if (binaryOp is PropertyIsEqualTo)
            {
                return "==";
            }
            else if (binaryOp is PropertyIsGreaterThan)
            {
                return ">";
            }
            else if (binaryOp is PropertyIsGreaterThanOrEqualTo)
            {
                return ">=";
            }
            else if (binaryOp is PropertyIsLessThan)
            {
                return "<";
            }
            else if (binaryOp is PropertyIsLessThanOrEqualTo)
            {
                return "<=";
            }
            else if (binaryOp is PropertyIsNotEqualTo)
            {
                return "!=";
            }

            return null;
        }

        /// <summary>
        /// Takes exactly two operands, comparisons first: two comparisons, one comparison plus one
        /// nested logic op (the comparison always goes left), or two logic ops. The result is
        /// parenthesised so nesting survives in the text; any other combination throws
        /// InvalidOperationException.
        /// </summary>
        private static ParseResult ToExpressionString(BinaryLogicOpType binaryLogicOp)
        {
            string exprLeft = null;
            string exprRight = null;

            if (binaryLogicOp.ComparisonOps.Count == 2)
            {
                exprLeft = ToExpressionString(binaryLogicOp.ComparisonOps[0]);
                exprRight = ToExpressionString(binaryLogicOp.ComparisonOps[1]);
            }
            else if (binaryLogicOp.ComparisonOps.Count == 1 && binaryLogicOp.LogicOps.Count == 1)
            {
                exprLeft = ToExpressionString(binaryLogicOp.ComparisonOps[0]);
                exprRight = ToExpressionString(binaryLogicOp.LogicOps[0]);
            }
            else if (binaryLogicOp.LogicOps.Count == 2)
            {
                exprLeft = ToExpressionString(binaryLogicOp.LogicOps[0]);
                exprRight = ToExpressionString(binaryLogicOp.LogicOps[1]);
            }
            else
            {
                throw new InvalidOperationException(string.Format("Für den Vergleich {0} werden 2 Expressions erwartet.", binaryLogicOp.Function));
            }
            string expr = "(" + exprLeft + GetOperator(binaryLogicOp) + exprRight + ")";
            return new ParseResult(expr, RenderScriptingContextExpressionHelper.FieldTypes.Unknown);
        }

        private static string GetOperator(BinaryLogicOpType logicOpType)
        {
            if (logicOpType is And)
            {
                return "&&";
            }
            else if (logicOpType is Or)
            {
                return "||";
            }

            return null;
        }

        /// <summary>
        /// Only binary comparisons are supported, anything else throws NotImplementedException; the
        /// result type is dropped.
        /// </summary>
        public static string ToExpressionString(ComparisonOpsType expression)
        {
            if (expression as BinaryComparisonOpType is { } compOp)
            {
                return ToExpressionString(compOp).Expression;
            }
            throw new NotImplementedException(string.Format("Unbekannte Vergleichsoperation {0}.", expression));
        }

        /// <summary>
        /// Unlike comparisons, a logic op that is not binary gives an empty string rather than an
        /// exception.
        /// </summary>
        public static string ToExpressionString(LogicOpsType expression)
        {
            if (expression as BinaryLogicOpType is { } logicOp)
            {
                return ToExpressionString(logicOp).Expression;
            }

            return string.Empty;
        }

        private static string GetOperator(BinaryOperatorType binaryOp)
        {
            if (binaryOp is Mul)
            {
                return "*";
            }
            else if (binaryOp is Div)
            {
                return "/";
            }
            else if (binaryOp is Add)
            {
                return "+";
            }
            else if (binaryOp is Sub)
            {
                return "-";
            }

            return null;
        }

        /// <summary>
        /// Same operand-typing order as for comparisons, applied to Mul, Div, Add and Sub: a
        /// literal on either side fixes the type used for a property on the other. The caller adds
        /// the parentheses.
        /// </summary>
        private static ParseResult ToExpressionString(BinaryOperatorType binaryOperator)
        {
            if (binaryOperator.Expression.Count == 2)
            {
                var exprRight = InternalToExpressionString(
                    binaryOperator.Expression[1],
                    RenderScriptingContextExpressionHelper.FieldTypes.Unknown
                    );

                if (exprRight.ResultType != RenderScriptingContextExpressionHelper.FieldTypes.Unknown)
                {
                    var exprLeft = InternalToExpressionString(binaryOperator.Expression[0], exprRight.ResultType);

                    string exprResult = exprLeft.Expression + GetOperator(binaryOperator) + exprRight.Expression;
                    return new ParseResult(exprResult, RenderScriptingContextExpressionHelper.FieldTypes.Unknown);
                }
                else
                {
                    var exprLeft = InternalToExpressionString(
                    binaryOperator.Expression[0],
                    RenderScriptingContextExpressionHelper.FieldTypes.Unknown
                    );

                    if (exprLeft.ResultType != RenderScriptingContextExpressionHelper.FieldTypes.Unknown)
                    {
                        exprRight = InternalToExpressionString(binaryOperator.Expression[1], exprLeft.ResultType);

                        string exprResult = exprLeft.Expression + GetOperator(binaryOperator) + exprRight.Expression;
                        return new ParseResult(exprResult, RenderScriptingContextExpressionHelper.FieldTypes.Unknown);
                    }
                    else
                    {
                        string exprResult = exprLeft.Expression + GetOperator(binaryOperator) + exprRight.Expression;
                        return new ParseResult(exprResult, RenderScriptingContextExpressionHelper.FieldTypes.Unknown);
                    }
                }
            }

            throw new InvalidOperationException(string.Format("Für die Operation {0} werden 2 Expressions erwartet.", binaryOperator));
        }

        /// <summary>
        /// The expected type affects only a top-level property name, which becomes a field access
        /// of that type; a null text is returned as an empty string.
        /// </summary>
        public static string ToExpressionString(ExpressionType expression, RenderScriptingContextExpressionHelper.FieldTypes expectedResultType)
        {
            var res = InternalToExpressionString(expression, expectedResultType);
            var s = res.Expression ?? "";
            return s;
        }

        /// <summary>
        /// Converts a leaf of a parsed LINQ tree: constants become literals and field-read calls
        /// become property names. Anything else, including arithmetic nodes, throws
        /// NotImplementedException, which the public wrappers turn into null.
        /// </summary>
        private static ExpressionType ToOGCExpression(Expression expression, IScriptingContext context)
        {
            if (expression as ConstantExpression is { } ce)
            {
                LiteralType literalType = new LiteralType();
                // Formattable values are written with the invariant culture, so 1.5 becomes "1.5"
                // whatever the thread culture, matching the invariant parse in ToLiteral.
                literalType.LiteralValue = (ce.Value as IFormattable)?.ToString(null, System.Globalization.CultureInfo.InvariantCulture) ?? ce.Value.ToString();
                return literalType;
            }

            if (expression as MethodCallExpression is { } me)
            {
                // A one-argument method named Value is looked through to its argument, whatever
                // type declares it.
                if (me.Method.Name == "Value" && me.Arguments.Count == 1)
                {
                    return ToOGCExpression(me.Arguments[0], context);
                }
                else if (me.Method.DeclaringType == typeof(BaseRenderScriptingContext)
                    && me.Arguments.Count == 1)
                {
                    // Only these four getters with a constant string argument count as field
                    // reads, e.g. GetIntValue("pop") → PropertyName pop; any other argument falls
                    // through to the throw.
                    if (me.Method.Name == "GetIntValue" ||
                        me.Method.Name == "GetStringValue" ||
                        me.Method.Name == "GetDoubleValue" ||
                        me.Method.Name == "GetValue")
                    {
                        var exprStr = me.Arguments[0];
                        if (exprStr as ConstantExpression is { } ce2)
                        {
                            if (ce2.Value as string is { } fieldName)
                            {
                                PropertyNameType propertyNameType = new PropertyNameType();
                                propertyNameType.PropertyName = fieldName;
                                return propertyNameType;
                            }
                        }
                    }
                }
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Null tells ToOGCPredicate to try logic operators instead.
        /// </summary>
        private static BinaryComparisonOpType CreateBinaryComparison(System.Linq.Expressions.ExpressionType t)
        {
            switch (t)
            {
                case System.Linq.Expressions.ExpressionType.Equal:
                    return new PropertyIsEqualTo();
                case System.Linq.Expressions.ExpressionType.NotEqual:
                    return new PropertyIsNotEqualTo();
                case System.Linq.Expressions.ExpressionType.LessThan:
                    return new PropertyIsLessThan();
                case System.Linq.Expressions.ExpressionType.LessThanOrEqual:
                    return new PropertyIsLessThanOrEqualTo();
                case System.Linq.Expressions.ExpressionType.GreaterThan:
                    return new PropertyIsGreaterThan();
                case System.Linq.Expressions.ExpressionType.GreaterThanOrEqual:
                    return new PropertyIsGreaterThanOrEqualTo();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Bitwise And/Or and short-circuit AndAlso/OrElse map to the same OGC And/Or, so the
        /// distinction is not kept.
        /// </summary>
        private static BinaryLogicOpType CreateBinaryLogicOp(System.Linq.Expressions.ExpressionType t)
        {
            switch (t)
            {
                case System.Linq.Expressions.ExpressionType.And:
                case System.Linq.Expressions.ExpressionType.AndAlso:
                    return new And();
                case System.Linq.Expressions.ExpressionType.Or:
                case System.Linq.Expressions.ExpressionType.OrElse:
                    return new Or();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Comparison operands must be leaves that ToOGCExpression understands. For &amp;&amp; and
        /// ||, both sides are converted recursively and sorted by kind into the comparison or logic
        /// list, so a &amp;&amp; (b || c) yields And holding one comparison and one Or; the
        /// logic-op ToExpressionString reads those lists back.
        /// </summary>
        private static OgcUnifiedOpType ToOGCPredicate(BinaryExpression binaryExpression, IScriptingContext context)
        {
            // Vergleiche erzeugen
            var binCompResult = CreateBinaryComparison(binaryExpression.NodeType);
            if (binCompResult != null)
            {
                var left = ToOGCExpression(binaryExpression.Left, context);
                var right = ToOGCExpression(binaryExpression.Right, context);
                binCompResult.Expression.Add(left);
                binCompResult.Expression.Add(right);
                return new OgcUnifiedOpType(binCompResult);
            }

            // Logische Operatoren erzeugen UND + ODER
            var binLogicResult = CreateBinaryLogicOp(binaryExpression.NodeType);
            if (binLogicResult != null)
            {
                // Each side must itself be a binary node, otherwise the Expression overload
                // throws.
                var left = ToOGCPredicate(binaryExpression.Left, context);
                var right = ToOGCPredicate(binaryExpression.Right, context);
                if (left.OgcComparisonOp != null)
                {
                    binLogicResult.ComparisonOps.Add(left.OgcComparisonOp);
                }
                if (left.OgcLogicOp != null)
                {
                    binLogicResult.LogicOps.Add(left.OgcLogicOp);
                }

                if (right.OgcComparisonOp != null)
                {
                    binLogicResult.ComparisonOps.Add(right.OgcComparisonOp);
                }
                if (right.OgcLogicOp != null)
                {
                    binLogicResult.LogicOps.Add(right.OgcLogicOp);
                }
                return new OgcUnifiedOpType(binLogicResult);
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// A bare boolean field or a negation is not a BinaryExpression and throws here.
        /// </summary>
        private static OgcUnifiedOpType ToOGCPredicate(Expression expression, IScriptingContext context)
        {
            if (expression as BinaryExpression is { } be)
            {
                return ToOGCPredicate(be, context);
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// The last ParseLambda argument is true unless T is object. Any exception from parsing or
        /// conversion yields null, so callers cannot tell a syntax error from an unsupported
        /// construct.
        /// </summary>
        public static ExpressionType ToOGCExpression<T>(IScriptingContext context, string expression)
        {
            try
            {
                var lambdaExpr = FilterDynamicExpression.ParseLambda(context, typeof(T), expression, typeof(T) != typeof(object));

                var result = ToOGCExpression(lambdaExpr.Body, context);
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Parses with a bool result type; returns null on any failure, otherwise a wrapper holding
        /// a comparison or a logic op.
        /// </summary>
        public static OgcUnifiedOpType ToOGCPredicate(IScriptingContext context, string expression)
        {
            try
            {
                var lambdaExpr = FilterDynamicExpression.ParseLambda(context, typeof(bool), expression, true);

                var result = ToOGCPredicate(lambdaExpr.Body, context);

                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Each constructor sets only one of the two properties and leaves the other null, which
    /// ToOGCPredicate checks to sort operands.
    /// </summary>
    public class OgcUnifiedOpType
    {
        public OgcUnifiedOpType(ComparisonOpsType comparisonOp)
        {
            OgcComparisonOp = comparisonOp;
        }
        public OgcUnifiedOpType(LogicOpsType logicOp)
        {
            OgcLogicOp = logicOp;
        }

        public ComparisonOpsType OgcComparisonOp { get; private set; }
        public LogicOpsType OgcLogicOp { get; private set; }
    }
}
