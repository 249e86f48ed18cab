/*
 * Builds the cursor for the Inseldarstellung mouse modes once from a 16x16 bitmap and caches it in
 * a static field for later calls.
 */
using System.Windows.Forms;

using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.MouseModes;

namespace BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.Internal {
   internal static class CommonInseldarstellungModeCursor {
       private static Cursor s_cursor;

       internal static Cursor GetCursor() {
           if (s_cursor != null)
               return s_cursor;

           // With bitmap cursors disabled, the plain arrow is returned and not cached, so this
           // check runs again on every call.
           if (BriveVik.Common.Graphics.Cursors.BitmapCursor.Enabled) {
                BriveVik.Drawing.IBitmap bmp = Common.Graphics.XamlImageCache.Instance.GetBitmap("Inseldarstellung", BriveVik.Common.Resources.Inseldarstellung, new BriveVik.Drawing.Size(16, 16));
                s_cursor = BriveVik.Common.Graphics.Cursors.BitmapCursor.CreateIconCursor(bmp, Cursors.Arrow, null);
           }
           else
               return Cursors.Arrow;

           return s_cursor;
       }
   }
}
