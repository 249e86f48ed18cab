using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using System;
using System.ComponentModel;
using System.Windows;

namespace BriveVik.Common.Controls.TypeEditors
{
  [BaseTypeEditorAttribute(typeof(BriveVik.Common.TypeEditors.ColorDropDownNoTransparencyEditor))]
  public class ColorDropDownNoTransparencyEditorWinforms : BriveVik.Common.TypeEditors.ColorDropDownNoTransparencyEditor
  {
    /// <summary>
    /// Editing goes to a separate instance, so the ShowNoColor override here does not reach that
    /// instance.
    /// </summary>
    private ColorDropDownEditorWinforms winbase = new ColorDropDownEditorWinforms();

    protected override bool ShowNoColor
    { get { return false; } }

    public override object EditValue(
      ITypeDescriptorContext context,
      IServiceProvider provider,
      object value)
    {
      return winbase.EditValue(context, provider, value);
    }

    public override LTTypeEditorEditStyle GetEditStyle(
      ITypeDescriptorContext context)
    {
      return winbase.GetEditStyle(context);
    }
  }
}
