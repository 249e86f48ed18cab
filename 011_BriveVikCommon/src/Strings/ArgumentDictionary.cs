/*
 * Holds arguments of the form key=value, separated by a configurable character and with optionally
 * case-insensitive keys, and turns them back into a string through ArgumentParser. The settings
 * given at construction are kept, so ToString and the debugger display format the arguments the
 * same way the dictionary was set up. The debugger display works recursively: each value is itself
 * parsed as an argument string and shown in braces when it holds key/value pairs.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Diagnostics;

namespace BriveVik.Common.Strings
{
    [DebuggerDisplay("{ToDebugString()}")]
    public class ArgumentDictionary : Dictionary<string, List<string>>
    {
        private readonly char _separator;
        private readonly bool _ignoreEmptyValues;
        private readonly bool _keysIgnoreCase;

        /// <summary>
        /// Each value list is copied, so later changes to the source lists do not reach this
        /// dictionary. When keys ignore case, source keys that differ only in case overwrite one
        /// another.
        /// </summary>
        public ArgumentDictionary(IDictionary<string, List<string>> values, bool ignoreEmptyValues = true, bool keysIgnoreCase = true, char separator = ';')
            : this(ignoreEmptyValues, keysIgnoreCase, separator)
        {
            foreach (var kvp in values)
            {
                this[kvp.Key] = new List<string>(kvp.Value);
            }
        }

        /// <summary>
        /// The key comparer is fixed here, because the base dictionary accepts it only at
        /// construction.
        /// </summary>
        public ArgumentDictionary(bool ignoreEmptyValues = true, bool keysIgnoreCase = true, char separator = ';')
            : base(keysIgnoreCase ? System.StringComparer.OrdinalIgnoreCase : System.StringComparer.Ordinal)
        {
            _separator = separator;
            _ignoreEmptyValues = ignoreEmptyValues;
            _keysIgnoreCase = keysIgnoreCase;
        }

        public override string ToString()
        {
            return ToString(true);
        }

        /// <summary>
        /// encode is passed unchanged to ArgumentParser; the parameterless override always encodes.
        /// </summary>
        public string ToString(bool encode = true)
        {
            return ArgumentParser.ToString(this, _ignoreEmptyValues, _separator, encode);
        }


        internal string ToDebugString()
        {
            var sb = new StringBuilder();

            bool first = true;
            foreach (var kvp in this)
            {
                if (!first)
                {
                    sb.Append(_separator);
                }
                first = false;
                sb.Append(kvp.Key);
                // A key with an empty value list is shown alone without '=', as in "flag;name=x".
                if (kvp.Value.Count>0)
                {
                    sb.Append("=");
                    WriteDebugValuesString(sb, kvp.Value);
                }
            }

            return sb.ToString();
        }

        void WriteDebugValuesString(StringBuilder sb, IList<string> value)
        {
            // Brackets mark multiple values, as in key=[a;b]. Null or empty entries are skipped
            // but still count toward the decision to add brackets.
            if (value.Count > 1)
            {
                sb.Append("[");
            }
            bool first = true;
            foreach (var s in value)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    if (!first)
                    {
                        sb.Append(_separator);
                    }
                    first = false;
                    WriteDebugValueString(sb,s);
                }
            }
            if (value.Count > 1)
            {
                sb.Append("]");
            }
        }

        void WriteDebugValueString(StringBuilder sb, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            // Each value is parsed as an argument string of its own, which produces the nested
            // view.
            var dic = ArgumentParser.ParseToDictionary(value, _ignoreEmptyValues, _keysIgnoreCase, _separator);
            // A value that parses to nothing is printed as it stands.
            if (dic.Count == 0)
            {
                sb.Append(value);
                return;
            }

            // A result with a single key and no values is printed without braces; anything richer
            // is wrapped in braces.
            if (dic.Count == 1 && dic.First().Value.Count==0)
            {
                sb.Append(dic.ToDebugString());
                return;
            }
            sb.Append("{");
            sb.Append(dic.ToDebugString());
            sb.Append("}");
        }
    }
}
