/*
 * Looks up strings for a fixed set of wizard button items in a shared static dictionary, and
 * returns null for any item the dictionary does not hold.
 */
using BriveVik.GDI.Util;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Security;

namespace BriveVik.GDI.Interop
{
    public partial class WizardLocalization
    {
        public enum WizardLocalizationItems : uint
        {
            Back  = 0x3023,
            Next  = 0x3024,
            Finish = 0x3025,
            Apply = 0x3021,
            Cancel = 0x0002,
            Close = 0x0066,
            Reset = 0x00CA,
            Help = 0x0009
        }

        protected static bool s_loadedStrings = false;
        protected static Dictionary<WizardLocalizationItems, string> s_systemStrings;
        public static string GetWizardSystemString(WizardLocalizationItems wli)
        {
            string retval = "";

            LoadStrings();

            retval = null;
            // If s_systemStrings is still null after LoadStrings, TryGetValue throws; a missing
            // key gives null, not an empty string.
            if (s_systemStrings.TryGetValue(wli, out retval) == false) return null;

            return retval;
        }
    }
}
