/*
 * Runs the base location reset inside an undo container named "caption: command text", so the
 * reset can be undone in one step. When no undo manager is present, the reset runs unwrapped.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Undo;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands;
using BriveVik.WindowlessComponents;
namespace BriveVik.Easymap.App.ControlUI.CommonCommands.GeographicLayerCommands
{
    [CommandOrdinal(61)]
    [CommandImportance(10)]
    public class EMCommandResetLocations : CommandResetLocations
    {

        private UndoManager m_umgr;

        public EMCommandResetLocations(Common.Interfaces.ILocationResetable gl, UndoManager umg) : base(gl)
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
            // Layer must be an LTComponent for the caption; otherwise the cast throws before the
            // reset starts.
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
                // The container is closed in finally, so an exception in the reset does not leave
                // it open.
                m_umgr?.EndContainer();
            }
        }
    }

}
