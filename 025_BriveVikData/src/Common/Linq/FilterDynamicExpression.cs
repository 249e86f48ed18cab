using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Dynamic.Core.Config;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;

namespace BriveVik.Data.Common.Linq {
	/// <summary>
	/// Parses the text of a filter or scripting expression into a lambda over a scripting context
	/// (Func&lt;context type, result type&gt;). The expression language is that of Dynamic LINQ
	/// (System.Linq.Dynamic.Core): members of the context are called without prefix, strings are in
	/// double quotes (a quote inside is doubled). Tags in square brackets "[name;caption;mode]" are
	/// field accesses: the mode names a method of the context that takes the name, for example
	/// "[Einwohner;Einwohner;GetDoubleValue]" becomes GetDoubleValue("Einwohner"). A mode whose
	/// method returns a Column ("GetColumn" of the filter row) is resolved while parsing, and the
	/// tag reads the column's value for the current row, typed after the column's data type.
	/// </summary>
	public static class FilterDynamicExpression {
		/// <summary>Mode of a tag that has none.</summary>
		public const string DefaultTagMode = "GetColumn";

		/// <summary>
		/// With exactResultType the result must be of resultType (or convert to it); otherwise a
		/// result of another type is converted where possible and else kept.
		/// </summary>
		public static LambdaExpression ParseLambda(object context, Type resultType, string expression, bool exactResultType = true) {
			if (context == null)
				throw new ArgumentNullException(nameof(context));
			if (expression == null)
				throw new ArgumentNullException(nameof(expression));

			Type contextType = context.GetType();
			ParameterExpression it = Expression.Parameter(contextType, "");
			List<object> values = new List<object>();
			string text = ReplaceTags(context, it, expression, values);
			text = s_IsNullCall.Replace(text, m => m.Groups[1].Success ? "$." + m.Value : m.Groups[2].Success ? "== null" : m.Value);

			ParsingConfig config = CreateConfig(contextType);
			LambdaExpression lambda = DynamicExpressionParser.ParseLambda(config, false, new[] { it }, null, text, values.ToArray());

			if (resultType == null || lambda.ReturnType == resultType)
				return lambda;
			Expression body = Coerce(lambda.Body, resultType, exactResultType);
			if (body == lambda.Body)
				return lambda;
			return Expression.Lambda(body, it);
		}

		/// <summary>
		/// IsNull(value) is the context's one-argument test (null or DBNull); Dynamic LINQ would take
		/// the name as its own two-argument isnull, so the call goes to the context ($). "x is null"
		/// is the comparison with null. String literals are matched only to be kept.
		/// </summary>
		private static readonly Regex s_IsNullCall = new Regex("\"(?:[^\"]|\"\")*\"|(?<![\\w.$@])(IsNull)(?=\\s*\\()|\\b(is\\s+null)\\b", RegexOptions.IgnoreCase);

		/// <summary>
		/// Replaces each tag by a symbol @n whose value is the access expression built for it.
		/// </summary>
		private static string ReplaceTags(object context, ParameterExpression it, string expression, List<object> values) {
			List<Tag> tags = Tag.ParseTags(expression);
			if (tags.Count == 0)
				return expression;
			string text = expression;
			Dictionary<string, string> done = new Dictionary<string, string>();
			foreach (Tag tag in tags) {
				if (string.IsNullOrEmpty(tag.TagText) || done.ContainsKey(tag.TagText))
					continue;
				Expression access = CreateTagAccess(context, it, tag);
				string symbol = "@" + values.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
				values.Add(access);
				done.Add(tag.TagText, symbol);
				text = text.Replace(tag.TagText, " " + symbol + " ");
			}
			return text;
		}

