/*
 * Designer collection editor for radio tab pages. It offers only RadioTabContainerPanel as a new
 * item type, names each new panel by its position in the edited container, and lists items by
 * control name.
 */
namespace BriveVik.Common.Controls.Containers {

   using BriveVik.Common.Controls.TypeEditors;
   using System;
   using System.Collections.Generic;
   using System.Windows.Forms;

   class DesignableRadioTabContainerCollectionEditor : CollectionEditorWrapper {

      public DesignableRadioTabContainerCollectionEditor()
         : base(typeof(List<Control>)) {
      }

      protected override object CreateInstance(Type itemType) {
         object instance = base.CreateInstance(itemType);
         if (instance is Panel) {
            int count = 1;
            RadioTabContainer container = Context.Instance as RadioTabContainer;
            if (container != null) {
               // Numbering follows the current page count, so with two existing pages the new
               // panel becomes "RadioTabControlPanel3"; without a RadioTabContainer context it
               // stays 1.
               count = container.Pages.Count + 1;
            }
            ((Panel)instance).Name = "RadioTabControlPanel" + count.ToString();
         }
         return instance;
      }

      protected override string GetDisplayText(object value) {
         Control control = value as Control;
         return string.Format("{0}", control.Name);
      }

      /// <summary>
      /// The only type offered when adding an item.
      /// </summary>
      protected override Type[] CreateNewItemTypes() {
         return new Type[] { typeof(RadioTabContainerPanel) };
      }
   }
}
