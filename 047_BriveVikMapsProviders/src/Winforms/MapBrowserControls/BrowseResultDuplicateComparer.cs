using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.Winforms.MapBrowserControls {
  /// <summary>
  /// Kann eine Liste von BrowseResult auf eindeutige Objekte filtern
  /// </summary>
  internal class BrowseResultDuplicateComparer : IEqualityComparer<Browsing.BrowseResult>
  {
    public BrowseResultDuplicateComparer(bool completeMapsOnly) {
      CompleteMapsOnly = completeMapsOnly;
    }
    public bool CompleteMapsOnly { get; }

    /// <summary>
    /// Content id and its description must always match; level and entity count count only when all
    /// levels are wanted, the file name only for complete maps.
    /// </summary>
    public bool Equals(Browsing.BrowseResult br1, Browsing.BrowseResult br2) {
      // Stand ID ist immer nachhaltig
      if (br1.contentId != br2.contentId) {
        return false;
      }

      // Gleiche Geometrie Sachen bitte eliminieren
      if (!object.Equals(br1.contentIdDescription, br2.contentIdDescription)) {
        return false;
      }

      // Alle Ebenen ansehen, wenn jemand weitere Ebenen bettrachten will.
      if(!CompleteMapsOnly && br1.ebene!= br2.ebene) {
        return false;
      }
      if (!CompleteMapsOnly && br1.ebeneEntityCount != br2.ebeneEntityCount) {
        return false;
      }
       
        
      // Wenn Dateinamen vorhanden sind und man alle Dateien haben will, dann auf Dateiname einschränken.
      // (Die Zuweisung zum Stand ist dann nicht mehr geprüft, aber durch eine forderung nach einem FileName werden etliche Dateien ausgefiltert).
      if (CompleteMapsOnly && br1.filename != br2.filename) {
        return false;
      }
      
      return true;
    }

    /// <summary>
    /// Hashes on the content id alone, which every Equals outcome requires equal, so equal results
    /// always share a bucket.
    /// </summary>
    public int GetHashCode(Browsing.BrowseResult obj) {
      if (obj is null) {
        return 0;
      }

      object contentId = obj.contentId;
      return contentId?.GetHashCode() ?? 0;
    }
  }
}
