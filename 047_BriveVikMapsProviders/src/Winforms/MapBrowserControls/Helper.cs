/*
 * Builds tree insertion paths for browse results and reads them back. GetTreeViewInsertPath joins
 * the base path parts, stand, the marked style name and ebeneName. GetFirstDirectory splits a path
 * into its first part and the rest. GetFolderNodeType and RemoveMarkers detect and strip the
 * leading style marker.
 */
using BriveVik.Maps.Providers.Browsing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Providers.Winforms.MapBrowserControls {
  public static class Helper {

    public static string GetFirstDirectory(BrowseResultPath path, out BrowseResultPath remaining) {
      // Assigned first so the out parameter is set when the method returns early for an empty
      // path.
      remaining = null;
      if (BrowseResultPath.IsNullOrEmpty(path)) {
        return null;
      }

      // Restpfad ist immer bestimmt
      remaining = new BrowseResultPath(path.GetPathParts().Skip(1));

      // Example: parts [a, b, c] give "a" with remaining [b, c]. A single part leaves an empty
      // remaining path.
      return path.GetPathParts().FirstOrDefault();
    }

    public static BrowseResultPath GetTreeViewInsertPath(this BrowseResult br) {
      if (br is null) {
        throw new ArgumentNullException(nameof(br));
      }

      List<string> paths = new List<string>();

      // Hauptpfad ist für alle identisch ist.
      if (!string.IsNullOrEmpty(br.pathBase?.HttpEncodedString)) {
        // Base parts are added only when the encoded base string is non-empty.
        paths.AddRange(br.pathBase.GetPathParts());
      }

      // Empty segments are skipped, so the path can have fewer parts.
      if (!string.IsNullOrEmpty(br.stand)) {
        paths.Add(br.stand);
      }

      // Der Stil muss als gesonderter Wert markiert werden
      if (!string.IsNullOrEmpty(br.styleName)) {
        // Example: style "Blue" becomes "▼Blue", which GetFolderNodeType then shows as a style
        // directory.
        paths.Add(MarkAsStylePath(br.styleName));
      }

      if (!string.IsNullOrEmpty(br.ebeneName)) {
        paths.Add(br.ebeneName);
      }

      return new BrowseResultPath(paths);
    }

    private static string MarkAsStylePath(string path) {
      if (string.IsNullOrEmpty(path)) {
        return path;
      }

      return $"{BrowseResultMarker.StylePathMarker}{path}";
    }

    public static BrowseResultImageTypes GetFolderNodeType(string path) {
      if (string.IsNullOrEmpty(path)) {
        return BrowseResultImageTypes.Folder;
      }

      // Only the first character is checked for the marker.
      if (path.Length > 0 && path[0] == BrowseResultMarker.StylePathMarker) {
        return BrowseResultImageTypes.StyleDirectory;
      }


      return BrowseResultImageTypes.Folder;
    }

    /// <summary>
    /// Strips one leading marker only; a null path (no first folder) is returned as it is.
    /// </summary>
    public static string RemoveMarkers(string path) {
      if (!string.IsNullOrEmpty(path) && path[0] == BrowseResultMarker.StylePathMarker) {
        return path.Substring(1);
      }

      return path;
    }
    class BrowseResultMarker {
      /// <summary>
      /// This is a mutable static field, and changing it affects both marking and detection.
      /// </summary>
      public static char StylePathMarker = '▼';
    }
  }
}
