/*
 * Exposes read-only display settings: a font, foreground and background colors, and text
 * alignment.
 */
namespace BriveVik.Common.Graphics.TypeEditors.Attributes {
    public interface ITypeDescriptorContextDisplayStyle {
        Drawing.Font Font { get; }
        Drawing.Color ForeColor { get; }
        Drawing.Color BackColor { get; }
        Drawing.StringAlignment Alignment { get; }
    }
}
