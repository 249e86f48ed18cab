/*
 * Holds parsed arguments with a list of values per key, together with the empty-value rule, key
 * case rule and separator it was built with. ToString hands the dictionary to ArgumentParser for
 * encoded output. The debugger display comes from ToDebugString, which re-parses each value so
 * that nested argument strings show in braces.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace BriveVik.Services.Strings
{
    /// <summary>
    /// Dictionary containing key/value pairs of strings. The key is case-insensitive by default, the value is a list of string.
    /// </summary>
    [DebuggerDisplay("{ToDebugString()}")]
    public class ArgumentDictionary : Dictionary<string, List<string>>
    {
        /// <summary>
        /// These are kept so that ToString and the debugger view reuse the same separator and rules
        /// as parsing.
        /// </summary>
        private readonly char _separator;
        private readonly bool _ignoreEmptyValues;
        private readonly bool _keysIgnoreCase;

        public ArgumentDictionary(IDictionary<string, List<string>> values, bool ignoreEmptyValues = true, bool keysIgnoreCase = true, char separator = ';')
            : this(ignoreEmptyValues, keysIgnoreCase, separator)
        {
            foreach (var kv in values)
            {
                // Each list is copied, so later changes to the source lists do not reach this
                // dictionary. With case-insensitive keys, source keys that differ only in case
                // collapse into one entry, and the last one wins.
                this[kv.Key] = new List<string>(kv.Value);
            }
        }

        public ArgumentDictionary(bool ignoreEmptyValues = true, bool keysIgnoreCase = true, char separator = ';')
            : base(keysIgnoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal)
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
        /// ArgumentParser returns an ArgumentString, which its implicit operator turns into the
        /// plain string here.
        /// </summary>
        public string ToString(bool encode = true)
        {
            return ArgumentParser.ToString(this, _ignoreEmptyValues, _separator, encode);
        }

        internal string ToDebugString()
        {
            var sb = new StringBuilder();

            var isFirst = true;
            foreach (var kv in this)
            {
                if (!isFirst)
                {
                    sb.Append(_separator);
                }

                isFirst = false;
                sb.Append(kv.Key);
                // A key with an empty list is shown bare, without '='. For example, {a:[1,2],
                // b:[]} shows as a=[1;2];b.
                if (kv.Value.Count > 0)
                {
                    sb.Append('=');
                    WriteDebugValuesString(sb, kv.Value);
                }
            }

            return sb.ToString();
        }

        private void WriteDebugValuesString(StringBuilder sb, IList<string> value)
        {
            // Brackets depend on the full count, including empty entries that are then skipped, so
            // ["x", ""] still shows as [x].
            if (value.Count > 1)
            {
                sb.Append('[');
            }

            var isFirst = true;
            foreach (var v in value)
            {
                if (!string.IsNullOrEmpty(v))
                {
                    if (!isFirst)
                    {
                        sb.Append(_separator);
                    }

                    isFirst = false;
                    WriteDebugValueString(sb, v);
                }
            }

            if (value.Count > 1)
            {
                sb.Append(']');
            }
        }

        private void WriteDebugValueString(StringBuilder sb, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return; // empty string
            }

            // Values are already decoded, so a value can itself hold a whole argument string.
            // Parsing it with the same rules reveals that nesting, e.g. "x=1;y=2" shows as
            // {x=1;y=2}.
            var subDict = ArgumentParser.ParseToDictionary(value, _ignoreEmptyValues, _keysIgnoreCase, separator: _separator, decode: true);

            // With ignoreEmptyValues set, plain text such as "abc" parses to nothing, because a
            // key without a value is dropped, so it is written unchanged.
            if (subDict.Count == 0)
            {
                sb.Append(value);
                return; // could not be parsed as key/value pair
            }

            if (subDict.Count == 1)
            {
                var fv = System.Linq.Enumerable.First(subDict);
                if (fv.Value.Count == 0)
                {
                    // Single key without value, so it is not a KeyValuePair -> output "as is"
                    sb.Append(subDict.ToDebugString());
                    return; // no value present, so it is no KeyValuePair
                }
            }

            sb.Append('{');
            sb.Append(subDict.ToDebugString());
            sb.Append('}');
        }
    }
}
