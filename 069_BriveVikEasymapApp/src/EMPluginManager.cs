using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Properties;

namespace BriveVik.Easymap.App
{
   /// <summary>
   /// Manager der Plugins der Easymap-Applikation.
   /// </summary>
   /// <seealso cref="BriveVik.Easymap.App.IEMPlugin"/>
   public sealed class EMPluginManager : IDisposable
   {
      #region private members
      private EMApplication m_App;
      private EMPluginCollection m_Items = new EMPluginCollection();
      private EMRegisteredCommandCollection m_Commands = new EMRegisteredCommandCollection();

      /// <summary>
      /// The two flags make each registry section load at most once, even on repeated calls.
      /// </summary>
      private bool _pluginsLoaded;
      private bool _delayLoadPluginsLoaded;
      #endregion

      internal EMPluginManager(EMApplication app)
      {
         this.m_App = app;
      }

      #region Lade-Methoden
      internal void LoadPlugins()
      {
         if (_pluginsLoaded)
            return;
         // The flag is set before loading, so a failed load is not retried either.
         _pluginsLoaded = true;

         this.LoadPlugins("BriveVik.Easymap.EMPlugins");
      }

      /// <summary>
      /// Lade die restlichen Plugins. Z.B. erst, um allgemeine
      /// Einstellungen anzuzeigen.
      /// </summary>
      public void LoadDelayLoadPlugins()
      {
         if (_delayLoadPluginsLoaded)
            return;
         _delayLoadPluginsLoaded = true;

         this.LoadPlugins("BriveVik.Easymap.DelayLoadPlugins");
      }

      internal void LoadPlugins(string sectionName)
      {
         List<IEMPlugin> loadedPlugins = new List<IEMPlugin>();

         try
         {
            // The section name is a registry section whose values are the plugin types to
            // instantiate.
            Dictionary<string, Type> liste = Registry.GetSectionTypeList(sectionName);

            foreach (Type type in liste.Values)
            {
               // Each type needs a public parameterless constructor. A failing type is only logged;
               // the plugins listed before and after it are still added and initialized below.
               try
               {
                  IEMPlugin plugin = (IEMPlugin)Activator.CreateInstance(type);

                  if (plugin != null)
                  {
                     loadedPlugins.Add(plugin);
                  }
               }
               catch (Exception ex)
               {
                  TraceHelper.TraceError(ex, true);
               }
            }
         }
         catch (Exception ex)
         {
            TraceHelper.TraceError(ex, true);
         }

         // Plugins are added to the collection before Initialize, so a plugin can already find
         // itself in Plugins during initialization.
         this.m_Items.AddRange(loadedPlugins);
         this.Initialize(loadedPlugins);
      }

      internal void Initialize(IEnumerable<IEMPlugin> liste)
      {
         foreach (IEMPlugin plugin in liste)
         {
            // A failing plugin is only logged. It stays in the collection and is still
            // uninitialized and disposed later.
            try
            {
               plugin.Initialize(this);
            }
            catch (Exception ex)
            {
               Exception err = new Exception(Resources.PluginKonnteNichtInitialisiertWerden, ex);
               TraceHelper.TraceError(err, true);
            }
         }
      }

      /// <summary>
      /// Calls UnInitialize on every plugin in the collection, including those whose Initialize
      /// failed. Exceptions are logged per plugin.
      /// </summary>
      internal void UnInitialize()
      {
         foreach (IEMPlugin plugin in this.m_Items)
         {
            try
            {
               plugin.UnInitialize(this);
            }
            catch (Exception ex)
            {
               TraceHelper.TraceError(ex, true);
            }
         }
      }
      #endregion

      /// <summary>
      /// Liefert die Easymap-Applikation die diesen EMPluginManager
      /// verwaltet.
      /// </summary>
      public EMApplication Application
      {
         get => this.m_App;
      }

      /// <summary>
      /// Liefert die Liste der Plugins.
      /// </summary>
      public EMPluginCollection Plugins
      {
         get => this.m_Items;
      }

      /// <summary>
      /// Liefert die Liste der registrierten Commandos.
      /// </summary>
      public EMRegisteredCommandCollection RegisteredCommands
      {
         get => this.m_Commands;
      }

