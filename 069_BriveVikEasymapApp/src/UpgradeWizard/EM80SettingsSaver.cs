/*
 * Imports up to sixteen text snippets from an older settings key into the text box context menu,
 * once, guarded by a flag. The public entry point delegates to the private import, which checks
 * and sets the flag, gathers the values and hands them over as one array. Any exception is traced,
 * not rethrown.
 */
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.Controls.Textfields;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.UpgradeWizard;

public static class EM80SettingsSaver
{
    public static void Uebernehme80Settings()
    {
        Uebernehme80Textbausteine();
    }


    private static void Uebernehme80Textbausteine()
    {
        try
        {
            var bEinmal = Registry.Default.ReadValue("Textbausteine", "EM80Import", false);
            if (!bEinmal)
            {
                // The flag is set before reading, so an import that throws further down is not
                // retried on a later run.
                Registry.Default.WriteValue("Textbausteine", "EM80Import", true);
                var lstTextbausteine = new List<string>();
                for (int i = 1; i <= 16; i++)
                {
	                var value = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Lutum+Tappert\EasyMap 8.0\Settings", "Text" + i, null) as string;
                    // Empty values and values equal to "Text" are skipped, so only real snippet
                    // text is added.
                    if (!String.IsNullOrEmpty(value) && value != "Text" )
                        lstTextbausteine.Add(value);
                }

                TextBoxBausteinContextMenu.AddTextbausteine(lstTextbausteine.ToArray());
            }
        }
        catch (Exception ex)
        {
            TraceHelper.TraceError(ex, true);
        }
    }
}
