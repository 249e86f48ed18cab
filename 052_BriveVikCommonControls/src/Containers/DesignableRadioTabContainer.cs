/*
 * Exposes the inherited Pages collection to the designer, editing it through the custom collection
 * editor and serializing each page's contents rather than replacing the collection object.
 */
namespace BriveVik.Common.Controls.Containers {

   using System.ComponentModel;
   using System.Drawing.Design;

   public class DesignableRadioTabContainer : BriveVik.Common.Controls.Containers.RadioTabContainer {

      /// <summary>
      /// MergableProperty(false) keeps Pages out of the property grid when several containers are
      /// selected at once.
      /// </summary>
      [Editor(typeof(BriveVik.Common.Controls.Containers.DesignableRadioTabContainerCollectionEditor), typeof(UITypeEditor)), MergableProperty(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      public new BriveVik.Common.Controls.Containers.RadioTabContainerPageCollection Pages {
         get {
            return base.Pages;
         }
      }
   }
}
