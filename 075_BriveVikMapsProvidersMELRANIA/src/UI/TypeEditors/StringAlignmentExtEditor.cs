/*
 * Drop-down editor for StringAlignmentExt that takes its paint support from a
 * HorizontalStringAlignmentEditor created on first use.
 */
using System.ComponentModel;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;

namespace BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors
{
  class StringAlignmentExtEditor : LTTypeEditor
  {
    LTTypeEditor _innerEditor = null;

    LTTypeEditor CreateInnerEditor()
    {
      LTTypeEditor ret = (LTTypeEditor)BriveVik.Common.TypeEditors.TypeEditorImplementations.CreateEditorInstanceByType(typeof(BriveVik.Common.Graphics.TypeEditors.HorizontalStringAlignmentEditor));
      return ret;
    }

    /// <summary>
    /// Only a non-null result is cached, so a failed creation is tried again on the next call.
    /// </summary>
    LTTypeEditor GetInnerEditor()
    {
      if (_innerEditor != null)
        return _innerEditor;
      _innerEditor = CreateInnerEditor();
      return _innerEditor;
    }

    public override bool GetPaintValueSupported(ITypeDescriptorContext context)
    {
      var editor = GetInnerEditor();
      // Without an inner editor, no value painting is offered.
      return editor == null ? false : editor.GetPaintValueSupported();
    }

    public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return LTTypeEditorEditStyle.DropDown;
    }
  }
}
