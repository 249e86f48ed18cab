/*
 * Asks the user to confirm an action that blocks undo, then starts the manager's blocking undo
 * under the action name, but only if the answer is Yes or no prompt is needed.
 */
using System.Windows.Forms;
using BriveVik.Easymap.Controls.Properties;

namespace BriveVik.Undo
{
    public static class UndoManagerExtensions
    {
        public static DialogResult BeginBlockingUndo(this UndoManager undoManager, IWin32Window wndParent, string actionName)
        {
            // With undo disabled there is nothing to block, so the caller carries on as if the
            // user had confirmed.
            if (!undoManager.Enabled)
            {
                return DialogResult.Yes;
            }

            DialogResult dlgRes = DialogResult.Yes;
            
            // The warning appears only when no blocking undo has started yet; an already started
            // one is re-entered without asking.
            if (!undoManager.IsBlockingUndoStarted)
            {
                dlgRes = MessageBox.Show(wndParent, Resources.UndoBlocked, Application.ProductName,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                if (dlgRes != DialogResult.Yes)
                {
                    // Damit man wiederholen kann
                    return dlgRes;
                }
            }

            undoManager.BeginBlockingUndo(actionName);

            return dlgRes;
        }
    }
}
