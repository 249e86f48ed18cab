/*
 * Gathers the extension methods that the Graph providers and their UI use. DriveItem helpers map
 * Graph items to a file type and timestamps. Point helpers fit a shape into a rectangle. Sequence
 * helpers split file-dialog filters and compare names against extensions. Two codecs convert
 * strings to and from URL-safe Base64. A status check and a distinct-by-key filter complete the
 * set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using BriveVik.Cloud.Providers.Properties;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.UIElements;
using Microsoft.Graph;

namespace BriveVik.Cloud.Providers
{
    internal static class Helpers
    {
        public static bool IsFolder(this DriveItem input)
        {
            return input.Folder != null;
        }

        public static bool IsFile(this DriveItem input)
        {
            return input.File != null;
        }

        /// <summary>
        /// Exactly one of File or Folder must be set for a plain result; an item with both or
        /// neither is treated as PackagedFolder, which the Graph enumerator then hides.
        /// </summary>
        public static TypeFSItem ToType(this DriveItem input)
        {
            var isFile = input.IsFile();
            var isFolder = input.IsFolder();
            if (isFile && !isFolder) return TypeFSItem.File;
            if (isFolder && !isFile)
            {
                return input.Package != null ? TypeFSItem.PackagedFolder : TypeFSItem.Folder;
            }

            return TypeFSItem.PackagedFolder;
        }

        /// <summary>
        /// Copies the created, last accessed and last modified times from the item's FileSystemInfo
        /// facet.
        /// </summary>
        public static Graph.Metadata ToMeta(this DriveItem item)
        {
            var metadata = item.FileSystemInfo;
            return new Graph.Metadata(metadata.CreatedDateTime, metadata.LastAccessedDateTime,
                metadata.LastModifiedDateTime
            );
        }


        internal static PointF[] Shift(this IEnumerable<PointF> points, float x, float y)
        {
            return points.Select(p => new PointF(p.X + x, p.Y + y)).ToArray();
        }

        /// <summary>
        /// Uses the smaller of the two ratios so the aspect ratio is kept: a 10 by 20 box fitted
        /// into a 100 by 100 rectangle scales by 5 and becomes 50 by 100 at the rectangle's origin.
        /// </summary>
        public static PointF[] TransformTo(this IEnumerable<PointF> points, RectangleF rect)
        {
            var box = BoundingBox(points);
            var scale = Math.Min(rect.Width / box.Width, rect.Height / box.Height);
            // Moves the box minimum to 0,0, scales, then offsets by the target origin.
            var shifted = Shift(points.Shift(-box.X, -box.Y).Scale(scale), rect.X, rect.Y);

            return shifted.ToArray();
        }

        internal static PointF[] Scale(this IEnumerable<PointF> points, float scale)
        {
            return points.Select(p => new PointF(p.X * scale, p.Y * scale)).ToArray();
        }

        /// <summary>
        /// Starts from the opposite extremes so the first point sets every bound; with no points
        /// the bounds never move, so the result is not a real size.
        /// </summary>
        internal static RectangleF BoundingBox(this IEnumerable<PointF> points)
        {
            var minX = float.MaxValue;
            var maxX = float.MinValue;
            var minY = float.MaxValue;
            var maxY = float.MinValue;
            foreach (var p in points)
            {
                minX = Math.Min(minX, p.X);
                minY = Math.Min(minY, p.Y);
                maxX = Math.Max(maxX, p.X);
                maxY = Math.Max(maxY, p.Y);
            }

            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Counts the source and then enumerates it again; a skip count at or above the length
        /// gives an empty sequence.
        /// </summary>
        public static IEnumerable<T> SkipLast<T>(this IEnumerable<T> source, int skipCount)
        {
            var count = source.Count();
            return source.Take(count - skipCount);
        }


        /// <summary>
        /// Splits "Images|*.PNG;*.jpg|All|*.*" into ("Images", [".png", ".jpg"]) and ("All",
        /// [".*"]), the form FilePassesFilter compares against.
        /// </summary>
        public static (string, string[])[] SplitFileDialogFilter(this string filter)
        {
            var items = filter.Split('|');

            var s = items.Pairwise().Select(g => (g.Item1, g.Item2.SplitExtensions())).ToArray();

            return s;
        }

        /// <summary>
        /// Indexes 0 and 1 share group 0, 2 and 3 share group 1, and so on; an odd final item pairs
        /// with itself.
        /// </summary>
        public static IEnumerable<(T, T)> Pairwise<T>(this IEnumerable<T> source)
        {
            return source.Select((item, i) => (item, i))
                .GroupBy(s => s.Item2 / 2)
                .Select(group =>
                    (group.First().Item1, group.Last().Item1));
        }

        private static string[] SplitExtensions(this string allExtensions)
        {
            var lowerCase = allExtensions.Split(';').Select(ext => ext.ToLowerInvariant());
            return lowerCase!.Select(ext => ext.TrimStart('*')).ToArray();
        }


        /// <summary>
        /// An empty collection or a ".*" entry lets every name through; otherwise the lowercased
        /// extension, dot included, must be listed.
        /// </summary>
        public static bool FilePassesFilter(this string name, ICollection<string> validExtensions)
        {
            var extension = Path.GetExtension(name).ToLowerInvariant();
            return validExtensions.Contains(extension) ||
                   !validExtensions.Any() ||
                   validExtensions.Contains(".*");
        }


        /// <summary>
        /// "ab?" encodes to "YWI/" and is returned as "YWI_"; any '=' padding is trimmed off before
        /// the character swaps.
        /// </summary>
        public static string ToUrlBase64(this string value)
        {
            if (value == null) return null;

            if (value == string.Empty) return string.Empty;
            var bytes = System.Text.Encoding.UTF8.GetBytes(value);

            var res = Convert.ToBase64String(bytes);

            // Removes the trailing '=' of the base64 encoded string.
            // This sign (if not removed) creates a "+" in the URL which is
            // replaced into a space char when decoding the URL
            res = res.TrimEnd('=');

            // Replace '/' char
            res = res.Replace('/', '_');
            res = res.Replace('+', '-');

            return res;
        }

        public static string FromUrlBase64(this string value)
        {
            if (value == null) return null;

            if (value == string.Empty) return string.Empty;

            var url = value;

            // Re-convert '_' and '-' characters to their original values
            url = url.Replace('_', '/').Replace('-', '+');

            // Add the needed '=' characters
            // At the end of the value to obtain a length divisible by 4.
            var padCount = url.Length % 4;
            // Restores the padding that ToUrlBase64 trimmed, for example "YQ" with length 2 gets
            // "==" back and decodes to "a".
            if (padCount == 1)
                url += "===";
            if (padCount == 2)
                url += "==";
            if (padCount == 3)
                url += "=";

            var bytes = Convert.FromBase64String(url);
            var plainText = System.Text.Encoding.UTF8.GetString(bytes);

            return plainText;
        }

        /// <summary>
        /// Treats every code from 200 to 299 inclusive as success.
        /// </summary>
        public static bool Ok(this HttpStatusCode statusCode)
        {
            return (int)statusCode >= 200 && (int)statusCode <= 299;
        }

        /// <summary>
        /// Keeps the first item for each key, and keys appear in the order they first occur in the
        /// source.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, S>(this IEnumerable<T> source, Func<T, S> select)
        {
            return source.GroupBy(select).Select(g => g.First());
        }
    }
}
