/*
 * Converts between separator-delimited key=value strings and dictionaries of string lists, and
 * adds helpers for list-valued dictionaries. ParseToDictionary splits, trims and optionally
 * URL-decodes input into an ArgumentDictionary. The ToString overloads trim, optionally
 * URL-encode, and join pairs into an ArgumentString, writing one pair per value. Encoding escapes
 * the separator and '=' inside keys and values, so they do not split pairs when parsed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BriveVik.Services.Strings
{
    public static class ArgumentParser
    {
        public static ArgumentDictionary ParseToDictionary(string s, bool ignoreEmptyValues = true, bool keysIgnoreCase = true, char separator = ';', bool decode = true)
        {
            if (string.IsNullOrEmpty(s))
            {
                return new ArgumentDictionary(ignoreEmptyValues, keysIgnoreCase, separator);
            }

            // Empty segments are dropped, so "a=1;;b=2" and a trailing separator add nothing.
            var parts = s.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
            var result = new ArgumentDictionary(ignoreEmptyValues, keysIgnoreCase, separator);

            for (var i = 0; i < parts.Length; i++)
            {
                // At most two pieces are produced, and only the first '=' splits, so "k=a=b"
                // yields key k with value "a=b".
                var kvp = parts[i].Split(['='], 2);
                if (kvp.Length == 0 || kvp.Length > 2)
                {
                    continue;
                }
                else if (kvp.Length == 1 && string.IsNullOrWhiteSpace(kvp[0]))
                {
                    continue;
                }
                else
                {
                    // Keys are trimmed before decoding, and values are handled the same way below,
                    // so an encoded "%20" survives but literal surrounding spaces do not.
                    var key = decode ? UrlDecode(kvp[0]?.Trim()) : kvp[0]?.Trim();
                    var val = kvp.Length > 1 ? kvp[1]?.Trim() : null;

                    // With ignoreEmptyValues, a key with a blank value or no '=' at all is
                    // skipped. Without it, "b" gives b with an empty list, and "c=" gives c with
                    // one empty string.
                    if (ignoreEmptyValues && string.IsNullOrWhiteSpace(val))
                    {
                        continue;
                    }

                    // Repeated keys accumulate under the dictionary's case rule, so by default
                    // "a=1;A=2" gives a:[1,2].
                    if (!result.TryGetValue(key, out var vals))
                    {
                        vals = new List<string>();
                    }

                    if (val != null)
                    {
                        vals.Add(decode ? UrlDecode(val) : val);
                    }

                    result[key] = vals;
                }
            }

            return result;
        }

        public static ArgumentString ToString(Dictionary<string, List<string>> arguments, bool ignoreEmptyValues = true, char separator = ';', bool encode = true)
        {
            if (arguments == null)
            {
                return null;
            }

            var sb = new StringBuilder();

            foreach (var kv in arguments)
            {
                // Null or empty lists are skipped under ignoreEmptyValues; otherwise they are
                // written as a bare "key=" pair.
                if (kv.Value == null || kv.Value.Count == 0)
                {
                    if (ignoreEmptyValues)
                    {
                        continue;
                    }
                    else
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(separator);
                        }

                        var key = encode ? UrlEncode(kv.Key?.Trim()) : kv.Key?.Trim();
                        sb.Append($"{key}=");
                    }
                }
                else
                {
                    // One pair is written per value, so {a:[1,2]} becomes "a=1;a=2". Blank values
                    // are skipped only under ignoreEmptyValues.
                    foreach (var val in kv.Value)
                    {
                        if (ignoreEmptyValues && string.IsNullOrWhiteSpace(val))
                        {
                            continue;
                        }
                        else
                        {
                            if (sb.Length > 0)
                            {
                                sb.Append(separator);
                            }

                            var key = encode ? UrlEncode(kv.Key?.Trim()) : kv.Key?.Trim();
                            var value = encode ? UrlEncode(val?.Trim()) : val?.Trim();
                            sb.Append($"{key}={value}");
                        }
                    }
                }
            }

            return new ArgumentString(sb.ToString(), separator);
        }

        public static ArgumentString ToString(Dictionary<string, string> arguments, bool ignoreEmptyValues = true, char separator = ';', bool encode = true)
        {
            if (arguments == null)
            {
                return null;
            }

            var sb = new StringBuilder();

            foreach (var kv in arguments)
            {
                // This follows the list overload's rules with one value per key, so by default
                // {a:"1", b:" "} gives "a=1".
                if (ignoreEmptyValues && string.IsNullOrWhiteSpace(kv.Value))
                {
                    continue;
                }
                else
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(separator);
                    }

                    var key = encode ? UrlEncode(kv.Key?.Trim()) : kv.Key?.Trim();
                    var val = encode ? UrlEncode(kv.Value?.Trim()) : kv.Value?.Trim();
                    sb.Append($"{key}={val}");
                }
            }

            return new ArgumentString(sb.ToString(), separator);
        }

        internal static string UrlDecode(string input)
        {
            if (input == null)
            {
                return null;
            }

            // Uri.UnescapeDataString reverses percent-escapes but does not turn '+' into a space.
            var unescaped = Uri.UnescapeDataString(input);

            return unescaped;
        }

        internal static string UrlEncode(string input)
        {
            if (input == null)
            {
                return null;
            }

            // Uri.EscapeDataString percent-encodes reserved characters, e.g. "a b;c" becomes
            // "a%20b%3Bc".
            var escaped = Uri.EscapeDataString(input);

            return escaped;
        }

        /// <summary>
        /// This is a lazy iterator that yields each key with its first value and skips keys whose
        /// list is null or empty. A null dictionary yields nothing.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> GetFirstElements(this Dictionary<string, List<string>> values)
        {
            if (values == null)
            {
                yield break;
            }

            foreach (var kv in values)
            {
                if (kv.Value == null || kv.Value.Count == 0)
                {
                    continue;
                }

                yield return new KeyValuePair<string, string>(kv.Key, kv.Value.First());
            }
        }

        public static bool TryGetFirstValue(this Dictionary<string, List<string>> values, string key, out string value, bool throwOnMultipleValues = false)
        {
            value = null;
            // The result only reports whether the key exists; value stays null for a null or empty
            // list. With throwOnMultipleValues, Single throws for more than one value and also for
            // an empty list.
            var result = values.TryGetValue(key, out var val);
            if (result)
            {
                value = throwOnMultipleValues ? val?.Single() : val?.FirstOrDefault();
            }

            return result;
        }

        public static string GetFirstValue(this Dictionary<string, List<string>> values, string key, bool throwOnMultipleValues = false)
        {
            // The found flag is ignored, so a missing key and a key without values both give null.
            TryGetFirstValue(values, key, out var val, throwOnMultipleValues);
            return val;
        }

        public static List<string> GetValues(this Dictionary<string, List<string>> values, string key)
        {
            // This returns the stored list itself, so changes to it change the dictionary. A
            // missing key gives a new list that is not stored.
            if (values.TryGetValue(key, out var v))
            {
                return v;
            }

            return [];
        }

        public static void Set(this Dictionary<string, List<string>> values, string key, string value)
        {
            List<string> vals = null;
            // An existing list is cleared and reused, so anything else holding that list sees the
            // single new value.
            if (!values.TryGetValue(key, out vals) || vals == null)
            {
                vals = [];
                values[key] = vals;
            }

            vals.Clear();
            vals.Add(value);
        }

        public static void Set(this Dictionary<string, List<string>> arguments, string key, List<string> values)
        {
            arguments[key] = values; // override values
        }

        public static void Set(this Dictionary<string, List<string>> values, string key, IConvertible value)
        {
            // Invariant formatting keeps the text independent of culture, e.g. 1.5 becomes "1.5".
            // A null value is stored as a single null entry.
            Set(values, key, value != null ? value.ToString(CultureInfo.InvariantCulture) : null);
        }

        public static void Add(this Dictionary<string, List<string>> values, string key, string value)
        {
            List<string> vals = null;
            // Appends to the key's list, first creating and storing a new list when the key is
            // missing or maps to null.
            if (!values.TryGetValue(key, out vals) || vals == null)
            {
                vals = new List<string>();
                values[key] = vals;
            }

            vals.Add(value);
        }
    }
}
