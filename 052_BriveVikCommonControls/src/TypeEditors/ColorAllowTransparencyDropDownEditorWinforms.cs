/*
 * Gives the transparency-allowing colour drop-down its Windows Forms UI by passing EditValue and
 * GetEditStyle to a private ColorDropDownEditorWinforms subclass. That subclass differs from the
 * base drop-down only in the picker it creates. It creates a SolidTransparentColorPicker, which
 * the trace assertion expects to allow both solid colours and transparency.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Drawing;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Controls.TypeEditors.Helper;

namespace BriveVik.Common.Controls.TypeEditors
{
  [BaseTypeEditorAttribute(typeof(BriveVik.Common.TypeEditors.ColorAllowTransparencyDropDownEditor))]
  public class ColorAllowTransparencyDropDownEditorWinforms : BriveVik.Common.TypeEditors.ColorAllowTransparencyDropDownEditor
  {
    /// <summary>
    /// One instance per editor, reused for every edit; its stored editor service is replaced on
    /// each EditValue call.
    /// </summary>
    private ModifiedColorDropDownEditorWinforms winbase = new ModifiedColorDropDownEditorWinforms();

    public override object EditValue(
      ITypeDescriptorContext context, 
      System.IServiceProvider provider, 
      object value)
    {
      return winbase.EditValue(context, provider, value);
    }

    public override BriveVik.Drawing.Design.LTTypeEditorEditStyle GetEditStyle(
      ITypeDescriptorContext context)
    {
      return winbase.GetEditStyle(context);
    }

    private class ModifiedColorDropDownEditorWinforms : ColorDropDownEditorWinforms
    {
      protected override SolidColorPicker CreateColorPicker()
      {
        SolidColorPicker result = new SolidTransparentColorPicker();
        BriveVik.Common.Logging.TraceHelper.Assert(((SolidTransparentColorPicker)result).AllowedBrushTypes == (Graphics.BrushTypes.Color | Graphics.BrushTypes.Transparent));
        return result;
      }
    }
  }
}
