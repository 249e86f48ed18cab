/*
 * Edits a BriveVik.Drawing brush in a modal BrushEditForm shown through the Windows Forms editor
 * service. The form's Pinsel starts as the current brush, or Brushes.Transparent for anything
 * else, and is limited to GetAllowedBrushTypes. Subclasses can adjust the form through
 * OnCreatedEditForm before it opens. OK returns the edited Pinsel, any other result returns the
 * starting brush, and the form is disposed in both cases.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common.Controls.TypeEditors.Forms;
using BriveVik.Drawing;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors
{
  [PreferredDisplaySize(32, 16)]
  [BaseTypeEditorAttribute(typeof(BriveVik.Common.TypeEditors.BrushEditor))]
  public class BrushEditorWinforms : BriveVik.Common.TypeEditors.BrushEditor
  {
    public BrushEditorWinforms()
    {
    }

    public override LTTypeEditorEditStyle GetEditStyle(
      ITypeDescriptorContext context)
    { return LTTypeEditorEditStyle.Modal; }

    /// <summary>
    /// Called after the form has been filled in and just before it is shown, so changes made here
    /// override the defaults set in EditValue.
    /// </summary>
    public virtual void OnCreatedEditForm(BrushEditForm form)
    {
    }

    public override object EditValue(
      ITypeDescriptorContext context,
      System.IServiceProvider provider,
      object value)
    {
      var edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)
        provider.GetService(
        typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)
        );

      if (edSvc == null)
        return null;

      Common.Logging.TraceHelper.Assert(!(value is System.Drawing.Brush), "Wo passiert das noch? Der BrushEditor sollte nur noch für BriveVik.Drawing-Objekte verwendet werden, weil das Editieren nur für diesen Fall implementiert ist und sonst auf Transparent umgeschaltet wird.");
      BrushEditForm bf = new BrushEditForm();

      // Any value that is not a BriveVik.Drawing brush, including null, is edited starting from
      // Transparent.
      if (!(value is Brush))
        value = Brushes.Transparent;

      bf.Pinsel = (Brush)value;

      bf.AllowedTypes = GetAllowedBrushTypes();

      OnCreatedEditForm(bf);

      try
      {
        if (edSvc.ShowDialog(bf) == System.Windows.Forms.DialogResult.OK)
        {
          return bf.Pinsel;
        }

        // value was replaced with Transparent above when it was not a brush, so cancelling in that
        // case returns Transparent, not the original object.
        return value;
      }
      finally
      {
        bf.Dispose();
      }
    }

  }
}
