/*
 * Evaluates a scripted text whose braces hold a formula and checks that backslashes in the
 * formula's string result come through unchanged.
 */
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.Helper;
using Xunit;

namespace Easymap.Tests.Common
{
    public class ScriptedTextTests
    {
        [Fact]
        public void AScriptedTextShowsANetworkPathItsFormulaGivesWithAllItsBackslashes()
        {
            using (var text = new ScriptedTextSupport())
            {
                text.SetScriptingContextProvider(new DefaultScriptingContextProvider(() => new DefaultScriptingContext()));
                // The verbatim C# literal gives the text Ablage: {"\\\\server\\daten"}. Inside the
                // formula's string, each \\ stands for one backslash, so the formula yields
                // \\server\daten.
                Assert.Equal(@"Ablage: \\server\daten", text.Eval(@"Ablage: {""\\\\server\\daten""}"));
            }
        }
    }
}
