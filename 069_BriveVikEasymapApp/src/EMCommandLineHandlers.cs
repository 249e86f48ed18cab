using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Easymap.App
{
   /// <summary>
   /// Liste der registrierten Commandline-Handler, nach Namen geordnet.
   /// </summary>
   public sealed class EMCommandLineHandlers : IEnumerable<KeyValuePair<string, CommandLineHandlerItem>>
   {
      /// <summary>
      /// Maps a handler name to its entry. The dictionary keeps no order, so enumeration follows no
      /// defined order.
      /// </summary>
      private Dictionary<string, CommandLineHandlerItem> m_Handlers = new Dictionary<string, CommandLineHandlerItem>();

      /// <summary>
      /// Erzeugt eine neue Instanz von EMCommandLineHandlers.
      /// </summary>
      public EMCommandLineHandlers()
      {
      }

      /// <summary>
      /// Liefert den Eintrag mit dem angegebenen Namen.
      /// </summary>
      public CommandLineHandlerItem this[string name] => this.m_Handlers[name];

      /// <summary>
      /// Fügt dem Eintrag mit dem angegebenen Namen einen Handler hinzu.
      /// Existiert der Eintrag noch nicht, wird er angelegt.
      /// </summary>
      public void Add(string name, EMCommandLineHandler handler)
      {
         // Handlers under one name are collected in one entry. Repeated calls append to its
         // Handler.Handlers list and never replace it.
         EMCommandLineHandlerItem item = null;

         if (this.m_Handlers.ContainsKey(name))
         {
            // An existing entry must be an EMCommandLineHandlerItem. An entry of another
            // CommandLineHandlerItem type set through the other Add overload makes this cast throw
            // InvalidCastException.
            item = (EMCommandLineHandlerItem)this.m_Handlers[name];
         }
         else
         {
            item = new EMCommandLineHandlerItem();
         }

         item.Handler.Handlers.Add(handler);
         this.m_Handlers[name] = item;
      }

      /// <summary>
      /// Setzt den Eintrag mit dem angegebenen Namen.
      /// </summary>
      public void Add(string name, CommandLineHandlerItem item)
      {
         // Replaces any existing entry under this name, together with all handlers collected in
         // it.
         this.m_Handlers[name] = item;
      }

      /// <summary>
      /// Entfernt den Eintrag mit dem angegebenen Namen.
      /// </summary>
      public void Remove(string name)
      {
         // Removing an unknown name does nothing.
         this.m_Handlers.Remove(name);
      }

      /// <summary>
      /// Prüft ob ein Eintrag mit dem angegebenen Namen existiert.
      /// </summary>
      public bool Contains(string name)
      {
         return this.m_Handlers.ContainsKey(name);
      }

      /// <summary>
      /// Liefert den Eintrag mit dem angegebenen Namen, sofern vorhanden.
      /// </summary>
      public bool TryGet(string name, out CommandLineHandlerItem item)
      {
         return this.m_Handlers.TryGetValue(name, out item);
      }

      #region IEnumerable Members
      /// <summary>
      /// Erzeugt einen neuen Enumerator.
      /// </summary>
      public IEnumerator<KeyValuePair<string, CommandLineHandlerItem>> GetEnumerator()
      {
         return this.m_Handlers.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return this.m_Handlers.GetEnumerator();
      }
      #endregion
   }
}
