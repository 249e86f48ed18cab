/*
 * Compiles a MapLibre/Mapbox GL style feature filter, given as JSON tokens, into an expression
 * tree of type Expression<Func<FilterData, bool>>. Evaluate creates the filter parameter and hands
 * the array to EvaluateInner. EvaluateInner looks up the array's first element in
 * OperandToOperation and calls the matching builder, and builders call back into EvaluateInner for
 * nested filters. The static constructor adds the comparison operators to that table, and they all
 * lead to AndedBinaryExpressionMakers. That method emits a TryGetValue lookup on the parameter's
 * Parameters dictionary, or reads GeometryType for "$type" and "geometry-type". Some unrecognised
 * shapes become a constant false and others throw while the tree is built; exceptions raised while
 * the finished filter runs are caught by an outer try/catch that yields false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using System.Linq.Expressions;


namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle
{
    /*
    here is hard to explain but it works
    https://github.com/maplibre/maplibre-gl-js/blob/00c077c87ca9078fb2d30854b68e4d95eafc6ac5/src/style-spec/feature_filter/convert.ts#L8
    */

    public static class ConvertMapLibreToFunc
    {
        /// <summary>
        /// Comparison operator tokens exactly as they appear as the first element of a filter
        /// array; they key NameToBinaryOp and, through the static constructor, OperandToOperation.
        /// </summary>
        private const string EqualOp = "==";
        private const string NotEqualOp = "!=";
        private const string LessThanOp = "<";
        private const string LessThanOrEqualOp = "<=";
        private const string GreaterThanOp = ">";
        private const string GreaterThanOrEqualOp = ">=";

        /// <summary>
        /// Maps each comparison token to the Expression factory that builds it. Every key here is
        /// also registered as a top-level operator by the static constructor, so adding an entry
        /// makes that token dispatchable from EvaluateInner.
        /// </summary>
        private static readonly IDictionary<string, Func<Expression, Expression, BinaryExpression>> NameToBinaryOp =
            new Dictionary<string, Func<Expression, Expression, BinaryExpression>>
                                     {
                                         { EqualOp, Expression.Equal },
                                         { NotEqualOp, Expression.NotEqual },
                                         { LessThanOrEqualOp, Expression.LessThanOrEqual },
                                         { GreaterThanOp, Expression.GreaterThan },
                                         { GreaterThanOrEqualOp, Expression.GreaterThanOrEqual },
                                         { LessThanOp, Expression.LessThan },
                                     };

        /// <summary>
        /// For these operators a feature that lacks the property passes the filter; "==" and the
        /// ordering comparisons fail on a missing property. Example: ["!=", "kind", "x"] is true
        /// when "kind" is absent.
        /// </summary>
        private static readonly string[] DefaultValueIfParameterMissingIsTrue =
        {
            NotEqualOp,
        };

        /// <summary>
        /// Internal dispatch key rather than a MapLibre operator: an array whose first element is
        /// this exact string is routed to the array overload of AndedBinaryExpressionMakers.
        /// </summary>
        private static readonly string AndedBinaryOps = "AndedBinaryOps";
        /// <summary>
        /// Negated membership; its builder wraps the result of In in Expression.Not, so a missing
        /// property (which In maps to false) makes "!in" true.
        /// </summary>
        private const string NotIn = "!in";

        /*
 property	any value	Context-specific property values:
        "$type":
            The corresponding geometry type of the feature: one of Point, LineString, or Polygon.
        "geometry-type":
            Same as removed maplibre "$type" property.
         */
        private const string InConst = "in";

        //From https://github.com/mapbox/mapbox-gl-style-spec/blob/master/style-spec/feature_filter/index.js

        private static readonly IDictionary<string, Func<object[], ParameterExpression, Expression>> OperandToOperation
            = new Dictionary<string, Func<object[], ParameterExpression, Expression>>()
              {
                  { AndedBinaryOps, AndedBinaryExpressionMakers },
                  { InConst, In },
                  { NotIn, (e, p) => Expression.Not(In(e, p)) },
                  { "all", (e, p) => AllOrAny(e, p, false) },
                  { "any", (e, p) => AllOrAny(e, p, true) },
                  { "!has", (e, p) => Expression.Not(Has(e, p)) },
                  { "has", Has },
                  { "match", Match },
                  { "case", Case},
                  { "!", (e, p) => Expression.Not(PerformOnList(e, p)) }
              };

        /// <summary>
        /// Verbs recognised inside nested expression arrays such as ["get", "name"] or ["%",
        /// ["to-number", ["get", "n"]], 2]; they are matched by string equality after Unwrap, not
        /// dispatched through OperandToOperation.
        /// </summary>
        private const string GetVerb = "get";
        private const string TypeOfVerb = "typeof";
        private const string Modulo = "%";
        private const string ToNumber = "to-number";
        private const string Literal = "literal";
        private const string LengthVerb = "length";

        /// <summary>
        /// Builds ["case", condition, ifTrue, ifFalse] as a conditional expression. Only this
        /// single-branch form of exactly four elements is accepted. Each arm goes through
        /// EvaluateInner, so each must be a filter array or a boolean literal.
        /// </summary>
        private static Expression Case(object[] objects, ParameterExpression parameterExpression)
        {
            if (objects.Length == 4)
            {
                var condition = EvaluateInner(objects[1], parameterExpression);
                var ifTrue = EvaluateInner(objects[2], parameterExpression);
                var ifFalse = EvaluateInner(objects[3], parameterExpression);
                var result = Expression.Condition(condition, ifTrue, ifFalse);
                return result;
            }

            // Thrown while the tree is being built, so the runtime try/catch added by Evaluate
            // does not cover it and the exception reaches the caller of Evaluate.
            throw new ArgumentException();
        }

        /// <summary>
        /// Static field initializers run before this body, so OperandToOperation already exists
        /// here; each of the six comparison tokens is mapped to BinaryExpressionMaker so that
        /// ["==", "a", 1] can be dispatched like any other operator.
        /// </summary>
        static ConvertMapLibreToFunc()
        {
            foreach (var b in NameToBinaryOp.Keys)
            {
                OperandToOperation[b] = BinaryExpressionMaker;
            }
        }
        /// <summary>
        /// Builds ["match", ["get", name], labels, output, ..., fallback] as a chain of
        /// conditionals: "name is in labels ? output : rest". The second element must be a "get"
        /// array, otherwise the result is constant false.
        /// </summary>
        private static Expression Match(object[] expression, ParameterExpression parameter)
        {
            // The cast to string throws for a non-string first element; that happens outside the
            // try block, so the exception reaches the caller.
            if (expression[1] is JArray getExpression && (string)getExpression[0].Unwrap() == GetVerb)
            {
                try
                {
                    // Property name token taken from the ["get", name] array; it becomes the name
                    // operand of the generated "in" test.
                    var param = getExpression[1];
                    JToken[] values = null;
                    // Labels may be an array of alternatives or a single token; both end up as a
                    // token array appended to the "in" expression.
                    if (expression[2] is JArray labelArray)
                    {
                        values = labelArray.Select(f => f).ToArray();
                    }
                    else
                    {
                        if (expression[2] is JToken val)
                        {
                            values = new[] { val };
                        }
                    }

                    // Outputs must evaluate to booleans (filters or true/false literals); a string
                    // or number output makes EvaluateInner throw, which the catch below turns into
                    // constant false.
                    var evalTrue = EvaluateInner(expression[3], parameter);
                    Expression evalFalse;
                    // Drops the first label/output pair and evaluates what remains. If three
                    // elements are left (operator, get, fallback), the lone fallback is evaluated
                    // directly; otherwise the shortened array is dispatched as another "match".
                    // Example: ["match", ["get","k"], "a", true, "b", true, false] becomes k in
                    // ["a"] ? true : (k in ["b"] ? true : false).
                    if (expression[4] is JArray || expression[4] is JToken)
                    {
                        var subExpr = expression
                            .ToArray()
                            .Where((e, i) => i != 2 && i != 3)
                            .ToArray();
                        var singleRemaingParameter = subExpr.Length == 3
                            ? subExpr[2]
                            : subExpr;
                        evalFalse = EvaluateInner(singleRemaingParameter, parameter);
                    }
                    else
                    {
                        evalFalse = EvaluateInner(expression[4], parameter);
                    }

                    // Assembles ["in", name, label1, label2, ...] and reuses In. With a single
                    // label this array has three elements, and In treats it as an equality test
                    // instead.
                    var anded = new[] { new JValue(InConst), param }.Concat(values).ToArray();
                    var inExp = EvaluateInner(anded,
                        parameter);
                    var result = Expression.Condition(inExp, evalTrue, evalFalse);
                    return result;
                }
                catch (Exception e)
                {
                    // Any failure while building this match, including a missing index, collapses
                    // the whole match to a constant false instead of propagating.
                    return ParseErrorFalseExp($"{nameof(Match)} {expression}");
                }
            }

            return ParseErrorFalseExp($"{nameof(Match)} {expression}");
        }

        /// <summary>
        /// The info text is ignored; every call returns the shared FalseExp constant, so such
        /// shapes reject every feature rather than throwing.
        /// </summary>
        public static ConstantExpression ParseErrorFalseExp(string info) { return FalseExp; }

        /// <summary>
        /// Public entry point; it takes the top-level filter tokens and returns an uncompiled
        /// lambda over a single FilterData parameter named "filter". Unknown operators
        /// (KeyNotFoundException from the dispatch table) and ArgumentExceptions raised during
        /// building still escape to the caller, because the try block only guards execution of the
        /// finished expression.
        /// </summary>
        public static Expression<Func<FilterData, bool>> Evaluate(this JToken[] expression)
        {
            var parameter = Expression.Parameter(typeof(FilterData), "filter");
            var compiled = EvaluateInner(expression, parameter);
            compiled = AddGlobalWrappingTryBlock(compiled);
            var lambda = Expression.Lambda<Func<FilterData, bool>>(compiled,
                parameter);
            return lambda;
        }

        /// <summary>
        /// Shared constant nodes; expression trees are immutable, so one instance can appear in
        /// many places in the same tree.
        /// </summary>
        private static readonly ConstantExpression TrueExp = Expression.Constant(true);

        private static readonly ConstantExpression FalseExp = Expression.Constant(false);

        /// <summary>
        /// Wraps the body in try/catch(Exception) returning false. Any runtime error in the
        /// generated code, such as a failed cast of a stored value, makes the whole filter reject
        /// the feature instead of throwing into the caller. Both branches are bool, as TryCatch
        /// requires.
        /// </summary>
        private static Expression AddGlobalWrappingTryBlock(Expression body)
        {
            var result = Expression.TryCatch(
                body,
                Expression.Catch(typeof(Exception),
                    FalseExp)
                );

            return result;
        }

        /// <summary>
        /// Central dispatcher used by every builder. A JArray is first copied into an object[] of
        /// its child tokens so builders can index it.
        /// </summary>
        private static Expression EvaluateInner(object input, ParameterExpression parameter)
        {
            if (input is JArray inputArray)
            {
                input = inputArray.Select(e => e).ToArray();
            }

            if (input is object[] expressions)
            {
                // The operator is the first token's text; JValue.ToString gives a string value
                // without quotes, so "all" looks up the "all" entry.
                var op = expressions[0].ToString();
                var operation = OperandToOperation[op];
                var parsedExp = operation(expressions, parameter);
                return parsedExp;
            }

            // Scalar operands are accepted only as boolean literals, either real JSON booleans or
            // the strings "true"/"false" in any letter case.
            if (input is JValue jValue)
            {
                var unwrappedValue = jValue.Unwrap();
                if (unwrappedValue is string stringValue)
                {
                    if (string.Compare(stringValue, "true", StringComparison.OrdinalIgnoreCase) == 0)
                        return TrueExp;
            
                    if (string.Compare(stringValue, "false", StringComparison.OrdinalIgnoreCase) == 0)
                        return FalseExp;
                }

                if (unwrappedValue is bool val)
                {
                    if (!val)
                        return FalseExp;

                    return TrueExp;
                }
            }

            // Any other scalar, such as a number or an ordinary string, is rejected at build time.
            throw new ArgumentException();
        }

        /// <summary>
        /// Handles ["!", filter]: the single operand must be an array, which is evaluated and then
        /// negated by the caller's Expression.Not.
        /// </summary>
        private static Expression PerformOnList(object[] expression, ParameterExpression parameter)
        {
            return EvaluateInner(((JArray)expression[1]).Select(i => i).ToArray(), parameter);
        }

        private static Expression AllOrAny(object[] expression, ParameterExpression parameter, bool isAny)
        {
            // With no operands "all" gives true and "any" gives false.
            if (expression.Length < 2)
                return Expression.Constant(!isAny);

            // Each operand is expected to be a filter array and is enumerated into its child
            // tokens before being evaluated.
            var arrayFromSkip = expression.Skip(1).Select(e => ((JToken)e).ToArray()).ToArray();
            var evaluatedItems = arrayFromSkip.Select(s => EvaluateInner(s, parameter)).ToArray();
            // Expression.And and Expression.Or are the non-short-circuiting forms, so every
            // operand of "all"/"any" runs when the filter is evaluated.
            var combine = isAny ? (Func<Expression, Expression, BinaryExpression>)Expression.Or : Expression.And;
            var complete = evaluatedItems.Combine(combine);
            return complete;
        }

        /// <summary>
        /// Left fold over the operands: [a, b, c] becomes ((a op b) op c). Aggregate without a seed
        /// needs at least one element, which AllOrAny guarantees through its length check.
        /// </summary>
        private static Expression Combine(this IEnumerable<Expression> childs,
            Func<Expression, Expression, BinaryExpression> combiner)
        {
            return childs.Aggregate(combiner);
        }

        /// <summary>
        /// Handles the dispatched comparisons ["op", lhs, rhs]. After reordering, element 1 is the
        /// property (plain name or nested expression array), and element 0 plus element 2 form the
        /// (operator, value) pair.
        /// </summary>
        private static Expression BinaryExpressionMaker(object[] expression, ParameterExpression parameter)
        {
            expression = PutConstOperandSecond(expression);
            var result = AndedBinaryExpressionMakers(expression[1], (expression[0], expression[2]), parameter);
            return result;
        }

        /// <summary>
        /// Swaps elements 1 and 2 only when the third element is a list and the second is not, so
        /// ["==", 5, ["get","x"]] becomes ["==", ["get","x"], 5]. A new array is returned and the
        /// input is left unchanged.
        /// </summary>
        private static object[] PutConstOperandSecond(object[] expression)
        {
            if (expression[2] is System.Collections.IList && !(expression[1] is System.Collections.IList))
                expression = new object[]
                {
                    expression[0],
                    expression[2],
                    expression[1]
                };
            
            return expression;
        }

        /// <summary>
        /// Expected shape is [key, [op, name, value], ...]. Only the first triple after the key is
        /// read; later triples are ignored.
        /// </summary>
        private static Expression AndedBinaryExpressionMakers(object[] expression, ParameterExpression parameter)
        {
            var name = (string)(expression[1] as JArray)[1].Unwrap();
            var right = expression
                .Skip(1)
                .Select(e => (JArray)e)
                .Select(e => ((object)e[0], (object)e[2]))
                .First();

            return AndedBinaryExpressionMakers(name, right, parameter);
        }

        /// <summary>
        /// Builds a single comparison. propertyName is either a name token or a nested expression
        /// array, and expression is the (operator, literal value) pair.
        /// </summary>
        private static Expression AndedBinaryExpressionMakers(
            object propertyName,
            (object, object) expression,
            ParameterExpression parameter)
        {
            // Property names that refer to the feature's geometry kind; they are compared against
            // GeometryType instead of being looked up in Parameters.
            var specialSets = new [] { "$type", "geometry-type" };

            if (propertyName is JArray innerArray)
            {
                // A one-element array such as ["name"] is treated as the bare name.
                if (innerArray.Count == 1)
                {
                    propertyName = innerArray[0];
                }
                else if (innerArray.Count == 2 || innerArray.Count == 3)
                {
                    // Two- or three-element arrays are nested expressions whose first token is the
                    // verb. The literal must unwrap to a string or a double (JSON integers also
                    // unwrap to double); anything else, such as a boolean, falls through to
                    // constant false.
                    var operatorType = ((string)innerArray[0].Unwrap());
                    var (op, value) = expression;
                    value = value.Unwrap();


                    if (value is string || value is double)
                    {

                        if (operatorType == LengthVerb)
                        {
                            if (innerArray[1] is JArray innerArray1)
                            {
                                // ["length", ["get", name]]: compares the character length of the
                                // stored value's text.
                                return LengthAsString(parameter, innerArray1, op, value);
                            }
                        }

                        if (operatorType == GetVerb)
                        {
                            // ["get", name] is reduced to the plain name and routed back through
                            // BinaryExpressionMaker, which re-enters this method on the non-array
                            // path below.
                            var right = (string)innerArray[1].Unwrap();
                            var result = BinaryExpressionMaker(new[] { op, right, value }, parameter);
                            return result;
                        }

                        if (operatorType == TypeOfVerb)
                        {
                            if (innerArray[1] is JArray innerArray2
                                && innerArray2[0].IsStringOfValue(GetVerb))
                            {
                                // ["typeof", ["get", name]]: compares the runtime type name of the
                                // stored value.
                                return TypOfExpression(parameter, innerArray2, op, value);
                            }
                        }

                        if (operatorType == Modulo)
                        {
                            if (innerArray[1] is JArray innerArray2
                                && innerArray2[0].IsStringOfValue(ToNumber)
                                && ((JArray)innerArray2[1])[0]
                                    .IsStringOfValue(GetVerb))
                            {
                                // ["%", ["to-number", ["get", name]], divisor]: compares the
                                // remainder of the stored value after numeric parsing.
                                return ModuloExpression(parameter, innerArray, innerArray2, op, value);
                            }
                        }
                    }

                    // Recognised array length but an unsupported verb, nesting or literal type.
                    return ParseErrorFalseExp($"{nameof(AndedBinaryExpressionMakers)} {propertyName}");
                }
                else
                {
                    // Arrays of zero or more than three elements.
                    return ParseErrorFalseExp($"{nameof(AndedBinaryExpressionMakers)} {propertyName}");
                }
            }

            // From here the name is a plain value; a JSON string unwraps to a CLR string used as
            // the dictionary key.
            propertyName = propertyName.Unwrap();

            // The operator must be one of the six comparison tokens, otherwise the dictionary
            // lookup throws at build time. Only "!=" makes a missing property count as a match.
            var (rightValue, operation, putDefaultValueIfMissing) = (expression.Item2.Unwrap(),
                NameToBinaryOp[(string)expression.Item1.Unwrap()],
                DefaultValueIfParameterMissingIsTrue.Contains((string)expression.Item1.Unwrap()));
            var missingParemeterResult = putDefaultValueIfMissing ? TrueExp : FalseExp;
            // Generated code calls filter.Parameters.TryGetValue(name, out refvalue); the block
            // variable refvalue receives the value through the out argument.
            var propertyAccess = Expression.Property(parameter, "Parameters");
            var propertyNameExp = Expression.Constant(propertyName);
            var refExp = Expression.Variable(typeof(object), "refvalue");
            var missingFilterParam = Expression.Call(propertyAccess, TryGetValueMethod,
                propertyNameExp,
                refExp
            );

            if (!specialSets.Contains<object>(propertyName))
            {
                // The comparison type is taken from the literal: string, double for every JSON
                // number, or bool.
                var guessedType = rightValue.GetType();
                var changeType = false;
                var paramConstValue = (Expression)refExp;
                // For a string literal the stored value is compared through its ToString() text,
                // so the number 5 stored in Parameters equals the literal "5".
                if (guessedType == typeof(string))
                {
                    paramConstValue = paramConstValue.ConvertToString();
                }
                else if (refExp.Type != guessedType)
                {
                    paramConstValue = paramConstValue.ConvertAndCastTo(guessedType);
                    changeType = true;
                }

                var operationOnParameters = operation(paramConstValue,
                    Expression.Constant(rightValue));


                // A stored value that cannot be parsed, such as "abc" against a number, gives
                // FormatException, and the comparison becomes false. Other exceptions are not
                // caught here and reach the global catch added by Evaluate, which makes the entire
                // filter false.
                var tryCatchExp = changeType
                    ? Expression.TryCatch(
                        operationOnParameters,
                        Expression.Catch(
                            typeof(FormatException),
                            FalseExp))
                    : (Expression)operationOnParameters;
                // Scopes refvalue to this comparison and evaluates the comparison only when the
                // lookup succeeded. Example: ["<", "height", 10] on a feature without height
                // yields false without any conversion.
                var parameterBlock = Expression.Block(
                    new[] { refExp },
                    Expression.Condition(
                        missingFilterParam,
                        tryCatchExp,
                        missingParemeterResult));

                return parameterBlock;
            }

            // Geometry-kind names skip the dictionary and the missing-value default: the operator
            // is applied directly to filter.GeometryType and the literal, as in ["==", "$type",
            // "Polygon"].
            var geomTypeAccess = Expression.Property(parameter, "GeometryType");
            var geomTypeOperatonExp = operation(
                geomTypeAccess,
                Expression.Constant(rightValue));

            return geomTypeOperatonExp;
        }

        /// <summary>
        /// Emits TryGetValue(name) ? op(stored.ToString().Length, (int)value) : false. innerArray
        /// is the inner ["get", name] array, and its element 1 is the name. Converting the double
        /// literal to int truncates, so 3.7 compares as 3. A missing property gives false even for
        /// "!=".
        /// </summary>
        private static Expression LengthAsString(ParameterExpression parameter, JArray innerArray,
            object op, object value)
        {
            var propertyAccess = Expression.Property(parameter, "Parameters");
            var propertyNameExp = Expression.Constant(innerArray[1].Unwrap());
            var refExp = Expression.Variable(typeof(object), "refParam");
            var inner1 = NameToBinaryOp[(string)op.Unwrap()].Invoke(
                refExp.ConvertToString().StringLength(),
                Expression.Convert(Expression.Constant(value), typeof(int))
            );


            var parameterBlock = Expression.Block(
                new[] { refExp },
                Expression.Condition(
                    Expression.Call(propertyAccess, TryGetValueMethod,
                        propertyNameExp,
                        refExp
                    ),
                    inner1,
                    FalseExp
                ));

            return parameterBlock;
        }

        /// <summary>
        /// Emits TryGetValue(name) ? op(double.Parse(stored.ToString()) % divisor, value) : false.
        /// The divisor is read from the outer array and the name from the "get" array inside
        /// "to-number". Example: ["==", ["%", ["to-number", ["get","n"]], 2], 0] with n = 7 gives 7
        /// % 2 = 1, so the result is false. A parse failure surfaces at run time and is handled
        /// only by the global catch.
        /// </summary>
        private static Expression ModuloExpression(ParameterExpression parameter, JArray moduloArray,
            JArray innerArray, object op, object value)
        {
            var propertyAccess = Expression.Property(parameter, "Parameters");
            var propertyNameExp = Expression.Constant((string)((JArray)innerArray[1])[1].Unwrap());
            var refExp = Expression.Variable(typeof(object), "refParam");
            var divisorExp = Expression.Constant(moduloArray[2].Unwrap());
            var inner1 = NameToBinaryOp[(string)op.Unwrap()].Invoke(
                Expression.Modulo(
                    refExp.ConvertToString().ParseToDouble(),
                    divisorExp
                ),
                Expression.Constant(value)
            );


            var parameterBlock = Expression.Block(
                new[] { refExp },
                Expression.Condition(
                    Expression.Call(propertyAccess, TryGetValueMethod,
                        propertyNameExp,
                        refExp
                    ),
                    inner1,
                    FalseExp
                ));

            return parameterBlock;
        }

        /// <summary>
        /// Emits TryGetValue(name) ? op(stored.GetType().ToString(), value) : false. The literal is
        /// therefore compared with the CLR full type name, for example System.String for a string
        /// value. A missing property gives false.
        /// </summary>
        private static Expression TypOfExpression(ParameterExpression parameter, JArray innerArray,
            object op, object value)
        {
            var propertyAccess = Expression.Property(parameter, "Parameters");
            var propertyNameExp = Expression.Constant(((string)innerArray[1].Unwrap()));
            var refExp = Expression.Variable(typeof(object), "refParam");
            var inner1 = NameToBinaryOp[(string)op.Unwrap()].Invoke(
                GetType(refExp)
                    .ConvertToString(),
                Expression.Constant(value)
            );

            var parameterBlock = Expression.Block(
                new[] { refExp },
                Expression.Condition(
                    Expression.Call(propertyAccess, TryGetValueMethod,
                        propertyNameExp,
                        refExp
                    ),
                    inner1,
                    FalseExp
                ));

            return parameterBlock;
        }

        /// <summary>
        /// Convert.ChangeType(object, Type), resolved once by exact signature; the null-forgiving
        /// operator assumes the lookup always succeeds.
        /// </summary>
        private static readonly MethodInfo _convertMethod = typeof(Convert).GetMethod("ChangeType",
            new[]
            {
                typeof(object),
                typeof(Type)
            })!;

        private static readonly PropertyInfo _stringLength = typeof(string).GetProperty("Length")!;

        /// <summary>
        /// ChangeType returns object, so the result is unboxed with Expression.Convert to give the
        /// comparison operators typed operands, for example double against a double constant.
        /// </summary>
        private static Expression ConvertAndCastTo(this Expression input, Type valueType)
        {
            var methodCallExpression = Expression.Call(null, _convertMethod,
                input, Expression.Constant(valueType));

            var convert = Expression.Convert(methodCallExpression, valueType);
            return convert;
        }

        /// <summary>
        /// The input must be a string-typed expression; here it is the output of ConvertToString.
        /// </summary>
        private static Expression StringLength(this Expression input)
        {
            var methodCallExpression = Expression.Property(input, _stringLength);
            return methodCallExpression;
        }

        /// <summary>
        /// object.ToString is called virtually, so the runtime override of the stored value runs; a
        /// null stored value throws at run time and ends in the global catch.
        /// </summary>
        private static readonly MethodInfo _toStringMethod = typeof(object).GetMethod("ToString")!;

        private static Expression ConvertToString(this Expression input)
        {
            var methodCallExpression = Expression.Call(input, _toStringMethod);
            return methodCallExpression;
        }

        /// <summary>
        /// double.Parse(string, IFormatProvider), called with the invariant culture so that "3.5"
        /// parses the same way under any thread culture.
        /// </summary>
        private static readonly MethodInfo _parseToDouble =
            typeof(double).GetMethod("Parse", new[] { typeof(string), typeof(IFormatProvider) })!;

        private static Expression ParseToDouble(this Expression input)
        {
            var methodCallExpression = Expression.Call(
                _parseToDouble,
                input, Expression.Constant(System.Globalization.CultureInfo.InvariantCulture));

            return methodCallExpression;
        }

        private static readonly MethodInfo _getTypeMethod =
            typeof(object).GetMethod("GetType")!;

        /// <summary>
        /// Emits a call to object.GetType() on the stored value; TypOfExpression turns the result
        /// into text.
        /// </summary>
        private static Expression GetType(this Expression input)
        {
            var methodCallExpression = Expression.Call(input, _getTypeMethod);
            return methodCallExpression;
        }

        private static readonly MethodInfo _containsKeyMethod =
            typeof(IDictionary<string, object>).GetMethod("ContainsKey")!;

        /// <summary>
        /// Handles ["has", name] as filter.Parameters.ContainsKey(name); any other length throws at
        /// build time. The geometry names get no special treatment here, and "!has" negates this
        /// result.
        /// </summary>
        private static Expression Has(object[] expression, ParameterExpression parameter)
        {
            if (expression.Length != 2)
                throw new ArgumentException("Invalid filter format");
            var propertyPath = ((JValue)expression[1]).Unwrap();
            var propertyAccess = Expression.Property(parameter, "Parameters");
            var methodCallExpression = Expression.Call(propertyAccess, _containsKeyMethod,
                new[]
                {
                    Expression.Constant(propertyPath)
                });
            return methodCallExpression;
        }

        private static readonly MethodInfo TryGetValueMethod =
            typeof(IDictionary<string, object>).GetMethod("TryGetValue")!;

        /// <summary>
        /// Handles membership. The legacy form ["in", name, v1, v2, ...] is used directly, and
        /// fewer than three elements throw at build time.
        /// </summary>
        private static Expression In(object[] expression, ParameterExpression parameter)
        {
            var expressionLength = expression.Length;
            if (expressionLength < 3)
                throw new ArgumentException("Invalid filter format");

            if (expressionLength == 3)
            {
                // The expression form ["in", ["get", name], ["literal", [values]]] is rewritten
                // into the legacy flat form: the name followed by the unwrapped items of the
                // literal's last element.
                if (expression[1] is JArray get
                    && get[0].IsStringOfValue(GetVerb)
                    && expression[2] is JArray literalArray
                    && literalArray[0].IsStringOfValue(Literal))
                {

                    var values = new List<object>() { InConst, get[1].Unwrap() };
                    values.AddRange(((JArray)literalArray.Last()).Select(item => item.Unwrap()));
                    expression = values.ToArray();
                }
                else
                {
                    // Any other three-element form is a single-value membership test, built as
                    // ["==", a, b].
                    return
                        BinaryExpressionMaker(new object[] { EqualOp, expression[1], expression[2] }, parameter);
                }
            }

            {
                var propertyPath = expression[1].Unwrap();
                var propertyAccess = Expression.Property(parameter, "Parameters");
                var constPath = Expression.Constant(propertyPath);
                var valueExp = expression.Skip(2).Select(e => e.Unwrap()).ToArray();
                // The type of the first listed value decides the conversion. All listed values
                // must share it, since each is compared with Expression.Equal against the same
                // typed variable.
                var type = valueExp[0].GetType();
                var newParameter = Expression.Variable(type, "valueFromDict");
                var paramRef = Expression.Variable(typeof(object), "refParam");

                // Strings use a plain cast, so a non-string stored value throws at run time.
                // Numbers and booleans go through Convert.ChangeType like the comparisons do.
                var convert = type != typeof(string)
                              ? paramRef.ConvertAndCastTo(type)
                              : Expression.Convert(paramRef, type);

                var innerAccessExp = Expression.Call(
                    propertyAccess,
                    TryGetValueMethod,
                    constPath,
                    paramRef
                );


                // The conversion sits inside the found branch, after TryGetValue has filled
                // refParam, so it never runs for a missing property; a missing property makes "in"
                // false.
                var valueFromParameters = Expression.Assign(newParameter, convert);


                var equalExpressions = valueExp.Select(
                    value => Expression.Equal(newParameter, Expression.Constant(value))
                );

                // The equality tests are OR-ed without short-circuiting. Example: ["in", "class",
                // "a", "b"] with class = "b" gives ("b" == "a") | ("b" == "b"), which is true.
                var reduceToSingle = equalExpressions
                    .Aggregate(Expression.Or);

                var valuesEqualityBlock = Expression.Block(
                    new[] { newParameter },
                    valueFromParameters, reduceToSingle);

                var finalExpressionBlock = Expression.Block(new[] { paramRef }
                    , Expression.Condition(innerAccessExp, valuesEqualityBlock, FalseExp));

                return finalExpressionBlock;
            }
        }

    

        /// <summary>
        /// Turns a JValue into a plain CLR value: every JSON number becomes double, so 5 and 5.0
        /// compare equal. Strings and booleans keep their type, other token kinds become their
        /// text, and non-JValue inputs, including arrays and already-unwrapped values, are returned
        /// unchanged, so repeated calls are harmless.
        /// </summary>
        public static object Unwrap(this object obj)
        {
            if (obj is JValue jValue)
            {
                if (jValue.Type == JTokenType.Float)
                {
                    return (double)jValue;
                }

                if (jValue.Type == JTokenType.Integer)
                {
                    return (double)jValue;
                }

                if (jValue.Type == JTokenType.String)
                {
                    return (string)jValue;
                }

                if (jValue.Type == JTokenType.Boolean)
                {
                    return (bool)jValue;
                }

                return jValue.ToString();
            }

            return obj;
        }
        /// <summary>
        /// True only when the unwrapped item is a string equal, ordinally, to value; numbers,
        /// arrays and null give false.
        /// </summary>
        private static bool IsStringOfValue(this object item, string value)
        {
            return item.Unwrap() is string itemAsString && itemAsString == value;
        }
    }
}
