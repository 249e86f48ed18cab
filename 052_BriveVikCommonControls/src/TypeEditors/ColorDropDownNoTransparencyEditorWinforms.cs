/*
 * Colour drop-down without the no-colour entry. ShowNoColor is false both here and in the private
 * subclass that EditValue and GetEditStyle are passed to, so the picker it opens hides that entry.
 */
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
    /// Editing goes to a separate instance, which also hides the no-colour entry.
    /// </summary>
    private ColorDropDownEditorWinforms winbase = new NoColorHiddenEditorWinforms();

    private class NoColorHiddenEditorWinforms : ColorDropDownEditorWinforms
    {
      protected override bool ShowNoColor
      { get { return false; } }
    }

    /// <summary>
    /// Only winbase's override affects the picker that is shown; this one applies to the editor
    /// object itself.
    /// </summary>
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
