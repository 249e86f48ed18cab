/*
 * Panel used as a radio tab page, with its Text made editable in the property grid.
 */
namespace BriveVik.Common.Controls.Containers {

   using System.ComponentModel;
   using System.Windows.Forms;

   public class RadioTabContainerPanel : Panel {

      [Browsable(true)]
      public override string Text {
         get {
            return base.Text;
         }
         set {
            base.Text = value;
         }
      }
   }
}
