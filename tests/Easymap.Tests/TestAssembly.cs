using System;
using System.Reflection;
using Xunit;

// WinForms, GDI+ (libgdiplus) and the program's static settings are not safe to use from parallel test classes under Mono.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: Easymap.Tests.EndsMenuMode]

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
}
