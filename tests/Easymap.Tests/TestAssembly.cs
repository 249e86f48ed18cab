using System;
using System.Reflection;
using Xunit;

// WinForms, GDI+ (libgdiplus) and the program's static settings are not safe to use from parallel test classes under Mono.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: Easymap.Tests.EndsMenuMode]
[assembly: Easymap.Tests.OwnsInvoker]

namespace Easymap.Tests
{
    /// <summary>
    /// After each test, ends the menu mode a menu the test showed left, as a user's click elsewhere does before the next
    /// action: Mono keeps a menu that was shown and then closed by code (not by a click or Escape) as its keyboard capture,
    /// and after that menu is disposed, a later test's click or key in a dialog reaches it and the dialog's loop fails.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    internal sealed class EndsMenuModeAttribute : Xunit.Sdk.BeforeAfterTestAttribute
    {
        public override void After(MethodInfo methodUnderTest)
        {
            typeof(System.Windows.Forms.ToolStripManager).GetMethod("SetActiveToolStrip", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { null, false });
        }
    }

    /// <summary>
    /// Before each test, gives the program's invoker to the test's thread, which plays the program's UI thread: the invoker
    /// belongs to the first thread that touches it, and xunit may run a test on another thread than an earlier one, where the
    /// add-in wrappers' thread check (Invoker.Check) would refuse every call.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    internal sealed class OwnsInvokerAttribute : Xunit.Sdk.BeforeAfterTestAttribute
    {
        public override void Before(MethodInfo methodUnderTest)
        {
            // Making the invoker's control puts Windows Forms' context on the thread; the test keeps the one it has.
            var context = System.Threading.SynchronizationContext.Current;
            if (BriveVik.Common.Threading.Invoker.InvokeRequired)
            {
                typeof(BriveVik.Common.Threading.Invoker).GetField("_Invoker", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                Assert.False(BriveVik.Common.Threading.Invoker.InvokeRequired);
            }
            System.Threading.SynchronizationContext.SetSynchronizationContext(context);
        }
    }
}
