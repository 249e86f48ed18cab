// Stand-in for the enums of the PowerPoint interop assembly (Microsoft.Office.Interop.PowerPoint) that the program
// uses; the values are PowerPoint's.
namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// Layout of a new slide.
    /// </summary>
    public enum PpSlideLayout
    {
        ppLayoutText = 2,
        ppLayoutChart = 8,
        ppLayoutBlank = 12
    }

    /// <summary>
    /// Kind of a placeholder on a slide.
    /// </summary>
    public enum PpPlaceholderType
    {
        ppPlaceholderTitle = 1,
        ppPlaceholderBody = 2,
        ppPlaceholderChart = 8
    }

    /// <summary>
    /// File format of <see cref="_Presentation.SaveAs"/>.
    /// </summary>
    public enum PpSaveAsFileType
    {
        ppSaveAsDefault = 11
    }
}
