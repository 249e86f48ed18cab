/*
 * Maps an enum to and from JSON text through two lookup tables built once per enum type in the
 * static constructor. One table maps each value to the text Write emits. The other maps every
 * accepted text, ignoring case, to its value for Read. Read can also turn a JSON number straight
 * into the enum.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;

namespace CYRINO.OgcApi.Models.Serialization
{
    /// <summary>
    /// Writes an enum as the string of its [EnumMember(Value = ...)] attribute (or its name when it has
    /// none) and reads it back from that string, the member name (both ignoring case) or a number.
    /// </summary>
    public class StringEnumSystemTextJsonConverter<TEnum> : System.Text.Json.Serialization.JsonConverter<TEnum>
        where TEnum : struct, Enum
    {
        private static readonly Dictionary<TEnum, string> _names = new Dictionary<TEnum, string>();
        private static readonly Dictionary<string, TEnum> _values = new Dictionary<string, TEnum>(StringComparer.OrdinalIgnoreCase);

        static StringEnumSystemTextJsonConverter()
        {
            // Public static fields of an enum type are its members, so this visits each declared
            // member in declaration order.
            foreach (FieldInfo field in typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                TEnum value = (TEnum)field.GetValue(null);
                string name = field.GetCustomAttribute<EnumMemberAttribute>()?.Value ?? field.Name;
                // When two members share one value, the first one declared keeps its text, so
                // Write emits the text of that first member.
                if (!_names.ContainsKey(value))
                    _names[value] = name;
                // A later member whose attribute text or name matches an earlier entry (ignoring
                // case) does not replace it; the first registration wins.
                if (!_values.ContainsKey(name))
                    _values[name] = value;
                if (!_values.ContainsKey(field.Name))
                    _values[field.Name] = value;
            }
        }

        public override TEnum Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.String)
            {
                string text = reader.GetString();
                // The lookup ignores case. With [EnumMember(Value = "foo-bar")] on FooBar, the
                // texts "FOO-BAR", "foo-bar" and "foobar" all read as FooBar.
                if (text != null && _values.TryGetValue(text, out TEnum value))
                    return value;
                throw new JsonException($"Unknown value '{text}' for {typeof(TEnum).Name}.");
            }

            if (reader.TokenType == JsonTokenType.Number)
            {
                // The number is not checked against the declared members, so any integer becomes
                // that raw enum value.
                return (TEnum)Enum.ToObject(typeof(TEnum), reader.GetInt64());
            }

            throw new JsonException($"Unexpected token {reader.TokenType} for {typeof(TEnum).Name}.");
        }

        public override void Write(Utf8JsonWriter writer, TEnum value, JsonSerializerOptions options)
        {
            // Values with no entry fall back to Enum.ToString, for example combined flags or
            // numbers read in without a declared member.
            if (_names.TryGetValue(value, out string name))
                writer.WriteStringValue(name);
            else
                writer.WriteStringValue(value.ToString());
        }
    }
}