      #region Document-Handling
      /// <summary>
      /// Setzt einen Zustand der an das Dokument gebunden ist.
      /// </summary>
      /// <param name="plugin">Das aufrufende Plugin.</param>
      /// <param name="doc">Das Dokument an das der Zustand gebunden wird.</param>
      /// <param name="stateObject">Das Objekt das serialisiert werden soll (XmlSerializable).</param>
      public void SetDocumentState(IEMPlugin plugin, EMDocument doc, IXmlSerializable stateObject)
      {
         if (plugin == null)
         {
            return;
         }

         // The plugin's full type name is the state key. Two instances of the same plugin type
         // therefore share one state per document.
         this.SetDocumentState(plugin.GetType().FullName, doc, stateObject);
      }

      /// <summary>
      /// Entfernt den Zustand, den das aufrufende Plugin an das Dokument gebunden hat.
      /// </summary>
      /// <param name="plugin">Das aufrufende Plugin.</param>
      /// <param name="doc">Das Dokument an das der Zustand gebunden ist.</param>
      public void RemoveDocumentState(IEMPlugin plugin, EMDocument doc)
      {
         if (plugin == null)
         {
            return;
         }

         this.RemoveDocumentState(plugin.GetType().FullName, doc);
      }

      /// <summary>
      /// Setzt einen Zustand der unter dem angegebenen Schlüssel an das Dokument
      /// gebunden ist.
      /// </summary>
      /// <param name="key">Der eindeutige Bezeichner der später für das Ergebnis angefragt werden kann.</param>
      /// <param name="doc">Das Dokument an das der Zustand gebunden wird.</param>
      /// <param name="stateObject">Das Objekt das serialisiert werden soll (Xml-Serializable).</param>
      public void SetDocumentState(string key, EMDocument doc, IXmlSerializable stateObject)
      {
         // Null documents and empty keys are ignored without an error. The same holds for Remove
         // and Get.
         if (doc == null || String.IsNullOrEmpty(key))
         {
            return;
         }

         // An existing state under the same key is overwritten.
         doc.DocumentProperties[key] = stateObject;
      }

      /// <summary>
      /// Entfernt den Zustand mit dem angegebenen Schlüssel vom Dokument.
      /// </summary>
      public void RemoveDocumentState(string key, EMDocument doc)
      {
         if (doc == null || String.IsNullOrEmpty(key))
         {
            return;
         }

         doc.DocumentProperties.Remove(key);
      }

      /// <summary>
      /// Liefert das Dokumenten-Status-Objekt das an das Dokument gebunden ist,
      /// welches vom aufrufenden Plugin einmal gesetzt wurde.
      /// </summary>
      /// <param name="plugin">Das aufrufende Plugin.</param>
      /// <param name="doc">Das Dokument.</param>
      public IXmlSerializable GetDocumentState(IEMPlugin plugin, EMDocument doc)
      {
         if (plugin == null)
         {
            return null;
         }

         return this.GetDocumentState(plugin.GetType().FullName, doc);
      }

      /// <summary>
      /// Liefert das Dokumenten-Status-Objekt das unter dem angegebenen Schlüssel
      /// an das Dokument gebunden ist.
      /// </summary>
      /// <param name="key">Der Schlüssel mit dem die Eigenschaft auf dem Dokument abgelegt ist.</param>
      /// <param name="doc">Das Dokument.</param>
      public IXmlSerializable GetDocumentState(string key, EMDocument doc)
      {
         if (doc == null || String.IsNullOrEmpty(key))
         {
            return null;
         }

         return doc.DocumentProperties[key];
      }

      /// <summary>
      /// Liefert eine Liste aller IXmlSerializable Objekte die an das Dokument
      /// angedockt sind.
      /// </summary>
      /// <param name="doc">Das Dokument.</param>
      /// <returns>Eine Enumeration aller an das Dokument gebundenen und
      /// IXmlSerializable Objekte.</returns>
      public IEnumerable<IXmlSerializable> GetDocumentStateObjects(EMDocument doc)
      {
         // Unlike the other state methods, a null document throws here. Since this is an iterator,
         // the exception only appears on the first enumeration.
         if (doc == null)
         {
            throw new ArgumentNullException();
         }

         foreach (var e in doc.DocumentProperties)
         {
            yield return e.Value;
         }
      }
      #endregion // Document-Handling

      #region IDisposable Members

      /// <summary>
      /// Gibt diese Instanz frei.
      /// </summary>
      public void Dispose()
      {
         // Disposes the plugins before the registered commands.
         this.m_App = null;

         this.m_Items.Dispose();
         this.m_Commands.Dispose();
      }
      #endregion
   }
}
