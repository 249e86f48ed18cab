/*
 * Command that clears the host's whole marking. It is enabled only while at least one object is
 * selected; executing it deselects all objects and then raises the selection-state event.
 */
using BriveVik.Common.CommandSupport;

namespace BriveVik.WindowlessComponents.Special.Predefined.Markierung.Commands
{
    /// <summary>
    /// Hebt die gesamte Markierung auf.
    /// </summary>
    public class CommandMarkierungAufheben : MarkierungCommand
    {
        public CommandMarkierungAufheben(IWindowlessHost whc)
            : base(whc, WindowlessComponent_Resources.MarkierungAufheben)
        {
        }

        /// <summary>
        /// base.CalcEnabled is false for a null host, so the &amp;&amp; stops before Control is
        /// dereferenced.
        /// </summary>
        protected override bool CalcEnabled => base.CalcEnabled && Control.SelectedObjects != null && Control.SelectedObjects.Count > 0;

        protected override bool OnDoCommand(CommandExecuteArgs commandExecuteArgs)
        {
            if (Control == null || Control.SelectedObjects == null || Control.SelectedObjects.Count == 0)
                return false;

            Control.DeselectAll();
            Control.RaiseSelectionStateChangedEvent();
            return true;
        }
    }
}
