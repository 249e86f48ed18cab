using BriveVik.GDI.Util;
using System.Collections.Generic;

namespace BriveVik.GDI.Interop
{
    public partial class WizardLocalization
    {
        /// <summary>
        /// Fills s_systemStrings once from comctl32's string table (the item values are the string
        /// ids). A text Windows does not supply keeps the plain English default, so every item has
        /// a text.
        /// </summary>
        protected static void LoadStrings()
        {
            if (s_loadedStrings && s_systemStrings != null) return;

            var strings = new Dictionary<WizardLocalizationItems, string>
            {
                { WizardLocalizationItems.Back, "< Back" },
                { WizardLocalizationItems.Next, "Next >" },
                { WizardLocalizationItems.Finish, "Finish" },
                { WizardLocalizationItems.Apply, "Apply" },
                { WizardLocalizationItems.Cancel, "Cancel" },
                { WizardLocalizationItems.Close, "Close" },
                { WizardLocalizationItems.Reset, "Reset" },
                { WizardLocalizationItems.Help, "Help" },
            };

            foreach (WizardLocalizationItems item in new List<WizardLocalizationItems>(strings.Keys))
            {
                string text = SystemStrings.LoadString("comctl32.dll", (uint)item);
                if (!string.IsNullOrEmpty(text))
                {
                    strings[item] = text;
                }
            }

            s_systemStrings = strings;
            s_loadedStrings = true;
        }
    }
}
