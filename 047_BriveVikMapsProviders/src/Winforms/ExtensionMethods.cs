using BriveVik.Common;
using BriveVik.Maps.Providers.Browsing;
using System.Text.RegularExpressions;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Providers.Winforms
{
  /// <summary>
  /// Extension für bereits existierende Klassen.
  /// </summary>
  public static class ExtensionMethods
  {
    /// <summary>
    /// Only queues a notice when someone listens, so masks without handlers add nothing to the
    /// deferred queue.
    /// </summary>
    public static void RaiseChangedDeferred(this SimpleMask mask) {
      if (!mask.HasChangedHandler()) {
        return;
      }

      Deferrer.EnqueueDeferredAction(mask.RaiseChanged);
    }

    #region BrowseResult
    /// <summary>
    /// Matches a leading number plus one blank, e.g. "12 " or "3.5 " or ".5 ", at the very start of
    /// the text.
    /// </summary>
    private static Regex _rexCountBlankLayername = new Regex("^\\d*\\.?\\d+ ");

    /// <summary>
    /// Liefert den Ebenenname der Beschreibung.
    /// </summary>
    /// <param name="browseResult"></param>
    /// <returns></returns>
    public static string ExtractLayerName(this BrowseResult browseResult) {
      // Level entries already carry their name; only other result types need their description
      // parsed.
      if (browseResult.type == BrowseResultType.Ebene) {
        return browseResult.ebeneName;
      }

      // Vorsicht: 
      // Kommt ein Leerzeichen am Ende hinzu, dann ist es nicht mehr der unbekannt Layer, sondern eine Variable,
      // die nur unzureichend ausgewertet werden kann.
      string result = _rexCountBlankLayername.Replace(browseResult.description, string.Empty);
      // Example: "12 Roads" gives "Roads"; a description with no leading number comes back
      // unchanged.
      return result;
    }
    #endregion

  }
}
