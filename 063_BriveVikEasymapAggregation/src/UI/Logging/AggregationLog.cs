using System.Collections.Generic;

namespace BriveVik.Easymap.Aggregation.UI.Logging
{
   /// <summary>
   /// Protokoll-Container der Arealverwaltung
   /// </summary>
   public class AggregationLog
   {
      /// <summary>
      /// Entries are kept in insertion order; Entries hands out this list itself, so readers see
      /// later additions and must not enumerate it while Add or Clear runs.
      /// </summary>
      List<AggregationLogEntry> m_list = new List<AggregationLogEntry>();

      #region AggregationLogEntry
      /// <summary>
      /// Ein einzelner Protokolleintrag
      /// </summary>
      public class AggregationLogEntry
      {
         /// <summary>
         /// Kategorie des Eintrags
         /// </summary>
         public string MessageCategory { get; set; }

         /// <summary>
         /// Protokolleintrag
         /// </summary>
         public string Message { get; set; }

         /// <summary>
         /// Zeitpunkt des Ereignisses
         /// </summary>
         public System.DateTime Zeitpunkt { get; set; }
      }
      #endregion AggregationLogEntry

      #region Add
      /// <summary>
      /// Neuer Eintrag zum Protkoll hinzufügen
      /// </summary>
      /// <param name="messageCategory">Kategorie des Eintrags</param>
      /// <param name="message">Protokolleintrag</param>
      public void Add(string messageCategory, string message)
      {
         // Zeitpunkt is stamped with local time at the moment of adding, not when the event
         // happened.
         AggregationLogEntry ale = new AggregationLogEntry();
         ale.Message = message;
         ale.MessageCategory = messageCategory;
         ale.Zeitpunkt = System.DateTime.Now;
         m_list.Add(ale);
         this.RaiseChanged();
      }

      /// <summary>
      /// Neuer Eintrag zum Protkoll hinzufügen
      /// </summary>
      /// <param name="ale">Protokolleintrag</param>
      public void Add(AggregationLogEntry ale)
      {
         // The entry is stored as given, with no null check and no timestamp, so a null or reused
         // entry ends up in the list as is.
         m_list.Add(ale);
         this.RaiseChanged();
      }
      #endregion

      #region Clear
      /// <summary>
      /// Logbuch löschen
      /// </summary>
      public void Clear()
      {
         // Clear raises Changed even when the list was already empty.
         m_list.Clear();
         this.RaiseChanged();
      }
      #endregion Clear

      #region Entries
      /// <summary>
      /// Einträge auflisten
      /// </summary>
      public IEnumerable<AggregationLogEntry> Entries
      {
         get { return m_list; }
      }
      #endregion Entries

      #region Changed
      /// <summary>
      /// Loginhalt wurde verändert
      /// </summary>
      public event System.EventHandler Changed;

      /// <summary>
      /// Changed fires synchronously on the caller's thread after every Add and Clear, one event
      /// per call.
      /// </summary>
      void RaiseChanged()
      {
         if (this.Changed == null)
         {
            return;
         }
         this.Changed(this,System.EventArgs.Empty);
      }
      #endregion Changed
   }
}
