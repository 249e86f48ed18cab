using System;
using System.ComponentModel;
using System.Drawing;

namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Asks for what a dragged row shows: a caption, an image, or the grid column whose cell
    /// content is drawn as the drag image.
    /// </summary>
    public class DataGridViewRowInfoRequestedArgs : EventArgs
    {
        public DataGridViewRowInfoRequestedArgs(int rowIndex)
        {
            RowIndex = rowIndex;
            RowContentBitmapColumn = -1;
        }

        public int RowIndex { get; private set; }

        public string InfoCaption { get; set; }

        public Bitmap InfoBitmap { get; set; }

        /// <summary>
        /// Index of the column whose cell is drawn as drag image; -1 for none.
        /// </summary>
        public int RowContentBitmapColumn { get; set; }
    }

    /// <summary>
    /// A row is about to be moved from one index to another; Cancel keeps it in place.
    /// </summary>
    public class DataGridViewRowMovingEventArgs : CancelEventArgs
    {
        public DataGridViewRowMovingEventArgs(int oldIndex, int newIndex)
        {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public int OldIndex { get; private set; }

        public int NewIndex { get; private set; }
    }

    /// <summary>
    /// A row was moved from one index to another.
    /// </summary>
    public class DataGridViewRowMovedEventArgs : EventArgs
    {
        public DataGridViewRowMovedEventArgs(int oldIndex, int newIndex)
        {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public int OldIndex { get; private set; }

        public int NewIndex { get; private set; }
    }
}
