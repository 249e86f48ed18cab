/*
 * Looks for a newer edition of the map file named in a connection string's DSN. It cuts the file
 * name at its first digit to get a base name. It then gathers files and ".lnk" shortcuts matching
 * base*extension, first from the current search paths and then from the map's own folder.
 * Candidates whose first dot sits elsewhere than in the old name are dropped, the rest are sorted
 * by name and the last one is taken. The DSN is replaced and the connection string rebuilt only if
 * that name sorts after the old one. Any exception is traced and reported, and null is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Melrania.Customizing
{
    public static class NewMapFinder
    {
        /// <summary>
        /// Compares only the lower-cased file names, not directories, so candidates from different
        /// folders sort together.
        /// </summary>
        static int CmpFileName(string path1, string path2)
        {
            return Path.GetFileName(path1).ToLower().CompareTo(Path.GetFileName(path2).ToLower());
        }

        /// <summary>
        /// Only the position of the first dot is compared; e.g. "nb03.geo" and "nb123.geo" fail (4
        /// versus 5), so a number with more digits is rejected.
        /// </summary>
        static bool HasValidForm(string pathOld, string pathNew)
        {
            int firstDotOld, firstDotNew;

            firstDotOld = Path.GetFileName(pathOld).IndexOf('.');
            firstDotNew = Path.GetFileName(pathNew).IndexOf('.');

            if (firstDotOld != firstDotNew)
                return false;
            return true;
        }

        public static string GetNewerMapConnect(string oldMapConnectionString)
        {
            try
            {
                ArgumentDictionary mapConnParams = ConnectionStringParser.Parse(oldMapConnectionString);
                string filename = mapConnParams.GetFirstValue("DSN", false), basename = "", directory, fileExt;
                bool basenameFound = false;

                // Cut of the filename's numbers (e.g. "nb123.geo" -> "nb")
                directory = Path.GetDirectoryName(filename);
                filename = Path.GetFileName(filename);
                // A digit in the first position gives an empty base name, which makes the mask "*"
                // plus the extension.
                for (int h = 0; h < filename.Length; ++h)
                    if (filename[h] >= '0' && filename[h] <= '9')
                    {
                        basename = filename.Substring(0, h);
                        basenameFound = true;
                        break;
                    }
                if (!basenameFound)
                    return null;

                // First look in SearchPaths, then where the original map was located in.
                string fileMask = $"{basename}*{Path.GetExtension(filename)}";
                List<string> files = new List<string>();
                var searchPaths = SearchPath.Current.ToArray();
                foreach (string searchPath in searchPaths)
                {
                    if (Directory.Exists(searchPath))
                    {
                        files.AddRange(Directory.GetFiles(searchPath, fileMask));
                        // Shortcuts are named like the map plus ".lnk", so the same mask with
                        // ".lnk" appended finds them.
                        files.AddRange(Directory.GetFiles(searchPath, fileMask + ".lnk"));
                    }
                }
                // The map's folder is skipped when it equals a search path, ignoring case, so its
                // files are not collected twice.
                if (!string.IsNullOrEmpty(directory) && !searchPaths.Contains(directory, StringComparer.InvariantCultureIgnoreCase))
                {
                    files.AddRange(Directory.GetFiles(directory, fileMask));
                    files.AddRange(Directory.GetFiles(directory, fileMask + ".lnk"));
                }

                // We want a new file ("xx03" is newer than "xx01") and the file must have the same style 
                // as the old file (i.e. "nb11.geo" is not valid if the file name is "nb_4_1.geo")
                files = files.Where(fn => HasValidForm(filename, fn)).ToList();
                if (files.Count == 0)
                    return null;
                // Since matching names share the base and dot position, their numbers have the
                // same digit count and text order equals numeric order, e.g. "nb09" before "nb10".
                files.Sort(CmpFileName);
                string newestMap = files[files.Count - 1];
                // Stripping ".lnk" yields the map path that the shortcut is named after, not the
                // shortcut's target.
                if (newestMap.EndsWith(".lnk"))
                    newestMap = newestMap.Substring(0, newestMap.Length - 4);
                // This comparison is case-sensitive, unlike the sort. A result equal to the
                // current name, i.e. the old map itself, also gives null.
                if (String.Compare(Path.GetFileName(newestMap), filename) <= 0)
                    return null;

                // Plugin new file path into connection string.
                mapConnParams.Set("DSN", newestMap);
                ArgumentString newMapConnectionString = ConnectionStringParser.ToString(mapConnParams);
                return (string)newMapConnectionString;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
                return null;
            }
        }
    }
}
