/*
 * Evaluates Mapbox GL style values, parsed from JSON into nested lists, strings, numbers and
 * dictionaries, against a tile's zoom level and feature properties held in ParsingTileParameters.
 * ParseTree is the single entry point: it converts scalars, turns legacy stop dictionaries into
 * interpolate expressions, and dispatches lists by their first element to the operator helpers.
 * Those helpers call ParseTree again on their operands, so evaluation recurses through the tree.
 * Numbers come out as float, colour-like strings as Color, and other strings get their {key}
 * templates filled from the properties. Reflection-based helpers at the end map text to enum
 * members by name or EnumMember value.
 */
namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    using BriveVik.Drawing;

    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;

    public static class BasicOperations
    {
        /// <summary>
        /// Operator and keyword names compared with the head of an expression list; nameof yields
        /// the bare identifier text, so this constant is "linear".
        /// </summary>
        private const string linear = nameof(linear);
        private const string exponential = nameof(exponential);
        private const string cubicBezier = "cubic-bezier";
        private const string zoom = nameof(zoom);
        private const string get = nameof(get);
        private const string @case = nameof(@case);
        private const string has = nameof(has);
        private const string notequal = "!=";
        private const string equal = "==";
        private const string lessOrEqual = "<=";
        private const string lesser = "<";
        private const string greater = ">";
        private const string greaterOrEqual = ">=";
        private const string not = "!";
        private const string multiply = "*";
        private const string modulo = "%";
        private const string minus = "-";
        private const string coalesce = nameof(coalesce);
        private const string concat = nameof(concat);
        private const string format = nameof(format);
        private const string match = nameof(match);
        private const string interpolate = nameof(interpolate);
        private const string to_string = "to-string";
        private const string to_number = "to-number";
        private const string to_color = "to-color";
        private const string step = nameof(step);
        private const string stops = nameof(stops);
        private const string literal = nameof(literal);
        private const string slice = nameof(slice);
        private const string length = nameof(length);
        private const string @default = nameof(@default);

        private const string all = nameof(all);

        /// <summary>
        /// Expects [case, cond1, out1, ..., condN, outN, fallback] and returns the evaluated output
        /// of the first condition that evaluates to true; a non-bool result counts as false. For
        /// [case, c1, o1, c2, o2, fb] (count 6), i=1 tests c1, and i=3 tests c2 and equals Count-3,
        /// so fb is returned when neither matches.
        /// </summary>
        public static object Case(List<object> objs, ParsingTileParameters parameters)
        {
            for (var i = 1; true; i += 2)
            {
                var inner = objs[i].ParseTree(parameters);
                if (inner is bool result && result)
                {
                    return objs[i + 1].ParseTree(parameters);
                }

                if (i == objs.Count - 3)
                {
                    return objs.Last().ParseTree(parameters);
                }
            }
        }

        /// <summary>
        /// Unboxes raw JSON number values (long, double) or numeric text to float, using the
        /// invariant culture for text; any other type, including int, throws.
        /// </summary>
        public static float ToFloat(this object input)
        {
            switch (input)
            {
                case float t: return t;
                case double t: return (float)t;
                case Int64 t: return t;
                case string t: return float.Parse(t, CultureInfo.InvariantCulture);
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Evaluates the operand before converting it, so nested expressions and property lookups
        /// can feed arithmetic. Text that won't parse gives NaN instead of throwing, which
        /// FloatCompare and Coalesce depend on.
        /// </summary>
        private static float ParseAsFloat(this object j, ParsingTileParameters parameters)
        {
            var innerResult = j.ParseTree(parameters);
            switch (innerResult)
            {
                case Int64 t: return t;
                case int t: return t;
                case double t: return (float)t;
                case float t: return t;
                case string t:
                    {
                        if (!float.TryParse(t, NumberStyles.Any, CultureInfo.InvariantCulture, out float result))
                        {
                            return float.NaN;
                        }

                        return result;
                    }
            }

            throw new NotImplementedException();
        }

        #region Interpolate

        /// <summary>
        /// Expects [interpolate, [type, params...], [zoom], stop1, out1, stop2, out2, ...]; only
        /// zoom is supported as the input. If objs[1] is not a known type name, the input is read
        /// from objs[1] itself and linear interpolation is used.
        /// </summary>
        public static object Interpolate(List<object> objs, ParsingTileParameters parameters)
        {
            float ConvertToFloat(object j) => BasicOperations.ConvertToFloat(parameters, j);

            var type = (List<object>)objs[1];
            var typeInterpolation = Interpolations.TypeInterpolation.Linear;
            int indexFunctionParam = 2;
            switch (type[0])
            {
                case linear:
                    typeInterpolation = Interpolations.TypeInterpolation.Linear;
                    break;

                case exponential:
                    typeInterpolation = Interpolations.TypeInterpolation.Exponential;
                    break;

                case cubicBezier:
                    typeInterpolation = Interpolations.TypeInterpolation.CubicBezier;
                    break;

                default:
                    indexFunctionParam = 1;
                    break;
            }

            var functionParam = ((List<object>)objs[indexFunctionParam]);
            if ((string)functionParam[0] != zoom)
            {
                throw new NotImplementedException();
            }

            // The exponential base is the type's second element, and cubic-bezier takes its four
            // control values from type[1] to type[4]; linear needs none.
            var expParameter = typeInterpolation switch
            {
                Interpolations.TypeInterpolation.Exponential => new float[] { ConvertToFloat(type[1]), },
                Interpolations.TypeInterpolation.CubicBezier => new float[] { ConvertToFloat(type[1]), ConvertToFloat(type[2]), ConvertToFloat(type[3]), ConvertToFloat(type[4]), },
                _ => Array.Empty<float>(),
            };

            Interpolations.InterpolateDelegate<float> innerInterpolation = null;

            switch (typeInterpolation)
            {
                case Interpolations.TypeInterpolation.Linear:
                    innerInterpolation = Interpolations.LinearInterpolationY;
                    break;

                case Interpolations.TypeInterpolation.Exponential:
                    innerInterpolation = (float x1, float y1, float x2, float y2, float x) => Interpolations.ExponentialInterpolationY(x1, y1, x2, y2, x, expParameter[0]);
                    break;

                case Interpolations.TypeInterpolation.CubicBezier:
                    innerInterpolation = (float x1, float y1, float x2, float y2, float x) => Interpolations.SolveCubicBezierY(x1, y1, x2, y2, x, expParameter[0], expParameter[1], expParameter[2], expParameter[3]);
                    break;
            }

            // Stops and outputs are evaluated once here, so outputs at odd indexes are already
            // floats, Colors or float arrays. The first kind found among them selects the
            // interpolation: numbers, then colours, then number lists.
            var rest = objs.Skip(indexFunctionParam + 1).Select(i => i.ParseTree(parameters)).ToList();
            var fromStopsToValue = rest.Where((value, index) => index % 2 == 1).ToList(); //returns every second

            bool iff = fromStopsToValue.Any(IsNumber);
            if (iff)
            {
                return InterpolateInner(rest, parameters, innerInterpolation);
            }

            iff = fromStopsToValue.Any(i => i.IsColor());
            if (iff)
            {
                // Colours reuse the chosen curve function through LinearInterpolationColor, so
                // exponential and bezier curves also shape colour transitions.
                return InterpolateInner(rest, parameters, (float x1, Color c1, float x2, Color c2, float x) => Interpolations.LinearInterpolationColor(innerInterpolation, x1, c1, x2, c2, x));
            }

            iff = fromStopsToValue.Any(IsListOfNumbers);
            if (iff)
            {
                return InterpolateInner(rest, parameters, (float x1, float[] a1, float x2, float[] a2, float x) => Interpolations.LinearInterpolationListNumber(innerInterpolation, x1, a1, x2, a2, x));
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Evaluates and then unboxes as float; this works for numeric literals because ParseTree
        /// returns them as float, and any other result throws InvalidCastException.
        /// </summary>
        private static float ConvertToFloat(ParsingTileParameters parameter, object @object)
        {
            var m = @object.ParseTree(parameter);
            return (float)m;
        }

        /// <summary>
        /// Walks adjacent stop pairs (i, i+2), interpolating within the first pair whose range
        /// holds the zoom, both ends inclusive. It also tracks the lowest and highest stops, so a
        /// zoom outside every pair clamps to the nearest end. Stops 5→1 and 10→3 give 2 at zoom 7.5
        /// linearly, 1 at zoom 2 and 3 at zoom 12. With a single stop the loop never runs, minZoom
        /// stays float.MaxValue and default(T) is returned.
        /// </summary>
        private static T InterpolateInner<T>(List<object> objs, ParsingTileParameters parameters, Interpolations.InterpolateDelegate<T> interpolate)
        {
            float ConvertToFloatInner(object m) => ConvertToFloat(parameters, m);
            float maxZoom = float.MinValue;
            float minZoom = float.MaxValue;
            T maxColor = default;
            T minColor = default;
            for (var i = 0; i < objs.Count - 3; i += 2)
            {
                var stop1 = ConvertToFloatInner(objs[i]);
                var stop2 = ConvertToFloatInner(objs[i + 2]);

                // Outputs are unboxed straight to T, so every output must already be the kind
                // Interpolate chose.
                var c1 = (T)objs[i + 1];
                var c2 = (T)objs[i + 3];

                if (stop2 > maxZoom)
                {
                    maxZoom = stop2;
                    maxColor = c2;
                }

                if (stop1 < minZoom)
                {
                    minZoom = stop1;
                    minColor = c1;
                }

                if (!(parameters.ZoomLevel >= stop1 && parameters.ZoomLevel <= stop2))
                {
                    continue;
                }

                return interpolate!(stop1, c1, stop2, c2, parameters.ZoomLevel);
            }

            return parameters.ZoomLevel < minZoom ? minColor : maxColor;
        }

        #endregion Interpolate

        /// <summary>
        /// Expects [match, input, label1, out1, ..., fallback]; the input must be a list
        /// expression, and labels are compared as text without being evaluated. A list label
        /// matches if any element's text equals the input, and a string label is split on commas
        /// and trimmed, so "a, b" matches either "a" or "b". The loop stops before the last
        /// element, which is the fallback.
        /// </summary>
        private static object Match(List<object> objs, ParsingTileParameters parameters)
        {
            object leftSideValue = ((List<object>)objs[1]).ParseTree(parameters);

            for (var i = 2; i < objs.Count - 1; i += 2)
            {
                object rightSideValue = objs[i];
                bool check;
                if (rightSideValue is List<object> lm)
                {
                    check = lm.Any(l => l.ToString() == leftSideValue.ToString());
                }
                else
                {
                    if (rightSideValue is string str)
                    {
                        var splitRightSideValue = str.Split(',').Select(s => s.Trim());
                        var leftSideAsText = leftSideValue.ToString();
                        check = splitRightSideValue.Any(s => s == leftSideAsText);
                    }
                    else
                    {
                        check = rightSideValue.ToString() == leftSideValue.ToString();
                    }
                }

                if (check)
                {
                    return objs[i + 1].ParseTree(parameters);
                }
            }

            return objs.Last().ParseTree(parameters);
        }

        public static string To_stringMethod(List<object> objs, ParsingTileParameters parameters)
        {
            var objToString = objs[1].ParseTree(parameters);
            return objToString.ToString();
        }

        /// <summary>
        /// Converts the evaluated operand's text to a number and returns 0 when it won't parse.
        /// </summary>
        private static float To_number(List<object> objs, ParsingTileParameters parameters)
        {
            var objToString = objs[1].ParseTree(parameters);
            if (float.TryParse(objToString.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
            {
                return result;
            }

            return 0;
        }

        /// <summary>
        /// Returns Color.Transparent when the evaluated text isn't a colour Converters can read.
        /// </summary>
        private static Color To_color(List<object> objs, ParsingTileParameters parameters)
        {
            var objToString = objs[1].ParseTree(parameters);
            if (Converters.TryParseColor(objToString.ToString(), out var result))
            {
                return result;
            }

            return Color.Transparent;
        }

        /// <summary>
        /// Property values come back as text, and an absent property gives empty text, so numeric
        /// use goes through ParseAsFloat's text parsing.
        /// </summary>
        private static object Get(List<object> objs, ParsingTileParameters parameters)
        {
            if (parameters.TileParameters.TryGetValue((string)objs[1], out var value))
            {
                return value.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Tests only whether the key is present, not its value.
        /// </summary>
        private static bool Has(List<object> objs, ParsingTileParameters parameters)
        {
            return parameters.TileParameters.ContainsKey((string)objs[1]);
        }

        private static bool NotEqual(List<object> objs, ParsingTileParameters parameters)
        {
            return EqualOrNotEqualInner(objs, parameters, false);
        }

        private static bool Equal(List<object> objs, ParsingTileParameters parameters)
        {
            return EqualOrNotEqualInner(objs, parameters, true);
        }

        /// <summary>
        /// Only the left operand is evaluated, and it must be a list expression; the right one is a
        /// raw literal. Both are compared as text, so [==, [get, class], "road"] compares the
        /// property text with "road", and a long 5 matches a property "5".
        /// </summary>
        private static bool EqualOrNotEqualInner(List<object> objs, ParsingTileParameters parameters, bool isEqual)
        {
            var op1 = ((List<object>)objs[1]).ParseTree(parameters);
            var op1AsText = op1.ToString();
            var op2 = objs[2];
            var op2AsText = op2.ToString();

            return isEqual switch
            {
                false => op1AsText != op2AsText,
                true => op1AsText == op2AsText,
            };
        }

        /// <summary>
        /// Sub-lists are evaluated, ExpandoObject elements such as option objects are skipped, and
        /// any other value is appended as its raw text without colour or template handling.
        /// </summary>
        private static object Concat(List<object> objs, ParsingTileParameters parameters)
        {
            var result = "";
            foreach (var element in objs.Skip(1))
            {
                result = ConcatFormatInner(result, element, parameters);
            }

            return result;
        }

        private static string ConcatFormatInner(string result, object element, ParsingTileParameters parameters)
        {
            if (element is List<object> la)
            {
                // A null evaluation result appends nothing.
                result += ((List<object>)la).ParseTree(parameters)?.ToString();
            }
            else if (element is not ExpandoObject)
            {
                result += element.ToString();
            }

            return result;
        }

        /// <summary>
        /// Skip(1) with Take(Count-1) covers every element after the head, the same as Concat;
        /// option objects are dropped, so only the text is kept.
        /// </summary>
        private static object Format(List<object> objs, ParsingTileParameters parameters)
        {
            var result = "";
            foreach (var element in objs.Skip(1).Take(objs.Count - 1))
            {
                result = ConcatFormatInner(result, element, parameters);
            }

            return result;
        }

        /// <summary>
        /// Replaces each {key} with the property's text, drops unknown keys and copies all other
        /// text. For "{name} ({ref})" with name=A and no ref: '{' at 0 appends nothing, '}' at 5
        /// appends "A", '{' at 8 appends " (", '}' at 12 finds no ref, and the tail adds ")",
        /// giving "A ()".
        /// </summary>
        public static string FromText(this string text, ParsingTileParameters parameters)
        {
            var result = "";
            int begin = 0;
            for (var i = 0; i < text.Length; i++)
            {
                switch (text[i])
                {
                    case '{':
                        {
                            result += text.Substring(begin, i - begin);
                            begin = i;
                            break;
                        }

                    case '}':
                        var key = text.Substring(begin + 1, i - begin - 1);
                        if (parameters.TileParameters.TryGetValue(key, out var parameter))
                        {
                            result += parameter.ToString();
                        }

                        begin = i + 1;
                        break;
                }
            }

            result += text.Substring(begin, text.Length - begin);

            return result;
        }


        /// <summary>
        /// Booleans pass through; strings become a Color when parseable and otherwise get their
        /// templates filled; long and double become float so later float casts succeed. A
        /// dictionary's "default" wins, then a first entry named stops goes through Stops, and
        /// otherwise a "base" entry routes to BaseFromDict. Because only the first entry is checked
        /// for stops, a stops-first dictionary ignores any base.
        /// </summary>
        public static object ParseTree(this object input, ParsingTileParameters parameters)
        {
            switch (input)
            {
                case bool t:
                    return t;

                case string t:
                    if (Converters.TryParseColor(t, out Color resultColor))
                    {
                        return resultColor;
                    }

                    return t.FromText(parameters);

                case long t: return (float)t;
                case double t: return (float)t;
                case float t: return t;

                case IDictionary<string, object> dict:
                    {
                        if (dict.TryGetValue("default", out var def))
                        {
                            return def.ParseTree(parameters);
                        }

                        var first = dict.First();
                        switch (first.Key)
                        {
                            case stops:
                                return first.Stops((param, s) => s.ToString().FromText(param), parameters);

                            default:
                                if (dict.TryGetValue("base", out var value))
                                {
                                    return dict.BaseFromDict(value, parameters);
                                }
                                break;
                        }

                        throw new NotImplementedException();
                    }
            }

            // Anything that isn't a scalar or dictionary must be a list; any other type throws
            // InvalidCastException.
            var objs = (List<object>)input;

            // A one-element list is unwrapped and its sole element evaluated.
            if (objs.Count == 1)
            {
                return objs[0].ParseTree(parameters);
            }

            // A list made only of numbers becomes a float array; an empty list also takes this
            // path and gives an empty array.
            if (objs.All(i => i.IsNumber()))
            {
                return objs.Select(i => i.ToFloat()).ToArray();
            }

            try
            {
                // The head must be a string operator name, or the cast throws.
                var key = (string)objs[0];

                switch (key)
                {
                    case get:
                        return Get(objs, parameters);

                    case @case:
                        return Case(objs, parameters);

                    case has:
                        return Has(objs, parameters);

                    case match:
                        return Match(objs, parameters);

                    case notequal:
                        return NotEqual(objs, parameters);

                    case equal:
                        return Equal(objs, parameters);

                    case lessOrEqual:
                        return LessOrEqual(objs, parameters);

                    case lesser:
                        return Less(objs, parameters);

                    case greater:
                        return Greater(objs, parameters);

                    case greaterOrEqual:
                        return GreaterOrEqual(objs, parameters);

                    case modulo:
                        return Modulo(objs, parameters);

                    case multiply:
                        return Multiply(objs, parameters);

                    case minus:
                        return Minus(objs, parameters);

                    case coalesce:
                        return Coalesce(objs, parameters);

                    case concat:
                        return Concat(objs, parameters);

                    case format:
                        return Format(objs, parameters);

                    case interpolate:
                        return Interpolate(objs, parameters);

                    case to_string:
                        return To_stringMethod(objs, parameters);

                    case to_number:
                        return To_number(objs, parameters);

                    case to_color:
                        return To_color(objs, parameters);

                    case step:
                        return Step(objs, parameters);

                    // The literal's value is still evaluated, so numbers become float and colour
                    // strings become Color.
                    case literal:
                        return objs.Last().ParseTree(parameters);

                    case all:
                        return All(objs, parameters);

                    case slice:
                        return Slice(objs, parameters);

                    case length:
                        return Length(objs, parameters);

                    case @not:
                        return Not(objs, parameters);

                    default:
                        if (objs.Count == 1)
                        {
                            return ParseTree(objs[0], parameters);
                        }

                        // A list of plain strings whose head is not an operator is returned as a
                        // string array.
                        if (objs.All(i => i is string))
                        {
                            return objs.Select(i => i.ToString()).ToArray();
                        }

                        throw new NotImplementedException(key);
                }
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        /// <summary>
        /// The operand must evaluate to a bool; a null result throws NotImplementedException and
        /// any other type fails the cast.
        /// </summary>
        private static bool Not(List<object> objs, ParsingTileParameters parameters)
        {
            var inner = objs[1].ParseTree(parameters);
            if (inner == null)
            {
                throw new NotImplementedException();
            }

            return !(bool)inner;
        }

        /// <summary>
        /// Only string operands are supported; anything else throws.
        /// </summary>
        private static int Length(List<object> objs, ParsingTileParameters parameters)
        {
            var m = objs[1].ParseTree(parameters);
            if (m is string t)
            {
                return t.Length;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Expects [slice, text, start, end?]; numbers arrive as float from ParseTree. The end is
        /// clamped to the text length but the start is not, so [slice, "abcdef", 1, 3] gives "bc"
        /// and an end of 99 gives "bcdef".
        /// </summary>
        private static object Slice(List<object> objs, ParsingTileParameters parameters)
        {
            var first = objs[1].ParseTree(parameters);
            var second = objs[2].ParseTree(parameters);
            var third = objs.Count > 3 ? objs[3].ParseTree(parameters) : null;
            if (first is string t && second is float start && (third == null || third is float))
            {
                var output = (int)start;
                var endIndex = third is float end ? Math.Min((int)end, t.Length) : t.Length;
                var length = endIndex - output;
                return t.Substring(output, length);
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Returns the first operand that is a nonzero number or non-numeric text; zero counts as
        /// missing, so [coalesce, 0, 5] gives 5, and so does empty text, which is what an absent
        /// property gives, so [coalesce, [get, name:de], [get, name]] falls back to the name.
        /// </summary>
        private static object Coalesce(List<object> objs, ParsingTileParameters parameters)
        {
            foreach (var item in objs.Skip(1))
            {
                var i = item.ParseAsFloat(parameters);
                // Zero and empty text (an absent property) mean "keep looking"; other text is the result.
                if (i != 0 && !float.IsNaN(i)) return i;
                if (float.IsNaN(i) && item.ParseTree(parameters) is string text && text.Length > 0) return text;
            }

            // With no usable operand the result is a boxed int 0, not a float.
            return 0;
        }

        /// <summary>
        /// Every operand must evaluate to a bool or the cast throws; All stops at the first false,
        /// and an empty operand list gives true.
        /// </summary>
        private static bool All(List<object> objs, ParsingTileParameters parameters)
        {
            var inner = objs.Skip(1).ToList();
            return inner.All(i => (bool)i.ParseTree(parameters));
        }

        /// <summary>
        /// Rewrites a legacy {base, stops: [[z, v], ...]} function as [interpolate, [exponential,
        /// base], [zoom], z1, v1, ...] and evaluates that; the stops entry must exist or the
        /// indexer throws.
        /// </summary>
        private static object BaseFromDict(this IDictionary<string, object> dict, object value, ParsingTileParameters parameters)
        {
            List<object> tempObjs = new List<object>() { interpolate, new List<object>() { exponential, value }, new List<object>() { zoom } };

            var s = (List<object>)dict[stops];
            foreach (List<object> i in s)
            {
                tempObjs.Add(i[0]);
                tempObjs.Add(i[1]);
            }

            return ParseTree(tempObjs, parameters);
        }

        private static object Step(List<object> objs, ParsingTileParameters parameters)
        {
            // The input must be [zoom]; any other input throws NotImplementedException.
            var first = (List<object>)objs[1];
            if (first[0].ToString() == zoom)
            {
                // The last output is evaluated up front because it is the result when the zoom is
                // at or above every stop.
                var extractObject = objs.Last().ParseTree(parameters);
                // Expects [step, [zoom], out0, stop1, out1, ...]. Returns the output before the
                // first stop above the zoom; at zoom exactly equal to a stop that stop's own
                // output is used, so zoom 5 with stop 5 picks out1.
                for (var i = 3; i < objs.Count; i += 2)
                {
                    var stopAsFloat = objs[i].ParseTree(parameters).ToFloat();
                    if (parameters.ZoomLevel < stopAsFloat)
                    {
                        return objs[i - 1].ParseTree(parameters);
                    }
                }

                return extractObject;
            }

            throw new NotImplementedException();
        }

        #region Math operations

        /// <summary>
        /// Only the first two operands are used, so [*, 2, 3, 4] gives 6, and operands that are
        /// unparsable text become NaN.
        /// </summary>
        private static T BinaryOperatorFloat<T>(List<object> objs, ParsingTileParameters parameters, Func<float, float, T> @operator)
        {
            float op1 = objs[1].ParseAsFloat(parameters);
            float op2 = objs[2].ParseAsFloat(parameters);
            return @operator(op1, op2);
        }

        private static float Multiply(List<object> objs, ParsingTileParameters parameters)
        {
            return BinaryOperatorFloat(objs, parameters, (float a, float b) => a * b);
        }

        private static float Modulo(List<object> objs, ParsingTileParameters parameters)
        {
            return BinaryOperatorFloat(objs, parameters, (float a, float b) => a % b);
        }

        private static object Minus(List<object> objs, ParsingTileParameters parameters)
        {
            return BinaryOperatorFloat(objs, parameters, (float a, float b) => a - b);
        }

        /// <summary>
        /// A NaN operand makes every comparison false, so an unparsable or missing value never
        /// satisfies &lt;, &lt;=, &gt; or &gt;=.
        /// </summary>
        private static bool FloatCompare(List<object> objs, ParsingTileParameters parameters, Func<float, float, bool> compare)
        {
            return BinaryOperatorFloat(objs, parameters, (float a, float b) =>
            {
                if (float.IsNaN(a) || float.IsNaN(b)) return false;
                return compare(a, b);
            });
        }

        private static bool LessOrEqual(List<object> objs, ParsingTileParameters parameters)
        {
            return FloatCompare(objs, parameters, (float a, float b) => a <= b);
        }

        private static bool GreaterOrEqual(List<object> objs, ParsingTileParameters parameters)
        {
            return FloatCompare(objs, parameters, (float a, float b) => a >= b);
        }

        private static bool Less(List<object> objs, ParsingTileParameters parameters)
        {
            return FloatCompare(objs, parameters, (float a, float b) => a < b);
        }

        private static bool Greater(List<object> objs, ParsingTileParameters parameters)
        {
            return FloatCompare(objs, parameters, (float a, float b) => a > b);
        }

        #endregion Math operations

        /// <summary>
        /// Recognises raw JSON numbers (long, double) and evaluated floats; int is not counted.
        /// </summary>
        private static bool IsNumber(this object @object)
        {
            return @object is double || @object is long || @object is float;
        }

        private static bool IsString(this object @object)
        {
            return @object is string;
        }

        /// <summary>
        /// Accepts an evaluated float array or any object sequence of numbers; an empty sequence
        /// counts as a number list.
        /// </summary>
        private static bool IsListOfNumbers(this object @object)
        {
            return @object switch
            {
                float[] _ => true,
                IEnumerable<object> _ => @object is IEnumerable<object> al && al.All(IsNumber),
                _ => false,
            };
        }

        /// <summary>
        /// Evaluates a legacy {stops: [[z, v], ...]} function. Each stop must be a two-element list
        /// whose zoom ToFloat can read, and values are classified while still raw.
        /// </summary>
        public static object Stops(this KeyValuePair<string, object> first, ExtractFrom extract, ParsingTileParameters parameters)
        {
            var stops = ((List<object>)first.Value);
            var stopAndValue = stops.Select(i => (List<object>)i).Select(i => (ToFloat(i[0]), i[1])).ToList();

            bool allValuesAreNumbers() => stopAndValue.All(i => i.Item2.IsNumber());
            bool allValuesAreColors() => stopAndValue.All(i => i.Item2.IsColor());
            bool allValuesAreListNumbers() => stopAndValue.All(i => i.Item2.IsListOfNumbers());

            // Numeric, colour or number-list stops are interpolated linearly by zoom; other values
            // pick the last stop at or below the zoom without interpolation.
            if (allValuesAreNumbers() || allValuesAreColors() || allValuesAreListNumbers())
            {
                // The raw values are placed in an interpolate expression and evaluated there, so
                // Interpolate does the conversion and choice of curve.
                var listToEvaluate = new List<object>() { interpolate, new List<object> { linear }, new List<object> { zoom } };
                foreach (var i in stopAndValue)
                {
                    listToEvaluate.Add(i.Item1);
                    listToEvaluate.Add(i.Item2);
                }

                return listToEvaluate.ParseTree(parameters);
            }

            // Scanning from the last stop returns the highest stop at or below the zoom; stops
            // 0→"a" and 10→"b" give "b" at zoom 12 and "a" at zoom 5.
            foreach (var cond in Enumerable.Reverse(stopAndValue))
            {
                if (parameters.ZoomLevel >= cond.Item1)
                {
                    return extract(parameters, cond.Item2);
                }
            }

            // Zoom below all stops gives the first value; an empty stop list throws here.
            return extract(parameters, stopAndValue.First().Item2);
        }

        /// <summary>
        /// Evaluates the tree first, then hands the result to the caller's converter.
        /// </summary>
        public static T ParseAsTreeToFunc<T>(this object @object, Func<object, T> convertToT, ParsingTileParameters parameters)
        {
            var inner = @object.ParseTree(parameters);
            T ret = convertToT(inner);
            return ret;
        }

        /// <summary>
        /// Cached handle to the generic EnumFromString so that a type known only at run time can be
        /// closed over in EnumFromStringNoGenerics.
        /// </summary>
        private static readonly MethodInfo _methodEnumFromString = typeof(BasicOperations).GetMethod(nameof(EnumFromString), BindingFlags.Public | BindingFlags.Static);

        public static bool EnumFromStringNoGenerics(this string text, System.Type type, out object @enum)
        {
            object[] parameters = new object[] { text, null };
            // Reflection writes the out argument back into the parameters array, which is why the
            // value is read from index 1 after Invoke.
            bool result = (bool)(_methodEnumFromString.MakeGenericMethod(new[] { type }).Invoke(null, parameters));
            @enum = parameters[1];
            return result;
        }

        /// <summary>
        /// Case-insensitive lookup against each member's name or its EnumMember value, returning
        /// false with default(T) when nothing matches. The FieldType check keeps only members of
        /// type T, which excludes an enum's underlying value field.
        /// </summary>
        public static bool EnumFromString<T>(this string text, out T @enum)
        {
            text = text.ToLower();
            @enum = default;
            foreach (FieldInfo fi in typeof(T).GetFields())
            {
                if (fi.FieldType == typeof(T))
                {
                    if (fi.Name.ToLower() == text)
                    {
                        @enum = (T)fi.GetValue(null);
                        return true;
                    }
                    else
                    {
                        var ss = fi.GetCustomAttribute<EnumMemberAttribute>();
                        if (ss != null && ss.Value.ToLower() == text)
                        {
                            @enum = (T)fi.GetValue(null);
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
