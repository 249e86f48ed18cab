using System;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common.Logging;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.Internal
{
  public static class EditHelper
  {
    /// <summary>
    /// Synchronisieren der Bezeichnung nach Dst (vom Master nach Slave)
    /// </summary>
    public static void SyncKlassenbezeichnung( Werteklasse wkSrc, Werteklasse wkDst )
    {
      if (wkSrc.bezeichnung != wkDst.bezeichnung)
        wkDst.bezeichnung = wkSrc.bezeichnung;
    }


    /// <summary>
    /// Punkt-für-Punkt synchronisieren der Bezeichnungen nach Dst (vom Master nach Slave)
    /// </summary>
    public static void SyncKlassenbezeichnungen( Klassifizierung kSrc, Klassifizierung kDst )
    {
      // Does nothing when either side is null or class-less, or when the class counts differ; a
      // count mismatch is also asserted.
      if (kSrc == null || kSrc.Klassenlos)
        return;
      if (kDst == null || kDst.Klassenlos)
        return;
      TraceHelper.Assert( kSrc.Count == kDst.Count, false );
      if (kSrc.Count != kDst.Count)
        return;

      // BeginInit and EndInit bracket the updates, and finally makes sure EndInit runs even if a
      // sync throws. Restklasse is synced as well.
      kDst.BeginInit();
      try
      {
        for (int i = 0; i < kSrc.Klassen.Count; i++)
          SyncKlassenbezeichnung( kSrc.Klassen[i], kDst.Klassen[i] );
        SyncKlassenbezeichnung( kSrc.Restklasse, kDst.Restklasse );

      }
      finally
      {
        kDst.EndInit();
      }
    }
  }
}
