/*
 * Callbacks a tree node explorer host receives: double click, properties and scale properties at a
 * point, selection, check change, drag start, drag over and drop on a node, and scale changes.
 * LastDragOverRow holds the row reached during dragging.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
    public interface INodeHandlerHost
    {
        void OnNodeDubbleClick(LTComponentNode node);

        void OnNodeProperties(Point location, LTComponentNode node);

        void OnSelectNode(LTComponentNode node);

        void OnCheckChanged(LTComponentNode node);

        void StartDragNode(LTComponentNode node);

        void OnDragOverNode(DragEventArgs args, LTComponentNode node);

        void OnDragDropNode(DragEventArgs args, LTComponentNode node);

        void OnScaleChanged(ScaleChangedArgs args);

        void OnScaleProperties(Point location, LTComponentNode node);

        int LastDragOverRow { get;set;}        
    }
}
