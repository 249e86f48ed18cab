/*
 * Holds a list of path parts as one string: each part is URL-encoded and the parts are joined with
 * "/". Because of the encoding, a "/" inside a part survives, and GetPathParts splits on "/" and
 * decodes each piece. Equality and hashing compare that encoded string without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Logging;
using System.Web;

namespace BriveVik.Maps.Providers.Browsing
{
    public sealed class BrowseResultPath
    {
        private string _encodedPath;

        /// <summary>
        /// Used only by FromHttpEncodedString, which sets the encoded string directly.
        /// </summary>
        private BrowseResultPath()
        { }

        public BrowseResultPath(IEnumerable<string> pathParts)
        {
            if (pathParts == null)
                throw new ArgumentNullException("pathParts");
            
            // Example: ["A/B", "C D"] is stored as "A%2fB/C+D"; an empty part leaves two adjacent
            // slashes, which GetPathParts later drops.
            _encodedPath = pathParts == null
                ? null
                : String.Join("/", pathParts.Select(s => HttpUtility.UrlEncode(s)));
        }

        public string[] GetPathParts()
        {
            if (string.IsNullOrEmpty(_encodedPath))
                return Array.Empty<string>();

            return _encodedPath.Split(new [] {'/'}, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => HttpUtility.UrlDecode(s)).ToArray();
        }

        public string HttpEncodedString
        {
            get { return _encodedPath; }
        }

        public static BrowseResultPath FromHttpEncodedString(string path)
        {
            if (path == null)
                return null;
            BrowseResultPath brp = new BrowseResultPath();
            // The string is stored as given, with no check that it is encoded.
            brp._encodedPath = path;
            return brp;
        }

        public static bool IsNullOrEmpty(BrowseResultPath path)
        {
            return path == null || string.IsNullOrEmpty(path._encodedPath);
        }
        
        public override string ToString()
        {
            return HttpEncodedString;
        }

        public override bool Equals(Object obj)
        {
            BrowseResultPath rhs = obj as BrowseResultPath;
            if (rhs == null)
                return false;
            // "Maps/Roads" equals "maps/roads"; the hash below uses the same case-insensitive
            // comparer, so equal paths hash alike.
            return String.Equals(_encodedPath, rhs._encodedPath, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            if (_encodedPath == null)
                return 0;
            return StringComparer.OrdinalIgnoreCase.GetHashCode(_encodedPath);
        }

        public static bool operator ==(BrowseResultPath a, BrowseResultPath b)
        {
            // The static object.Equals returns true for two nulls and false for one null, and
            // otherwise calls the override above.
            return Equals(a, b);
        }

        public static bool operator !=(BrowseResultPath a, BrowseResultPath b)
        {
            return !(a == b);
        }
    }
}
