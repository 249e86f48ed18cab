using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace BriveVik.Common.Serialization
{
    /// <summary>
    /// Used to serialize collection of strings into one attribute. Strings may not contain the control character \x1E
    /// </summary>
    public static class StringCollectionHelper
    {
        /// <summary>
        /// Output delimiter (Symbol for Unit Separator)
        /// </summary>
        public static char DefaultDelimiter = '\x241F';

        /// <summary>
        /// Old data written with this separator is still detected on read when the default
        /// delimiter is requested.
        /// </summary>
        private static char LegacyDefaultDelimiter = '\x001E'; // Record Separator

        /// <summary>
        /// Serialize a collection with the default delimiter.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string ToAttribute(IEnumerable<string> values)
        {
            return ToAttribute(values, DefaultDelimiter);
        }

        /// <summary>
        /// Serialize a collection using the given delimiter.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        public static string ToAttribute(IEnumerable<string> values, char delimiter)
        {
            // No trailing delimiter: three values a, b, c become "a␟b␟c"; an empty collection
            // gives an empty string.
            StringBuilder builder = new StringBuilder();
            bool first = true;
            foreach (string s in values)
            {
                if (!first)
                {
                    builder.Append(delimiter);
                }
                first = false;
                builder.Append(s);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Deserialize a collection serialized with the default delimiter.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static IEnumerable<string> FromAttribute(string values)
        {
            return FromAttribute(values, DefaultDelimiter);
        }

        /// <summary>
        /// Deserialize a collection using the given delimiter.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        public static IEnumerable<string> FromAttribute(string values, char delimiter)
        {
            // Null and empty input both yield no items, so a list holding one empty string reads
            // back as empty.
            if (string.IsNullOrEmpty(values))
            {
                yield break;
            }

            // If a default-delimited value contains the legacy separator, the whole value is split
            // on the legacy separator instead.
            if (delimiter == DefaultDelimiter
                && values.Contains(LegacyDefaultDelimiter))
            {
                delimiter = LegacyDefaultDelimiter;
            }

            // Split keeps empty entries, so "a␟␟b" gives three items with an empty middle one.
            foreach (string s in values.Split(delimiter))
            {
                yield return s;
            }
        }
    }
}
