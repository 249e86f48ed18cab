/*
 * Command that resets an IResetable target held in ResetableObject. Each update shows the command
 * whenever a target is set and enables it only while the target's CanReset returns true. Execution
 * runs the base step first, then OnBeforeReset, Reset and OnAfterReset in that order.
 */
using BriveVik.Common.CommandSupport;
using System;
using System.Threading.Tasks;

namespace BriveVik.Common.Interfaces
{
    public class CommandReset : Command
    {
        protected override void Dispose(bool disposing)
        {
            ResetableObject = null;
            base.Dispose(disposing);
        }

        public IResetable ResetableObject { get; set; }

        public CommandReset()
            : this(null)
        {
        }

        public CommandReset(IResetable resetableObject)
            : base("Zurücksetzen")
        {
            ResetableObject = resetableObject;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            Visible = ResetableObject != null;
            Enabled = ResetableObject != null && ResetableObject.CanReset();
        }

        protected virtual void OnBeforeReset()
        {
            
        }

        protected virtual void OnAfterReset()
        {
           
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            await base.OnExecuteAsync(executeArgs);

            // CanReset is checked again here instead of relying on the last update. If no reset
            // happens, neither hook runs.
            if (ResetableObject != null && ResetableObject.CanReset())
            {
                OnBeforeReset();
                ResetableObject.Reset();
                OnAfterReset();
            }
        }
    }
}
