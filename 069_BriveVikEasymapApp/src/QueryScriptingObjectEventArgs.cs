using System;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App
{
   /// <summary>
   /// Event-Handler Argumente wenn ein Skript nach dem
   /// Scripting-Objekt angefragt wird.
   /// </summary>
   public sealed class QueryScriptingObjectEventArgs : EventArgs
   {
      /// <summary>
      /// Erzeugt eine neue Instanz von QueryScriptingObjectEventArgs.
      /// </summary>
      /// <param name="document">Das EMDocument für das ein Scripting-Objekt angefragt wird.</param>
      /// <param name="context">Der Scripting-Context.</param>
      internal QueryScriptingObjectEventArgs(EMDocument document, object context)
      {
         this.EMDocument = document;
         this.Context = context;
      }

      /// <summary>
      /// Das EMDocument für das ein Scripting-Objekt angefragt wird.
      /// </summary>
      public EMDocument EMDocument { get; private set; }
      /// <summary>
      /// Der Scripting-Context.
      /// </summary>
      public object Context { get; private set; }
      /// <summary>
      /// Das Dokument-Scripting-Objekt.
      /// </summary>
      public object AddInDocument { get; set; } = null;
      /// <summary>
      /// Das Application-Scripting-Object.
      /// </summary>
      public object AddInApplication { get; set; } = null;
      /// <summary>
      /// Der Scripting-Context des AddIns.
      /// </summary>
      public object AddInContext { get; set; } = null;
   }

}
