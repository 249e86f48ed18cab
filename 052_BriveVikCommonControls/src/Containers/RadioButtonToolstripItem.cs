/*
 * Wraps a plain RadioButton so it can sit in a ToolStrip, passing Text and checked state through
 * to the hosted button and re-raising its CheckedChanged as CheckStateChanged with the tool strip
 * item as sender.
 */
namespace BriveVik.Common.Controls.Containers {

   using System;
   using System.Windows.Forms;

   class RadioButtonToolstripItem : ToolStripControlHost {

      /// <summary>
      /// The static factory runs before the base constructor stores the control, which is why it
      /// cannot be an instance method.
      /// </summary>
      public RadioButtonToolstripItem() : base(CreateControlInstance()) {
         GetRadioButton().CheckedChanged += RadioButtonToolstripItem_CheckedChanged;
      }

      private static Control CreateControlInstance() {
         RadioButton radioButton = new RadioButton();
         radioButton.Font = Control.DefaultFont;
         return radioButton;
      }

      private RadioButton GetRadioButton() {
         return Control as RadioButton;
      }

      public override string Text {
         get {
            return GetRadioButton().Text;
         }
         set {
            GetRadioButton().Text = value;
         }
      }

      /// <summary>
      /// A radio button has only two states, so assigning Indeterminate unchecks the button and
      /// reading never returns Indeterminate.
      /// </summary>
      public CheckState CheckState {
         get {
            if (!GetRadioButton().Checked)
               return CheckState.Unchecked;
            return CheckState.Checked;
         }
         set {
            GetRadioButton().Checked = value == CheckState.Checked;
         }
      }

      public event EventHandler CheckStateChanged;

      /// <summary>
      /// Fires for both checking and unchecking, including when another radio button in the same
      /// group takes the check.
      /// </summary>
      private void RadioButtonToolstripItem_CheckedChanged(object sender, EventArgs e) {
         if (CheckStateChanged != null)
            CheckStateChanged(this, EventArgs.Empty);
      }
   }
}
