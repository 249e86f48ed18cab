/*
 * Runs the base reset inside an undo container named "caption: command text", so all changes
 * recorded during the reset become one undo step. Without an undo manager, the reset runs with no
 * container.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Undo;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.GeographicLayerCommands
{
    [CommandOrdinal(60)]
    public class EMCommandReset : CommandReset
    {
        private UndoManager m_umgr;

        public EMCommandReset(Common.Interfaces.IResetable gl, UndoManager umg) : base(gl)
        {
            m_umgr = umg;
        }

        protected override void Dispose(bool disposing)
        {
            m_umgr = null;
            base.Dispose(disposing);
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            // The cast requires ResetableObject to be an LTComponent; otherwise it throws before
            // any reset happens.
            string text = string.Format("{0}: {1}", ((LTComponent)ResetableObject).Caption, Text);
            if (m_umgr != null!)
            {
                m_umgr.BeginContainer(text, null);
            }

            try
            {
                base.OnExecute(executeArgs);
            }
            finally
            {
                // The container is closed in finally, so it is closed even when the reset throws.
                m_umgr?.EndContainer();
            }
        }
    }

}
