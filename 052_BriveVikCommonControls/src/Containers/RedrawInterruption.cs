/*
 * Turns a control's painting off and back on by sending WM_SETREDRAW, so batches of changes can be
 * made without flicker and painted once at the end.
 */
namespace BriveVik.Common.Controls.Containers {
   using System;
   using System.Windows.Forms;

   public static class RedrawInterruption {
      public static void SetRedraw(Control c, bool value) {
         if (c == null)
            throw new ArgumentNullException();
         // Disposed controls are skipped silently; reading Handle on one would fail, and on a live
         // control it creates the handle if none exists.
         if (c.IsDisposed) {
            return;
         }
         BriveVik.WinApi.Win32.SendMessage(c.Handle, BriveVik.WinApi.Win32.WM_SETREDRAW, value ? 1 : 0, 0);
      }

      public static void SuspendDrawing(Control c) {
         SetRedraw(c, false);
      }

      public static void ResumeDrawing(Control c, bool refresh) {
         SetRedraw(c, true);

         // While redraw was off nothing was painted, so without a refresh the control keeps its
         // stale image until something else invalidates it.
         if (refresh) {
            c.Refresh();
         }
      }

      public static void ResumeDrawing(Control c) {
         ResumeDrawing(c, true);
      }
   }
}
