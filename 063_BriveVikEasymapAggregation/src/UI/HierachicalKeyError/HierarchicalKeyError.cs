using System;
using System.Collections.Generic;
using System.Text;
using BriveVik.Easymap.Aggregation.UI.OrganigramView;
using BriveVik.Easymap.App.Doc;
using BriveVik.Undo;
using System.Windows.Forms;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Common;

namespace BriveVik.Easymap.Aggregation.UI.HierachicalKeyError
{
   /// <summary>
   /// Prüft, ob die Synchronisierung funktioniert hat.
   /// <para>
   /// Es wird jedesmal überprüft, wenn der Undo-Container komplett ist.
   /// </para>
   /// </summary>
   public static class HierarchicalKeyErrorChecker
   {
      private static int s_suspended = 0;

      static Dictionary<EMDocument, UndoContainer> s_lsatUndoContainers = new Dictionary<EMDocument, UndoContainer>();

      /// <summary>
      /// Vorübergehendes Ausschalten des Arealtest
      /// </summary>
      public static void SuspendChecks()
      {
         ++s_suspended;
      }

      /// <summary>
      /// Arealtest wieder einschalten. Bei jedem Aufruf von <see cref="SuspendChecks"/> muss <see cref="ResumeChecks"/> aufgerufen werden.
      /// </summary>
      public static void ResumeChecks()
      {
         --s_suspended;
      }

      /// <summary>
      /// Prüft, ob die Synchronisierung funktioniert hat.
      /// <para>
      /// Es wird jedesmal überprüft, wenn der Undo-Container komplett ist.
      /// </para>
      /// </summary>
      /// <param name="doc"></param>
      /// <param name="parent"></param>
      public static void CheckHierarchicalKeyErrors(EMDocument doc, IWin32Window parent)
      {
         if (s_suspended > 0)
         {
            return;
         }

         if (doc == null || doc.UndoManager == null)
         {
            return;
         }

         //handle each undo-container only once
         UndoContainer lastUndoContainer = null;
         if (s_lsatUndoContainers.TryGetValue(doc, out lastUndoContainer) && doc.UndoManager.CurrentUndoContainer == lastUndoContainer)
         {
            return;
         }

         if (doc.UndoManager.CurrentUndoContainer == null || !doc.UndoManager.CurrentUndoContainer.Closed)
         {
            return;
         }

         s_lsatUndoContainers[doc] = doc.UndoManager.CurrentUndoContainer;

         //nothing to do
         if (HierarchicalKeyBinding.CheckAllBindingsSynchron(doc))
         {
            return ;
         }

         //synchronisation failed ==> undo all changes the user has done
         var hkb=HierarchicalKeyBinding  .GetFirstNonSynchronBinding(doc);

         if (s_lsatUndoContainers[doc] == null)
         {
            throw new Exception(string.Format(HierarchicalKeyErrorChecker_Resources.FmtErr1, hkb));
         }

         using (MsgBoxHierarchicalKeyError msg = new MsgBoxHierarchicalKeyError())
         {
            msg.ErrorAction = doc.UndoManager.CurrentUndoContainer.Name;
            msg.HierarchicalKeyBinding = hkb;
            msg.ShowDialog(doc.MainForm);
         }

         try
         {
            doc.UndoManager.Undo();
            doc.UndoManager.RedoContainers.Clear();
         }
         catch (System.Exception ex)
         {
            Common.Logging.TraceHelper.TraceAndReportError(ex, true, true);
         }

      }

   }

   [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
   [System.Diagnostics.DebuggerNonUserCode]
   internal class HierarchicalKeyErrorChecker_Resources
   {
      private static System.Resources.ResourceManager resourceMan;
      private static System.Globalization.CultureInfo resourceCulture;

      internal HierarchicalKeyErrorChecker_Resources()
      {
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static System.Resources.ResourceManager ResourceManager
      {
         get
         {
            if (resourceMan == null)
            {
               System.Resources.ResourceManager temp = new System.Resources.ResourceManager("BriveVik.Easymap.Aggregation.UI.HierachicalKeyError.HierarchicalKeyErrorChecker_Resources", typeof(HierarchicalKeyErrorChecker_Resources).Assembly);
               resourceMan = temp;
            }
            return resourceMan;
         }
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static System.Globalization.CultureInfo Culture
      {
         get { return resourceCulture; }
         set { resourceCulture = value; }
      }

      internal static string FmtErr1
      {
         get { return ResourceManager.GetString("FmtErr1", resourceCulture); }
      }
   }
}
