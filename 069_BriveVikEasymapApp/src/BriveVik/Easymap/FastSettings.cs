/*
 * Persists two application settings in the "Settings" section of the default registry store,
 * reading them with false and null as the fallback arguments.
 */
using BriveVik.Common.Registry;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap
{
    public static class FastSettings
    {
        public static bool LoadLastSavedProject
        {
            get { return Registry.Default.ReadValue("Settings", nameof(LoadLastSavedProject), false); }
            set { Registry.Default.WriteValue("Settings", nameof(LoadLastSavedProject), value); }
        }

        public static string LastProjectPath
        {
            get { return Registry.Default.ReadValue("Settings", nameof(LastProjectPath), default(string)); }
            set
            {
                // Temporary files are written as null, so a temporary file is never remembered as
                // the last project.
                if (EMDocumentStreamReader.IsTempFile(value))
                    value = null;

                Registry.Default.WriteValue("Settings", nameof(LastProjectPath), value);
            }
        }
    }
}
