using BriveVik.Drawing.Design;

namespace BriveVik.WindowlessComponents.TypeEditor
{
  /// <summary>
  /// TypeEditor für Ankerposition
  /// </summary>
  public class BezugspunktEditor : AnchorEditor
  {
    /// <summary>
    /// Kein eigener Editiermodus; der Bezugspunkt wird nur dargestellt.
    /// </summary>
    public override LTTypeEditorEditStyle GetEditStyle(
      System.ComponentModel.ITypeDescriptorContext context)
    {
      // No drop-down; the anchor is only painted.
      return LTTypeEditorEditStyle.None;
    }

    /// <summary>
    /// <see cref="AnchorEditor"/>
    /// </summary>
    protected override bool ShowAnchor(Anchor a)
    {
      // Only anchors with both a horizontal and a vertical part are drawn.
      return ((a & Anchor.MaskHorizontal) != 0)
        && ((a & Anchor.MaskVertical) != 0);
    }
  }
}
