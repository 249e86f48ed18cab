/*
 * Extension methods that build a UriBuilder query string. Each value is URI-escaped, but keys are
 * not. Pairs with a null or empty key or value are skipped. AddQuery appends one pair to the
 * existing query, while SetQuery replaces the whole query with the dictionary's pairs in
 * enumeration order.
 */
using System.Collections.Generic;

namespace System
{
    public static class ServicesWebExtensions
    {
        public static void AddQuery(this UriBuilder builder, string key, string value)
        {
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
            {
                return;
            }

            // Drops the leading '?' so pairs can be joined. For example, "?a=1" plus ("b", "x y")
            // gives "a=1&b=x%20y".
            var query = builder.Query.TrimStart('?');
            query += query == "" ? "" : "&";
            query += key + "=" + Uri.EscapeDataString(value);

            builder.Query = query;
        }

        public static void SetQuery(this UriBuilder builder, Dictionary<string, string> values)
        {
            var query = string.Empty;

            foreach (var item in values)
            {
                if (string.IsNullOrEmpty(item.Key) || string.IsNullOrEmpty(item.Value))
                {
                    continue;
                }

                // The first kept pair gets "?" and later pairs get "&". If every pair is skipped,
                // the query is set to empty.
                query += query == "" ? "?" : "&";
                query += item.Key + "=" + Uri.EscapeDataString(item.Value);
            }

            builder.Query = query;
        }
    }
}
