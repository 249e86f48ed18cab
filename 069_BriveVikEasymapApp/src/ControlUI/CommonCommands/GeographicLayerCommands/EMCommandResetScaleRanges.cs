/*
 * Runs the base scale-range reset inside an undo container named "caption: command text", so the
 * reset becomes one undo step. When no undo manager is present, it runs without a container.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Undo;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.GeographicLayerCommands
{
    [CommandOrdinal(62)]
    internal class EMCommandResetScaleRanges : CommandResetScaleRanges
    {
        private UndoManager m_umgr;

        public EMCommandResetScaleRanges(Common.Interfaces.IScaleDependentStylesResetable gl, UndoManager umg) : base(gl)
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
            // The cast needs Layer to be an LTComponent, or it throws before the reset starts.
            string text = string.Format("{0}: {1}", ((LTComponent)Layer).Caption, Text);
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
                // The container is closed in finally, so it is closed even if the reset throws.
                m_umgr?.EndContainer();
            }
        }
    }

}
