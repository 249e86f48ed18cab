/*
 * Reads the current modifier keys and mouse buttons from Windows Forms and packs them into one
 * integer of bit flags, in the layout drag-and-drop key states use.
 */
using System.Windows.Forms;

namespace BriveVik.Common.DragDropHelper
{
    public static class CurrentKeyState
    {
        public static int Value
        {
            get
            {
                // Each held key or button adds its own bit, so combinations sum: left button with
                // Shift held gives 1 | 4 = 5, and nothing held gives 0.
                var result = 0;
                var modifierKeys = Control.ModifierKeys;
                var mouseButtons = Control.MouseButtons;

                if ((mouseButtons & MouseButtons.Left) == MouseButtons.Left) { result |= 1; }
                if ((mouseButtons & MouseButtons.Right) == MouseButtons.Right) { result |= 2; }
                if ((modifierKeys & Keys.Shift) == Keys.Shift) { result |= 4; }
                if ((modifierKeys & Keys.Control) == Keys.Control) { result |= 8; }
                if ((mouseButtons & MouseButtons.Middle) == MouseButtons.Middle) { result |= 16; }
                if ((modifierKeys & Keys.Alt) == Keys.Alt) { result |= 32; }

                return result;
            }
        }
    }
}
