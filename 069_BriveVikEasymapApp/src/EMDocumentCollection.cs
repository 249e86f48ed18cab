using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App
{
   /// <summary>
   /// Liste aller geöffneten Dokumente.
   /// </summary>
   public sealed class EMDocumentCollection : IEnumerable<EMDocument>, IDisposable
   {
      /// <summary>
      /// List order is significant. MoveToTop puts a document at the end, so the last element is
      /// the most recently activated one.
      /// </summary>
      private List<EMDocument> m_liste = new List<EMDocument>();

      internal EMDocumentCollection()
      {
      }

      /// <summary>
      /// Wird ausgelöst wenn ein Dokument hinzugefügt wird.
      /// </summary>
      public event EventHandler Added;

      /// <summary>
      /// Wird ausgelöst wenn ein Dokument entfernt wird.
      /// </summary>
      public event EventHandler Removed;

      internal void Add(EMDocument doc)
      {
         this.m_liste.Add(doc);

         // An exception in an Added subscriber is reported and swallowed, and the document stays
         // in the list. This differs from Remove, where subscriber exceptions propagate.
         if (this.Added != null)
         {
            try
            {
               this.Added(doc, EventArgs.Empty);
            }
            catch (Exception ex)
            {
               TraceHelper.TraceAndReportError("EMApplication.AddDocument", ex, true, true);
            }
         }
      }

      internal bool Remove(EMDocument doc)
      {
         bool result = this.m_liste.Remove(doc);

         // Removed fires only if the document was actually in the list.
         if (result && this.Removed != null)
         {
            this.Removed(doc, EventArgs.Empty);
         }

         return result;
      }

      /// <summary>
      /// Liefert das Dokument am angegebenen Index.
      /// </summary>
      public EMDocument this[int index] => this.m_liste[index];

      /// <summary>
      /// Liefert das Dokument mit dem angegebenen Namen.
      /// </summary>
      /// <exception cref="Exception">Falls kein Dokument mit diesem Namen enthalten ist.</exception>
      public EMDocument this[string name]
      {
         get
         {
            // Returns the first document with a matching name. Names are not enforced to be
            // unique.
            foreach (EMDocument doc in this.m_liste)
            {
               if (doc.Name == name)
               {
                  return doc;
               }
            }

            throw new Exception("EMDocument mit diesem Namen nicht enthalten");
         }
      }

      /// <summary>
      /// Liefert die Dokumente als Array.
      /// </summary>
      public EMDocument[] ToArray()
      {
         return this.m_liste.ToArray();
      }

      /// <summary>
      /// Prüft ob ein Dokument mit dem angegebenen Namen enthalten ist.
      /// </summary>
      public bool Contains(string name)
      {
         foreach (EMDocument doc in this.m_liste)
         {
            if (doc.Name == name)
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Prüft ob das Dokument enthalten ist.
      /// </summary>
      public bool Contains(EMDocument doc)
      {
         return this.m_liste.Contains(doc);
      }

      /// <summary>
      /// Liefert die Anzahl der Dokumente.
      /// </summary>
      public int Count => this.m_liste.Count;

      /// <summary>
      /// Liefert den Index des Dokuments.
      /// </summary>
      public int IndexOf(EMDocument doc)
      {
         return this.m_liste.IndexOf(doc);
      }

      internal void MoveToTop(EMDocument doc)
      {
         // Unknown documents are ignored, so the list never gains an entry here.
         if (!this.m_liste.Contains(doc))
         {
            return;
         }

         this.m_liste.Remove(doc);
         this.m_liste.Add(doc);
      }

      #region IEnumerable Members
      /// <summary>
      /// Erzeugt einen neuen Enumerator.
      /// </summary>
      public IEnumerator<EMDocument> GetEnumerator()
      {
         return this.m_liste.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return this.m_liste.GetEnumerator();
      }
      #endregion

      #region IDisposable Members
      /// <summary>
      /// Gibt diese Instanz frei.
      /// </summary>
      public void Dispose()
      {
         // Only empties the list. The documents themselves are not disposed here.
         this.m_liste.Clear();
      }
      #endregion
   }
}
