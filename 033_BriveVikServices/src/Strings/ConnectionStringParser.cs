#region Using

using System.Collections.Generic;

#endregion

namespace BriveVik.Services.Strings
{
    /// <summary>
    /// Specialized parser for "connectionstrings". A connection string is defined as:
    /// 
    /// key1=val1;key2=val2
    ///      
    /// Key and value need to be separated by '='.
    /// Pairs need to be separated by ';'.
    /// Note that connection string keys are not case sensitive.
    /// </summary>
    public static class ConnectionStringParser
    {
        /// <summary>
        /// Parses a connection string and translates it into an <see cref="ArgumentDictionary"/>.
        /// </summary>
        public static ArgumentDictionary Parse(string s)
        {
            return ArgumentParser.ParseToDictionary(s);
        }

        /// <summary>
        /// Converts an object of Dictionary key -> List of strings to a connection string
        /// Keys that have multiple values are written once per value in the connection string
        /// </summary>
        public static ArgumentString ToString(Dictionary<string, List<string>> arguments)
        {
            return ArgumentParser.ToString(arguments);
        }
    }
}
