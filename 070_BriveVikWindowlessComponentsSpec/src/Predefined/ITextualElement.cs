/*
 * Text elements expose a settable brush and font. Multiline ones add LineSpacing, the extra space
 * between lines in text heights, where 0 means none.
 */
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    public interface ITextualElement
    {
        Brush TextBrush { get; set; }
        Font Font { get; set; }
    }

    public interface ITextualMultilineElement : ITextualElement
    {
        [System.ComponentModel.Description("0=kein Extra Linespace, 1=einfache Texthöhe Linespace")]
        float LineSpacing { get; set; }
    }
}
