using System;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App
{
   /// <summary>
   /// Argumente eines EMRegisteredCommand-Ereignisses.
   /// </summary>
   public sealed class EMRegisteredCommandArgs : EventArgs
   {
      private EMDocument m_Doc;
      private object m_Sender;

      /// <summary>
      /// sender is the UI element that triggered the command, doc the document it applies to. Both
      /// are passed through unchecked.
      /// </summary>
      internal EMRegisteredCommandArgs(object sender, EMDocument doc)
      {
         this.m_Doc = doc;
         this.m_Sender = sender;
      }

      /// <summary>
      /// Liefert das betroffene Dokument.
      /// </summary>
      public EMDocument Document
      {
         get => this.m_Doc;
      }

      /// <summary>
      /// Liefert den Auslöser des Commands.
      /// </summary>
      public object Sender
      {
         get => this.m_Sender;
      }
   }
}
