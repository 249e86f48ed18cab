using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveVik.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Properties;
using Resources = BriveVik.Easymap.App.Properties.Resources;

namespace BriveVik.Easymap.App
{
   /// <summary>
   /// Argument für den <see cref="BriveVik.Easymap.App.FileFormatHandler"/>
   /// Delegaten.
   /// Wird verwendet wenn ein Dokument ein anderes Format gespeichert werden
   /// soll als das von Easymap verwendete Easymap-Dokument.
   /// </summary>
   public sealed class FileFormatArgs : EventArgs
   {
      private EMDocument m_Doc;
      private string m_Filename;

      /// <summary>
      /// Erstell ein neue Instanz von FileFormatArgs.
      /// </summary>
      public FileFormatArgs(EMDocument doc, string name, string filename)
      {
         this.m_Doc = doc;
         this.m_Filename = filename;
         this.Name = name;
      }

      /// <summary>
      /// Liefert das EMDocument.
      /// </summary>
      public EMDocument Document
      {
         get => this.m_Doc;
         set => this.m_Doc = value;
      }

      /// <summary>
      /// Liefert die Bezeichnung des Dokuments.
      /// </summary>
      public string Name { get; set; }

      /// <summary>
      /// Liefert den Namen der Datei.
      /// </summary>
      public string Filename
      {
         get => this.m_Filename;
         set => this.m_Filename = value;
      }
      /// <summary>
      /// Bestimmt ob die Easymap-eigene Serialisierung ebenfalls
      /// gewünscht wird, bzw ein Handler die Speicherung geregelt
      /// hat.
      /// </summary>
      public bool ContinueSave { get; set; }
   }

   /// <summary>
   /// Class that holds information for additional input/output file formats that should be handled by the application.
   /// </summary>
   public class FileFormatInfo : IFileFormatHandler
   {
      private string m_FilterText;
      private string m_FilterExt;
      private string m_DefaultExtension;
      private bool m_IsDefaultFileFormat;
      private FileFormatHandler m_Handler;

      /// <summary>
      /// Erstellt eine neue Instanz von FileFormatInfo.
      /// </summary>
      /// <param name="filterText">The filter text to be displayed at the output file dialog.</param>
      /// <param name="filterExt">The extension(s) to be displayed at the output file dialog. Use semicolon as separator if you need more than one extension.</param>
      /// <param name="defaultExtension">The default file extension. Use semicolon as separator for multiple extensions.</param>
      /// <param name="handler">The handler that should be invoked to save the document.</param>
      public FileFormatInfo(string filterText, string filterExt, string defaultExtension, FileFormatHandler handler)
      {
         // New formats appear in the filter list by default, but are not default formats.
         this.ShowInFilterList = true;
         this.m_IsDefaultFileFormat = false;
         this.m_FilterText = filterText;
         this.m_FilterExt = filterExt;
         this.m_DefaultExtension = defaultExtension;
         this.m_Handler = handler;
      }

      /// <summary>
      /// Liefert oder setzt den Anzeigetext des Dateityps.
      /// </summary>
      public string FilterText
      {
         get => this.m_FilterText;
         set => this.m_FilterText = value;
      }

      /// <summary>
      /// Liefert oder setzt die Dateiendung.
      /// </summary>
      public string FilterExt
      {
         get => this.m_FilterExt;
         set => this.m_FilterExt = value;
      }

      /// <summary>
      /// Liefert ein Filter-Ausdruck für die Anzeige im FileOpenDialog.
      /// </summary>
      public string Filter
      {
         // Gives "Text|Extension", as the file dialog expects. For example, "Shape (*.shp)|*.shp".
         get => string.Format("{0}|{1}", this.m_FilterText, this.m_FilterExt);
      }

      /// <summary>
      /// Liefert die Standard-Dateiendung.
      /// </summary>
      public string DefaultExtension
      {
         get => this.m_DefaultExtension;
         set => this.m_DefaultExtension = value;
      }

      /// <summary>
      /// Ist ein Standardformat.
      /// </summary>
      public bool IsDefaultFileFormat
      {
         get => this.m_IsDefaultFileFormat;
         set => this.m_IsDefaultFileFormat = value;
      }

