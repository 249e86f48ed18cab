using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Maps.Layout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static BriveVik.Common.Strings.ConnectionStringParser;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Helper class for accessing layer connection string parameters (but not for parsing/formatting connection strings).
    /// </summary>
    public static class ConnectionStringHelper
    {
        /// <summary>
        /// Returns <c>true</c>, if inforamtion only is to be opened.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns></returns>
        public static bool IsInfoMode(this ArgumentDictionary args)
        {
            // Both the Mode key and a value containing the Info keyword are required; a missing
            // Mode key yields false rather than an exception.
            return args.TryGetFirstValue(ConnectionStringParts.Mode, out var mode) && mode.Contains(ConnectionStringParts.OpenModes.Info);
        }

        /// <summary>
        /// Returns connection string of the specified layer, appending Layer=id and ensuring that not belonging layers are removed.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public static string GetConnectionString(this IPhysicalLayer layer)
        {
            // A layer without a physical map, or a map without a connection string, yields null
            // instead of throwing.
            var connectionString = layer.PhysicalMap?.ConnectionString;
            if (connectionString == null)
            {
                return null;
            }

            // The map's connection string is parsed afresh for each call, so setting the layer
            // here never changes the map's own string.
            var csArgs = ConnectionStringParser.Parse(connectionString);

            // simply replace layers in here, there is no need to remove other layers as they will be ignored anyway
            csArgs.Set(ConnectionStringParts.Layer, layer.ID);

            // The result is rebuilt by the parser, so key order and quoting may differ from the
            // stored string even when nothing else changed.
            connectionString = ConnectionStringParser.ToString(csArgs);
            return connectionString;
        }

        /// <summary>
        /// Rewrites the DSN entry through the RelativePath service; the input is returned unchanged
        /// when the service is missing, no DSN is present, or resolving gives null or the same
        /// name.
        /// </summary>
        public static string ResolveFilename(string connectionString, IServiceProvider serviceProvider)
        {
            var relPath = (RelativePath)serviceProvider.GetService(typeof(RelativePath));
            if (relPath == null)
            {
                // A missing service only asserts and falls back to the unchanged string, so
                // callers keep working without path resolution.
                TraceHelper.Assert(false, "6723480602 ResolveFilename: Service RelativePath nicht verfügbar");
                return connectionString;
            }
            var args = ConnectionStringParser.Parse(connectionString);
            if (!args.TryGetFirstValue(ConnectionStringParts.DSN, out var fn))
            {
                return connectionString;
            }
            var newFn = relPath.ResolveFilename(fn);
            // Skipping the rewrite when the name is unchanged keeps the caller's original
            // formatting instead of a reformatted copy.
            if (newFn != fn && newFn != null)
            {
                args.Set(ConnectionStringParts.DSN, newFn);
                connectionString = ConnectionStringParser.ToString(args);
            }
            return connectionString;
        }

        /// <summary>
        /// Returns the representation of the <paramref name="connectionString"/> that is relevant when displaying to a user.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <returns></returns>
        public static string GetDisplayFileName(this string connectionString)
        {
            var b = new StringBuilder();
            // A combined connection string may hold several entries; each one's DSN is joined with
            // ";", so two files "a.map" and "b.map" give "a.map;b.map".
            foreach (var (conStr, _) in Maps.Providers.Browsing.BrowseResultConnectionStringHelper.ExtractConnectionStrings(connectionString))
            {
                var csArgs = ConnectionStringParser.Parse((string)conStr);
                // Entries without a DSN are left out, so the result is empty when none has one.
                if (csArgs.TryGetFirstValue(ConnectionStringParts.DSN, out var fn))
                {
                    b.AppendWithSeparator(fn, ";");
                }
            }
            return b.ToString();
        }

        /// <summary>
        /// Replaces the name of the name stored in the file.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="getNewFilenameFromCurrentFilename">The new filename from current filename.</param>
        /// <returns></returns>
        public static string ReplaceFilename(string connectionString, Func<string, string> getNewFilenameFromCurrentFilename)
        {
            var csArgs = ConnectionStringParser.Parse(connectionString);
            if (csArgs.TryGetFirstValue(ConnectionStringParts.DSN, out var currentFilename))
            {
                var newFilename = getNewFilenameFromCurrentFilename(currentFilename);
                // A null returned by the callback is passed on to Set as it stands.
                csArgs.Set(ConnectionStringParts.DSN, newFilename);
            }
            return ConnectionStringParser.ToString(csArgs);
        }

        /// <summary>
        /// Replaces the name of the name stored in the file with the specified <paramref name="newFilename"/>.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="newFilename">The new filename.</param>
        /// <returns></returns>
        public static string ReplaceFilename(string connectionString, string newFilename)
        {
            // The current name is ignored; the fixed name replaces it whenever a DSN exists.
            return ReplaceFilename(connectionString, _fn => newFilename);
        }

        /// <summary>
        /// Sets the style. Settings values to <c>null</c> deletes a value.
        /// </summary>
        /// <param name="args">The parameters.</param>
        /// <param name="styleId">The style identifier.</param>
        /// <param name="styleLink">The style link.</param>
        /// <param name="styleTitle">The style title.</param>
        public static void SetStyle(this Dictionary<string, List<string>> args, string styleId, string styleLink, string styleTitle)
        {
            // Style parts are packed into a nested argument list, which then becomes the single
            // value of the Style key.
            var ds = new ArgumentDictionary(keysIgnoreCase: true);
            ds.Set(ConnectionStringParts.StyleId, styleId);
            ds.Set(ConnectionStringParts.StyleLink, styleLink);
            ds.Set(ConnectionStringParts.StyleTitle, styleTitle);
            // The nested list uses ';' between keywords, which GetStyle must match when parsing it
            // back.
            args.Set(ConnectionStringParts.Style, ArgumentParser.ToString(ds, true, ';', true));
        }

        /// <summary>
        /// Gets the style Id, Link, and Title from the connection string arguments.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public static (string styleId, string styleLink, string styleTitle) GetStyle(this Dictionary<string, List<string>> args)
        {
            // Without a Style key all three parts come back null.
            if (!args.TryGetFirstValue(ConnectionStringParts.Style, out var styleStr))
            {
                return (null, null, null);
            }
            // Separator and case settings here mirror those used in SetStyle; changing one side
            // alone breaks the round trip.
            var styleArgs = ArgumentParser.ParseToDictionary(styleStr, true,
                separator: ';', keysIgnoreCase: true);

            // Parts missing from the nested list are left at the out default.
            styleArgs.TryGetFirstValue(ConnectionStringParts.StyleId, out var id);
            styleArgs.TryGetFirstValue(ConnectionStringParts.StyleLink, out var link);
            styleArgs.TryGetFirstValue(ConnectionStringParts.StyleTitle, out var title);

            return (id, link, title);
        }
    }
}