		private static Expression CreateTagAccess(object context, ParameterExpression it, Tag tag) {
			string mode = string.IsNullOrEmpty(tag.Mode) ? DefaultTagMode : tag.Mode;
			MethodInfo method = FindMethod(it.Type, mode, typeof(string));
			if (method == null)
				throw new Exception(string.Format("Unbekannter Zugriff '{0}' für [{1}]", mode, tag.Name));

			Expression call = Expression.Call(method.IsStatic ? null : it, method, Expression.Constant(tag.Name ?? string.Empty));
			if (!typeof(Column).IsAssignableFrom(method.ReturnType))
				return call;

			// The column is looked up now; the expression reads its value for the current row.
			Column column = (Column)method.Invoke(method.IsStatic ? null : context, new object[] { tag.Name });
			if (column == null)
				throw new Exception(string.Format("Die Spalte [{0}] wurde nicht gefunden.", tag.Caption ?? tag.Name));
			MethodInfo getObject = FindMethod(it.Type, "GetObject", method.ReturnType) ?? FindMethod(it.Type, "GetObject", typeof(Column));
			Expression value;
			if (getObject != null)
				value = Expression.Call(getObject.IsStatic ? null : it, getObject, Expression.Constant(column, getObject.GetParameters()[0].ParameterType));
			else
				value = Expression.Property(Expression.Constant(column), "Item", Expression.Convert(it, typeof(object)));
			return TypedValue(value, column.DataType);
		}

		/// <summary>
		/// Reads a stored object as the column's type: value types become nullable, so an empty cell
		/// (null or DBNull) is null.
		/// </summary>
		private static Expression TypedValue(Expression value, Type dataType) {
			if (dataType == null || dataType == typeof(object))
				return value;
			Type t = dataType;
			if (t.IsValueType && Nullable.GetUnderlyingType(t) == null)
				t = typeof(Nullable<>).MakeGenericType(t);
			MethodInfo m = typeof(FilterDynamicExpression).GetMethod(nameof(ValueAs), BindingFlags.Public | BindingFlags.Static).MakeGenericMethod(t);
			return Expression.Call(m, value);
		}

		/// <summary>
		/// Converts a cell value to T; null and DBNull give default(T).
		/// </summary>
		public static T ValueAs<T>(object value) {
			if (value == null || value == DBNull.Value)
				return default(T);
			if (value is T)
				return (T)value;
			Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (target.IsEnum)
				return (T)Enum.ToObject(target, value);
			if (value is IConvertible)
				return (T)Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
			return (T)value;
		}

		private static MethodInfo FindMethod(Type type, string name, Type argumentType) {
			return type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy)
				.Where(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase))
				.Where(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(argumentType))
				.OrderBy(m => m.GetParameters()[0].ParameterType == argumentType ? 0 : 1)
				.FirstOrDefault();
		}

		private static Expression Coerce(Expression body, Type resultType, bool exactResultType) {
			if (resultType == typeof(object))
				return Expression.Convert(body, typeof(object));
			Type underlying = Nullable.GetUnderlyingType(body.Type);
			if (underlying == resultType)
				return Expression.Coalesce(body, Expression.Default(resultType));
			try {
				if (underlying != null && Nullable.GetUnderlyingType(resultType) == null && resultType.IsValueType)
					return Expression.Convert(Expression.Coalesce(body, Expression.Default(underlying)), resultType);
				return Expression.Convert(body, resultType);
			}
			catch (InvalidOperationException) {
				if (exactResultType)
					throw new Exception(string.Format("Ausdruck vom Typ '{0}' erwartet, '{1}' gefunden.", resultType.Name, body.Type.Name));
				return body;
			}
		}

		private static readonly Dictionary<Type, ParsingConfig> s_Configs = new Dictionary<Type, ParsingConfig>();

		/// <summary>
		/// The context type and its base types are made known to the parser, so that their methods
		/// may be called.
		/// </summary>
		private static ParsingConfig CreateConfig(Type contextType) {
			lock (s_Configs) {
				ParsingConfig config;
				if (s_Configs.TryGetValue(contextType, out config))
					return config;
				List<Type> types = new List<Type>();
				for (Type t = contextType; t != null && t != typeof(object); t = t.BaseType)
					types.Add(t);
				types.AddRange(contextType.GetInterfaces());
				types.Add(typeof(NullableHelper));
				types.Add(typeof(FilterDynamicExpression));
				config = new ParsingConfig {
					IsCaseSensitive = false,
					StringLiteralParsing = StringLiteralParsingType.EscapeDoubleQuoteByTwoDoubleQuotes,
					AllowEqualsAndToStringMethodsOnObject = true,
				};
				config.CustomTypeProvider = new DefaultDynamicLinqCustomTypeProvider(config, types, true);
				s_Configs[contextType] = config;
				return config;
			}
		}
	}
}
