using System.Collections.Generic;
using BriveVik.Common.CommandSupport;

namespace BriveVik.WindowlessComponents.Special.Predefined.Markierung.Commands
{
    /// <summary>
    /// Kehrt die Markierung im aktuellen Markierungsziel um: markiert werden alle sichtbaren
    /// Elemente des Ziels, die bisher nicht markiert waren.
    /// </summary>
    public class CommandMarkierungInvertieren : MarkierungCommand
    {
        public CommandMarkierungInvertieren(IWindowlessHost whc)
            : base(whc, "Markierung invertieren")
        {
        }

        protected override bool CalcEnabled => base.CalcEnabled && Control.SelectionTarget != null;

        protected override bool OnDoCommand(CommandExecuteArgs commandExecuteArgs)
        {
            WindowlessContainer target = Control?.SelectionTarget;
            if (target == null || target.Childs == null)
                return false;

            List<WindowlessComponent> range = new List<WindowlessComponent>();
            foreach (WindowlessComponent wc in target.Childs)
            {
                if (wc == null || !wc.Visible || wc.Deleted)
                    continue;
                if (Control.SelectedObjects.Contains(wc))
                    continue;
                range.Add(wc);
            }

            // SelectRange hebt die bisherige Markierung auf und meldet die Änderung.
            Control.SelectRange(range);
            return true;
        }
    }
}
