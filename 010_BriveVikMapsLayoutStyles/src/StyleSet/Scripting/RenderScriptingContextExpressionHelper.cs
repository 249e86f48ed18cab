using System;
using System.Globalization;
using BriveVik.Common.Conversion;
using BriveVik.Data.Common.Linq;

namespace BriveVik.Maps.Layout.Styles.StyleSet.Scripting
{
    /// <summary>
    /// Builds the text of render scripting expressions: literals and field accesses. A field access
    /// is written as a tag "[name;caption;getter]" whose mode names the getter of
    /// <see cref="BaseRenderScriptingContext"/> (GetStringValue, GetIntValue, GetDoubleValue, GetValue);
    /// the external (editor) form shows the caption only, "[caption]".
    /// </summary>
    public static class RenderScriptingContextExpressionHelper
    {
        public enum FieldTypes
        {
            Unknown,
            Error,
            String,
            Int,
            Integer,
            Float,
            Double
        }

        internal static FieldTypes ToFieldType(Type dataType)
        {
            if (dataType == null)
                return FieldTypes.Unknown;
            dataType = Nullable.GetUnderlyingType(dataType) ?? dataType;
            if (dataType == typeof(string))
                return FieldTypes.String;
            if (dataType == typeof(int) || dataType == typeof(uint) || dataType == typeof(short) || dataType == typeof(ushort) || dataType == typeof(byte) || dataType == typeof(sbyte) || dataType == typeof(long))
                return FieldTypes.Int;
            if (dataType == typeof(double) || dataType == typeof(float) || dataType == typeof(decimal))
                return FieldTypes.Double;
            return FieldTypes.Unknown;
        }

        internal static string GetFunctionName(FieldTypes fieldType)
        {
            switch (fieldType)
            {
                case FieldTypes.String:
                    return "GetStringValue";
                case FieldTypes.Int:
                case FieldTypes.Integer:
                    return "GetIntValue";
                case FieldTypes.Float:
                case FieldTypes.Double:
                    return "GetDoubleValue";
                default:
                    return "GetValue";
            }
        }

        /// <summary>
        /// Field access in the internal form, e.g. "[Einwohner;Einwohner;GetDoubleValue]".
        /// </summary>
        public static string FormatFieldAccess(string fieldName, FieldTypes fieldType)
        {
            var tag = new Tag(fieldName, fieldName, GetFunctionName(fieldType));
            return tag.ToString();
        }

        /// <summary>
        /// Writes the value as a literal of the given type: strings are quoted (quotes doubled),
        /// doubles always carry a decimal point so that no integer arithmetic results, integers
        /// are written as they are. Unknown types are written as numbers when they parse as such,
        /// else as strings.
        /// </summary>
        public static string FormatLiteral(this string value, FieldTypes fieldType)
        {
            switch (fieldType)
            {
                case FieldTypes.String:
                    return QuoteString(value);
                case FieldTypes.Int:
                case FieldTypes.Integer:
                    if (string.IsNullOrWhiteSpace(value))
                        return "0";
                    return value.Trim();
                case FieldTypes.Float:
                case FieldTypes.Double:
                    if (string.IsNullOrWhiteSpace(value))
                        return "0.0";
                    value = value.Trim();
                    if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)
                        && value.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
                    {
                        return value + ".0";
                    }
                    return value;
                default:
                    if (!string.IsNullOrWhiteSpace(value)
                        && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double _))
                    {
                        return value.Trim();
                    }
                    return QuoteString(value);
            }
        }

        private static string QuoteString(string value)
        {
            return "\"" + (value ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Editor form of the expression: each field tag shows its caption only. The context (may
        /// be null) refreshes captions from the columns it knows.
        /// </summary>
        public static string PatchExpressionForExternalRepresentationStatic(string expression, BaseRenderScriptingContext context)
        {
            if (string.IsNullOrEmpty(expression))
                return expression;
            string ex = expression;
            foreach (var tag in Tag.ParseTags(ex))
            {
                if (context != null)
                {
                    var column = context.GetColumn(tag.Name);
                    if (column != null && !string.IsNullOrEmpty(column.Caption))
                        tag.Caption = column.Caption;
                }
                ex = ex.Replace(tag.TagText, tag.ToStringCaptionOnly());
            }
            return ex;
        }

        /// <summary>
        /// Internal form of an edited expression: every field tag gets name, caption and the getter
        /// to use. Tags that already name a getter keep it; others get the getter for the column's
        /// type when the context knows the column, else the untyped GetValue.
        /// </summary>
        public static string PatchExpressionForInternalRespresentation(string expression, BaseRenderScriptingContext context)
        {
            if (string.IsNullOrEmpty(expression))
                return expression;
            string ex = expression;
            foreach (var tag in Tag.ParseTags(ex))
            {
                var fieldType = FieldTypes.Unknown;
                var column = context?.GetColumn(tag.Name);
                if (column != null)
                {
                    tag.Name = column.Name;
                    if (!string.IsNullOrEmpty(column.Caption))
                        tag.Caption = column.Caption;
                    fieldType = ToFieldType(column.DataType);
                }
                if (string.IsNullOrEmpty(tag.Caption))
                    tag.Caption = tag.Name;
                if (string.IsNullOrEmpty(tag.Mode))
                    tag.Mode = GetFunctionName(fieldType);
                ex = ex.Replace(tag.TagText, tag.ToString());
            }
            return ex;
        }

        /// <summary>
        /// Wraps a size expression (metres on the map) in the Melrania-compatible width scaling of
        /// <see cref="BaseRenderScriptingContext.MelraniaScaledSize"/>; an empty expression stays as it is.
        /// </summary>
        public static string ApplyMelraniaScalingOnSizeExpression(this string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return expression;
            return "MelraniaScaledSize(" + expression + ")";
        }
    }
}
