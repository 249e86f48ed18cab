/*
 * Options for detecting a classification's distribution, with one shared Default instance;
 * CheckOnlyLastUsed starts true, as its DefaultValue states.
 */
using System.ComponentModel;

namespace BriveVik.Classify.WinForms.UI
{
    public class SetVerteilungByDetectionOptions
    {
        public static SetVerteilungByDetectionOptions Default { get; private set; }
            = new SetVerteilungByDetectionOptions();

        [DefaultValue(true)]
        public bool CheckOnlyLastUsed { get; set; } = true;
    }
}
