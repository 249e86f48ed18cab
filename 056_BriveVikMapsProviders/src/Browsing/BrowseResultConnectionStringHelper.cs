using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Common.Strings;

namespace BriveVik.Maps.Providers.Browsing
{
    /// <summary>
    /// Methods for FindMap results.
    /// </summary>
    public static class BrowseResultConnectionStringHelper
    {
        /// <summary>
        /// Extracts the single Connection string in the <see cref="BrowseResult.connectionString"/> or the nested ones in the "Connection" arguments.
        /// </summary>
        /// <param name="connectionString">The <see cref="BrowseResult.connectionString"/></param>
        /// <returns>A list of all nested connection strings including the global properties</returns>
        public static List<(ArgumentString Connection, ArgumentDictionary Arguments)> ExtractConnectionStrings(this string connectionString)
        {
            ArgumentDictionary cb = ConnectionStringParser.Parse(connectionString);

            return ExtractConnectionStrings(cb);
        }
        /// <summary>
        /// Extracts the single Connection string in the <see cref="BrowseResult.connectionString"/> or the nested ones in the "Connection" arguments.
        /// </summary>
        /// <param name="connectionArgs">The ArgumentDictionary of the <see cref="BrowseResult.connectionString"/></param>
        /// <returns>A list of all nested connection strings including the global properties</returns>
        public static List<(ArgumentString Connection, ArgumentDictionary Arguments)> ExtractConnectionStrings(ArgumentDictionary connectionArgs)
        {
            var openWith = new List<(ArgumentString Connection, ArgumentDictionary Arguments)>();

            // Without a Provider argument nothing can be opened, so the result list is empty.
            if (!connectionArgs.TryGetFirstValue("Provider", out string pro))
            {
                return openWith;
            }
            if (!connectionArgs.TryGetValue("Connection", out var connections))
            {
                // Single connection: the whole string together with its arguments.
                openWith.Add((ConnectionStringParser.ToString(connectionArgs), connectionArgs));
            }
            else
            {
                foreach (var connection in connections)
                {
                    var cs2 = ConnectionStringParser.Parse(connection);
                    // Nested connections inherit the outer Provider unless they name their own.
                    if (!cs2.TryGetFirstValue("Provider", out var _))
                    {
                        cs2.Set("Provider", pro);
                    }
                    openWith.Add((connection, cs2));
                }
            }
            return openWith;
        }
        private const string RemoveIndicator = "__REMOVE__";

        /// <summary>
        /// This methods sets the parameter and value, in the root and nested connection strings, 
        /// skipping the Nested "Connection" parameter.
        /// You can use our constant <see cref="RemoveIndicator"/> to remove a parameter.
        /// </summary>
        /// <param name="connectionString">the Connection string</param>
        /// <param name="parameter">The parameter name</param>
        /// <param name="value">The value or <see cref="RemoveIndicator"/></param>
        /// <param name="overwrite">Overwrite paramter, if it exists</param>
        /// <returns>The modified connection string</returns>
        public static string SetConnectionParameterNested(string connectionString, string parameter, string value, bool overwrite = true)
        {
            // The flags of this dictionary are library-specific; ';' is the separator used again
            // when writing.
            var args = new ArgumentDictionary(true, true, ';');
            var argsRead = ConnectionStringParser.Parse(connectionString);
            bool replaced = false;
            foreach (var arg in argsRead)
            {
                // Root parameters are copied unchanged; only nested "Connection" entries are
                // edited.
                if (arg.Key != "Connection")
                {
                    args[arg.Key] = arg.Value;
                    continue;
                }
                var nconnections = new List<string>();
                foreach (var nconnection in arg.Value)
                {
                    var nargs = ConnectionStringParser.Parse(nconnection);
                    // Removing a parameter ignores overwrite.
                    if (value == RemoveIndicator)
                    {
                        nargs.Remove(parameter);
                    }
                    else
                    if (overwrite || !nargs.TryGetFirstValue(parameter, out var _))
                    {
                        nargs.Set(parameter, value);
                    }
                    var replacedConnectionString = (string)ConnectionStringParser.ToString(nargs);
                    nconnections.Add(replacedConnectionString);
                }
                args[arg.Key] = nconnections;
                replaced = true;
            }
            // The root is edited only when no nested connections exist; removal there deletes the
            // parameter.
            if (!replaced)
            {
                if (value == RemoveIndicator)
                {
                    args.Remove(parameter);
                }
                else
                if (overwrite || !args.TryGetFirstValue(parameter, out var _))
                {
                    args.Set(parameter, value);
                }
            }
            return (string)ArgumentParser.ToString(args, true, ';', true);
        }
        /// <summary>
        /// Uses overwrite = true, so the marker goes through the remove branch for nested
        /// connections.
        /// </summary>
        public static string RemoveConnectionParameterNested(string connectionString, string parameter)
        {
            return SetConnectionParameterNested(connectionString, parameter, RemoveIndicator);
        }
    }
}
