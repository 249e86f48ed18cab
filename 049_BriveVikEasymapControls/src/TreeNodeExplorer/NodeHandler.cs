/*
 * Abstract base for column handlers of the node explorer grid, whose subclasses implement the
 * drawing, mouse, editing, drag-and-drop and tooltip callbacks. Handlers reach the grid and host
 * only through their NodeExplorer. A handler claims mouse capture with CaptureCell, which records
 * the cell and makes the handler the explorer's CaptureNodeHandler.
 */
using C1.Win.C1FlexGrid;
using BriveVik.Easymap.Controls.FlexGrid;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
namespace BriveVik.Easymap.Controls.TreeNodeExplorer {
    public abstract class NodeHandler {
        public NodeHandler(NodeExplorer nodeExplorer) {
            this.NodeExplorer = nodeExplorer;
        }
        public int ColIndex { get; set; }

        public NodeExplorer NodeExplorer { get; set; }
        /// <summary>
        /// Host is the same object as NodeExplorer seen through INodeHandlerHost.
        /// </summary>
        public INodeHandlerHost Host { get { return this.NodeExplorer; } }

        /// <summary>
        /// Das den Explorer enthaltende übergeordnete Grid.
        /// </summary>
        public C1EMFlexGrid Grid { get { return this.NodeExplorer.Grid; } }
        /// <summary>
        /// Converts a grid location into coordinates relative to the cell's content, and returns
        /// Point.Empty for a null row or column. In the tree column it also skips the indentation,
        /// (Level+1)*Indent. For example, with a cell left of 100, level 1 and indent 16, Extra is
        /// 32 and X=150 maps to 18.
        /// </summary>
        protected Point PointToCell(Row row, Column col, Point location) {
            if (row == null || col == null) {
                return Point.Empty;
            }
            Rectangle cellRect = this.Grid.GetCellDisplayRect(row.Index, col.Index);
            int Extra = 0;
            if (this.Grid.Tree.Column == col.Index) {
                if (row.Node != null) {
                    Extra = (row.Node.Level + 1) * this.Grid.Tree.Indent;
                }
            }
            Point retValue = new Point(location.X - (cellRect.Left + Extra), location.Y - cellRect.Top);
            return retValue;
        }

        /// <summary>
        /// A value of -1 in either field means no cell is captured.
        /// </summary>
        protected int CapturedRow = -1;
        protected int CapturedCol = -1;

        /// <summary>
        /// A negative row or column clears CaptureNodeHandler, and the negative values are still
        /// stored so both fields read as released.
        /// </summary>
        protected void CaptureCell(int row, int col) {
            NodeExplorer.CaptureNodeHandler = (row < 0 || col < 0) ? null : this;
            this.CapturedRow = row;
            this.CapturedCol = col;
        }

        /// <summary>
        /// Width of this handler's column, taken from the display rectangle of row 0.
        /// </summary>
        protected int DisplayWidth {
            get {
                return this.Grid.GetCellDisplayRect(0, this.ColIndex).Width;
            }
        }

        public abstract void DrawCell(OwnerDrawCellEventArgs e);

        public abstract void HandleMouseDown(HitTestInfo hitTest, BeforeMouseDownEventArgs mouse);

        public abstract void HandleMouseUp(HitTestInfo hitTest, MouseEventArgs mouse);

        public abstract void HandleMouseMove(HitTestInfo hitTest, MouseEventArgs mouse);

        public abstract void HandleMouseCellEnter(RowColEventArgs args);

        public abstract void HandleMouseCellLeave(RowColEventArgs args);

        public abstract void HandleDoubleClick(HitTestInfo hitTest, BeforeMouseDownEventArgs mouse);

        public abstract void HandleMouseClick(HitTestInfo hitTest, MouseEventArgs mouse);

        public abstract void StartEdit(RowColEventArgs e);

        public abstract void ValidateEdit(C1.Win.C1FlexGrid.ValidateEditEventArgs e);

        public abstract void SetupEditor(RowColEventArgs e);

        public abstract void HandleDragOver(HitTestInfo hitTest, DragEventArgs args);

        public abstract void HandleDragDrop(HitTestInfo hitTest, DragEventArgs args);

        public abstract void HandleDragLeave(EventArgs args);

        public abstract void HideTooltip();



    }
}
