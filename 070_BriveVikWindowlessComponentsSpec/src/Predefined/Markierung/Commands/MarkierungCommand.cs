using BriveVik.Common.CommandSupport;

namespace BriveVik.WindowlessComponents.Special.Predefined.Markierung.Commands
{
    /// <summary>
    /// Basis der Befehle, die die Markierung (Selektion) eines <see cref="IWindowlessHost"/> ändern.
    /// </summary>
    public abstract class MarkierungCommand : Command
    {
        protected MarkierungCommand(IWindowlessHost whc, string cmdDescription)
            : base(null, cmdDescription, false)
        {
            Control = whc;
        }

        /// <summary>
        /// Der Host, dessen Markierung geändert wird.
        /// </summary>
        public IWindowlessHost Control { get; set; }

        protected virtual bool CalcEnabled => Control != null;

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            Enabled = CalcEnabled;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            OnDoCommand(executeArgs);
        }

        /// <summary>
        /// Führt die Änderung aus; true, wenn die Markierung geändert wurde.
        /// </summary>
        protected abstract bool OnDoCommand(CommandExecuteArgs commandExecuteArgs);
    }
}
