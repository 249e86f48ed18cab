/*
 * Wraps an argument string together with its separator. Implicit conversions let it stand in for a
 * plain string in both directions, and the debugger view re-parses it into dictionary form.
 */
using System.Diagnostics;

namespace BriveVik.Services.Strings
{
    [DebuggerDisplay("{ToDebugString()}")]
    public class ArgumentString
    {
        private readonly char _separator;

        public ArgumentString(string value, char separator = ';')
        {
            Value = value;
            _separator = separator;
        }

        public string Value { get; private set; }

        public override string ToString()
        {
            return Value;
        }

        public override int GetHashCode()
        {
            return Value?.GetHashCode() ?? base.GetHashCode();
        }

        public static implicit operator ArgumentString(string value)
        {
            // Conversion from a string always assumes ';' as the separator.
            return new ArgumentString(value);
        }

        public static implicit operator string(ArgumentString value)
        {
            return value?.Value;
        }

        internal string ToDebugString()
        {
            // Parsing runs with ignoreEmptyValues off, so bare keys still appear in the debugger.
            var dict = ArgumentParser.ParseToDictionary(Value, false, true, _separator);
            return $"{dict.ToDebugString()}";
        }
    }
}
