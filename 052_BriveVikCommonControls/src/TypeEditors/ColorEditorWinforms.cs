/*
 * Edits a BriveVik.Drawing colour in the modal Windows Forms ColorDialog. EditValue preloads the
 * dialog with the current colour and lets ColorDialogRecentColorManager set up the dialog before
 * it opens and store its state afterwards. On OK the result is converted back with FromGDI; any
 * other result returns the incoming value. A GDI colour only triggers the trace assertion and does
 * not preselect the dialog.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Drawing;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Common.Controls.TypeEditors.Helper;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors
{

  [PreferredDisplaySize(32, 16)]
  [BaseTypeEditorAttribute(typeof(BriveVik.Common.TypeEditors.ColorEditor))]
  public class ColorEditorWinforms : BriveVik.Common.TypeEditors.ColorEditor
  {
    public ColorEditorWinforms() : base() { }

    public override BriveVik.Drawing.Design.LTTypeEditorEditStyle GetEditStyle(
      ITypeDescriptorContext context)
    { return BriveVik.Drawing.Design.LTTypeEditorEditStyle.Modal; }

    public override object EditValue(
      ITypeDescriptorContext context,
      IServiceProvider provider,
      object value)
    {
      var edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)
        provider.GetService(
        typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)
        );

      if (edSvc == null)
        return null;

      var colorDlg = new System.Windows.Forms.ColorDialog();

      if (value is System.Drawing.Color)
      {
        BriveVik.Common.Logging.TraceHelper.Assert(false, "Wo passiert das noch? Der ColorEditor sollte nur noch für BriveVik.Drawing-Objekte verwendet werden.");
      }
      if (value is BriveVik.Drawing.Color)
      {
        colorDlg.Color = ((BriveVik.Drawing.Color)value).ToGDI();
      }

      ColorDialogRecentColorManager.InitDialog(colorDlg);

      var result = colorDlg.ShowDialog(edSvc as System.Windows.Forms.IWin32Window);

      // Called before the result is checked, so it also runs when the dialog is cancelled.
      ColorDialogRecentColorManager.SaveDialog(colorDlg);

      if (result == System.Windows.Forms.DialogResult.OK)
        return colorDlg.Color.FromGDI();
      else
        return value;
    }
  }
}
