/*
 * Tests CommandReset against a target whose CanReset answer the test switches and which counts its
 * Reset calls. The command's Visible and Enabled follow the target after each Update, and an
 * Executing handler that sets Cancel stops the reset.
 */
using System.Threading.Tasks;
using BriveVik.Common.Interfaces;
using Xunit;

namespace Easymap.Tests.Common
{
    public class CommandTests
    {
        private class Target : IResetable
        {
            public bool Resetable;
            public int Resets;
            public bool Reset() { Resets++; return true; }
            public bool CanReset() { return Resetable; }
        }

        [Fact]
        public async Task ResetCommandFollowsItsTargetAndRunsIt()
        {
            var target = new Target();
            var command = new CommandReset(target);

            // The target cannot reset yet, so the command shows but is disabled.
            command.Update(null);
            Assert.True(command.Visible);
            Assert.False(command.Enabled);

            target.Resetable = true;
            command.Update(null);
            Assert.True(command.Enabled);
            // Running the enabled command calls Reset once and returns its result, true.
            Assert.True(await command.ExecuteAsyncWithResult(null));
            Assert.Equal(1, target.Resets);

            // Once a handler cancels in Executing, the command returns false and Reset is not
            // called again, so the count stays at 1.
            command.Executing += (s, e) => e.Cancel = true;
            Assert.False(await command.ExecuteAsyncWithResult(null));
            Assert.Equal(1, target.Resets);

            // A command made without a target is hidden after Update.
            var withoutTarget = new CommandReset();
            withoutTarget.Update(null);
            Assert.False(withoutTarget.Visible);
        }
    }
}
