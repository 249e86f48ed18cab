/*
 * Drop-down editor for symbol form IDs that paints a preview through SymbolFormDrawSign in the
 * context's fore and back colours. It can also paint the same preview for callers outside a
 * property grid.
 */
using System;
using System.ComponentModel;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors.Internal;

using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using PaintValueEventArgs = BriveVik.Drawing.Design.PaintValueEventArgs;

namespace  BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors
{
    public class SymbolFormEditor : LTTypeEditor
  {
    public SymbolFormEditor()
    {
    }

    public static SymbolFormEditor Instance { get; private set; } = new SymbolFormEditor();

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
      // Convert.ToUInt16 accepts any convertible numeric value, but values outside 0–65535 throw
      // OverflowException. IDs outside the hardcoded symbol range draw nothing.
      SymbolFormDrawSign.Draw(e.Graphics, e.Bounds, Convert.ToUInt16(e.Value), e.Context.ForeColor(), e.Context.BackColor());
    }

    /// <summary>
    /// Direct entry point for custom drawing. Unlike the grid path, it rejects a null graphics up
    /// front.
    /// </summary>
    public void PaintValue(IGraphics graphics, Rectangle bounds, UInt16 value, Color foreColor, Color backColor)
    {
      if (graphics == null)
        throw new ArgumentNullException("graphics");

      SymbolFormDrawSign.Draw(graphics, bounds, value, foreColor, backColor);
    }

  }
}