      /// <summary>
      /// Gibt an, ob im FileOpen- und SaveAs-Dialog diese Formatangabe angezeigt
      /// werden soll.
      /// </summary>
      public bool ShowInFilterList { get; set; }

      /// <summary>
      /// Liefert den Handler, der aufgerufen wird, wenn ein Dokument gespeichert wird.
      /// </summary>
      public FileFormatHandler FileFormatHandler
      {
         get => this.m_Handler;
         set => this.m_Handler = value;
      }

      /// <summary>
      /// Wird aufgerufen wenn beim Speichern des Ergebnisses das Format
      /// gewählt wurde.
      /// Übergabeargumente: EMDocument doc, FileFormatArgs e
      /// </summary>
      protected virtual void OnHandleFormat(object sender, FileFormatArgs e)
      {
         // Without a handler, selecting this format does nothing. ContinueSave then keeps its
         // current value.
         if (this.FileFormatHandler != null)
         {
            this.FileFormatHandler(sender, e);
         }
      }

      /// <summary>
      /// Wird aufgerufen wenn beim speichern des Ergebnisses das Format
      /// gewählt wurde um den DocumentStreamWriter zu initialisieren, z.B.
      /// Eintrag eines Footers.
      /// Übergabeargumente: EMDocument doc, DocumentStreamWriter ms
      /// </summary>
      protected virtual void OnInitializeDocumentStreamWriter(EMDocument sender, DocumentStreamWriter writer)
      {
      }

      /// <summary>
      /// Wird aufgerufen wenn das Dokument inlusive aller Ergebnisdokumente
      /// abgespeichert wurde.
      /// </summary>
      protected virtual void OnSaveComplete(EMDocument sender, string tmpEmpxFilename)
      {
      }

      #region IFileFormatHandler Members
      void IFileFormatHandler.HandleFormat(EMDocument sender, FileFormatArgs e)
      {
         this.OnHandleFormat(sender, e);
      }

      void IFileFormatHandler.InitializeDocumentStreamWriter(EMDocument sender, DocumentStreamWriter writer)
      {
         this.OnInitializeDocumentStreamWriter(sender, writer);
      }

      void IFileFormatHandler.SaveComplete(EMDocument sender, string tmpEmpxFilename)
      {
         this.OnSaveComplete(sender, tmpEmpxFilename);
      }
      #endregion
   }

   /// <summary>
   /// Liste zusätzlicher Ein- und Ausgabedateiformate.
   /// </summary>
   public class FileFormatList : IEnumerable<FileFormatInfo>
   {
      private List<FileFormatInfo> m_List = new List<FileFormatInfo>();

      internal FileFormatList()
      {
      }

      /// <summary>
      /// Fügt der Liste ein neues <see cref="T:BriveVik.Easymap.App.FileFormatInfo"/> hinzu.
      /// </summary>
      /// <param name="info">Info das hinzugefügt werden soll.</param>
      /// <exception cref="InvalidOperationException">Falls info bereits in der Liste enthalten ist.</exception>
      public void Add(FileFormatInfo info)
      {
         // Duplicates are checked by reference equality, unless FileFormatInfo overrides Equals.
         if (this.m_List.Contains(info))
         {
            throw new InvalidOperationException();
         }

         this.m_List.Add(info);
      }

      /// <summary>
      /// Entfernt eine spezifische FileFormatInfo aus der Liste.
      /// </summary>
      /// <param name="info">Die <see cref="T:FileFormatInfo"/> die entfernt werden soll.</param>
      /// <exception cref="ArgumentException">Falls info nicht in dieser Liste vorkommt.</exception>
      public void Remove(FileFormatInfo info)
      {
         // Removing an unregistered format throws, unlike the other collections here, which ignore
         // unknown items.
         if (!this.m_List.Contains(info))
         {
            throw new ArgumentException();
         }

         this.m_List.Remove(info);
      }

      /// <summary>
      /// Prüft ob eine FileFormatInfo enthalten ist.
      /// </summary>
      /// <param name="info">Die Info die geprüft werden soll.</param>
      /// <returns>Wahr, falls die FileFormatInfo enthalten ist andernfalls falsch.</returns>
      public bool Contains(FileFormatInfo info)
      {
         return this.m_List.Contains(info);
      }

