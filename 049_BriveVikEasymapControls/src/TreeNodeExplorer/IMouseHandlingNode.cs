using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
    /// <summary>
    /// Knoten, der Mausereignisse selbst verarbeitet.
    /// </summary>
    public interface IMouseHandlingNode
    {
        /// <summary>
        /// Called when the mouse enters the node.
        /// </summary>
        void OnMouseEnter();

        void OnMouseLeave();

        /// <summary>
        /// Called as the mouse moves over the node.
        /// </summary>
        void OnMouseMove(MouseEventArgs args);

        void OnMouseClick(MouseEventArgs args);
    }
}
