// Stand-in for Microsoft.Office.Core.Assistant of the Office core interop assembly (office.dll).
namespace Microsoft.Office.Core
{
    /// <summary>
    /// The Office assistant of an Office application. The stand-in applications have no
    /// assistant to show: it only keeps its two switches.
    /// </summary>
    public interface Assistant
    {
        bool On { get; set; }

        bool Visible { get; set; }
    }
}
