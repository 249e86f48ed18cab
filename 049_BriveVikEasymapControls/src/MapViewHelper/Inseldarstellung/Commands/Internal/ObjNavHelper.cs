/*
 * Walks parent chains upward to find a component's enclosing GeographicArea or the MapView that
 * hosts it, and returns null when the chain ends without a match.
 */
using WC = BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.Internal {

   internal static class ObjNavHelper {
      public static WC.Special.Predefined.GeographicArea GetGeographicAreaFor(BriveVik.WindowlessComponents.WindowlessComponent wc) {
         while (wc != null && !(wc is WC.Special.Predefined.GeographicArea))
            wc = wc.Parent;
         return wc as BriveVik.WindowlessComponents.Special.Predefined.GeographicArea;
      }

      public static MapView GetMapViewFor(WC.WindowlessComponent wc) {
         // wc must be non-null; if its Control is not a WinForms Control, the result is null.
         System.Windows.Forms.Control c = wc.Control as System.Windows.Forms.Control;
          while (c != null) {
              if (c is MapView)
                  return (MapView)c;
              c = c.Parent;
          }
         return null;
      }
   }
}
