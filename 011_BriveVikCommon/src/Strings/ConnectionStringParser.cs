/*
 * Exposes ArgumentParser's default parsing and formatting under connection-string names, so
 * connection strings share the key=value syntax of other argument strings.
 */
using System.Collections.Generic;

namespace BriveVik.Common.Strings
{
    public static class ConnectionStringParser
    {
        public static ArgumentDictionary Parse(string s)
        {
            return ArgumentParser.ParseToDictionary(s);
        }

        public static ArgumentString ToString(Dictionary<string, List<string>> arguments)
        {
            return ArgumentParser.ToString(arguments);
        }
    }
}
