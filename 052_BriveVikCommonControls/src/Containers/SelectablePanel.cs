/*
 * Panel that can take focus and is reached with the Tab key.
 */
namespace BriveVik.Common.Controls.Containers {
   using System.Windows.Forms;

   public class SelectablePanel : Panel {

      public SelectablePanel() {
         SetStyle(ControlStyles.Selectable, true);
         TabStop = true;
      }
   }
}