      /// <summary>
      /// Prüft ob eine FileFormatInfo enthalten ist.
      /// </summary>
      /// <param name="typeOfFileFormatInfo">Der Typ der FileFormatInfo die geprüft werden soll.</param>
      /// <returns>Wahr, falls die FileFormatInfo enthalten ist andernfalls falsch.</returns>
      public bool Contains(Type typeOfFileFormatInfo)
      {
         // Matches only the exact runtime type. Subclasses of typeOfFileFormatInfo do not count.
         return (from _fi in this.m_List
                 where _fi != null && _fi.GetType() == typeOfFileFormatInfo
                 select _fi).FirstOrDefault() != null;
      }

      /// <summary>
      /// Liefert die FileFormatInfo die zur Dateiendung passt.
      /// </summary>
      public FileFormatInfo GetHandlerForFilename(string filename)
      {
         if (String.IsNullOrEmpty(filename))
         {
            return null;
         }

         // The extension includes the dot, so DefaultExtension must also carry the dot, as in
         // ".shp". Comparison is case-insensitive.
         string ext = Path.GetExtension(filename).ToLowerInvariant();

         // The first matching format in insertion order wins if several register the same
         // extension.
         foreach (FileFormatInfo info in this.m_List)
         {
            // A null DefaultExtension throws NullReferenceException here.
            bool hasSemicolon = info.DefaultExtension.Contains(";");

            if (!hasSemicolon && info.DefaultExtension.ToLowerInvariant() == ext)
            {
               return info;
            }

            if (hasSemicolon)
            {
               // Entries are not trimmed. ".a; .b" therefore does not match ".b".
               foreach (string ext2 in info.DefaultExtension.ToLowerInvariant().Split(new char[] { ';' }))
               {
                  if (ext2 == ext)
                  {
                     return info;
                  }
               }
            }
         }

         return null;
      }

      /// <summary>
      /// Liefert eine Liste aller sinnvollen Formate für den Öffnen
      /// / Speichern - FileDialog.
      /// </summary>
      public string[] FilterEntries
      {
         get
         {
            List<string> entries = new List<string>();
            // The first entry is the document's own filter, with the extensions of all default
            // formats appended. For example, "…|*.emp" becomes "…|*.emp;*.shp".
            string baseFilter = Resources.DefaultDocumentFileFilter2;

            foreach (FileFormatInfo fi in this.m_List)
            {
               if (fi.IsDefaultFileFormat)
               {
                  baseFilter += string.Format(";{0}", fi.FilterExt);
               }
            }
            entries.Add(baseFilter);

            // The additional document filters are only offered when debug features are enabled.
            if (GlobalConfig.DebugFeatures)
            {
               entries.Add(Resources.DefaultDocumentFileFilter);
               entries.Add(Resources.DefaultDocumentFileFilter1);
               entries.Add(Resources.DefaultDocumentFileFilter3);
            }

            foreach (FileFormatInfo info in this.m_List)
            {
               // A default format can appear twice: once merged into the first entry and once as
               // its own entry.
               if (info.ShowInFilterList)
               {
                  entries.Add(info.Filter);
               }
            }

            return entries.ToArray();
         }
      }

      /// <summary>
      /// Liefert ein Filter-Ausdruck für die Anzeige im FileOpenDialog.
      /// </summary>
      public string Filter
      {
         get
         {
            string filter = String.Empty;

            foreach (string _e in this.FilterEntries)
            {
               // Entries are joined with "|", giving the complete filter string for the FileDialog
               // Filter property.
               if (filter != String.Empty)
               {
                  filter += "|";
               }

               filter += _e;
            }

            return filter;
         }
      }

      #region IEnumerable<FileFormatInfo> Members
      /// <summary>
      /// Erzeugt einen neuen Enumerator.
      /// </summary>
      public IEnumerator<FileFormatInfo> GetEnumerator()
      {
         return this.m_List.GetEnumerator();
      }
      #endregion

      #region IEnumerable Members
      IEnumerator IEnumerable.GetEnumerator()
      {
         return this.m_List.GetEnumerator();
      }
      #endregion
   }
}
