using BriveVik.Drawing;

namespace BriveVik.Common.UIElements
{
    /// <summary>
    /// Paints an entry of a type description list itself; returns true when it has painted, so
    /// the default painting is skipped.
    /// </summary>
    public delegate bool CustomPaintDelegate(TypeDescription desc, object item, DrawTypeDescriptionArgs args);

    /// <summary>
    /// Measures an entry that is painted by a CustomPaintDelegate; an empty size means the default
    /// measuring applies.
    /// </summary>
    public delegate SizeF CustomPaintMeasureDelegate(TypeDescription desc, object item, DrawTypeDescriptionArgs args);
}
