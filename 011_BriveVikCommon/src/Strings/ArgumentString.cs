/*
 * Wraps a raw argument string together with its separator. It converts implicitly to and from
 * string, and the debugger shows it as a parsed argument dictionary. Conversion from string always
 * uses ';' as the separator.
 */
using System.Diagnostics;

namespace BriveVik.Common.Strings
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
            // Falls back to the object hash when Value is null.
            return Value?.GetHashCode() ?? base.GetHashCode();
        }

        public static implicit operator ArgumentString(string value)
        {
            return new ArgumentString(value, ';');
        }

        /// <summary>
        /// Converting a null ArgumentString to string throws, because Value is read from the
        /// instance.
        /// </summary>
        public static implicit operator string(ArgumentString value)
        {
            return value.Value;
        }


        internal string ToDebugString()
        {
            var dic = ArgumentParser.ParseToDictionary(Value, false, true, _separator);
            return dic.ToDebugString();
        }
    }
}
