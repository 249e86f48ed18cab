/*
 * Drop-down type editor for the double-line setting that paints a small preview of the current
 * value. Instance is a shared, ready-made editor.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors.Internal;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using PaintValueEventArgs = BriveVik.Drawing.Design.PaintValueEventArgs;

namespace BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors
{
    public class DoppellinieEditor : LTTypeEditor
  {
    public DoppellinieEditor()
    {
    }

    public static DoppellinieEditor Instance { get; private set; } = new DoppellinieEditor();

    public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return LTTypeEditorEditStyle.DropDown;
    }

    public override bool GetPaintValueSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    public override void PaintValue(PaintValueEventArgs e)
    {
      base.PaintValue(e);
      if (e.Value == null)
        return;
      // The value must be a boxed byte, as DoppellinieTypeConverter supplies; any other type
      // throws InvalidCastException.
      DoppellinieDrawSign.Draw(e.Graphics, e.Bounds, (byte)e.Value);
    }

  }
}
