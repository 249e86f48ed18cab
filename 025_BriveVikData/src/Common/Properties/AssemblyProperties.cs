/*
 * Holds process-wide defaults for format settings and LIKE handling. The static constructor
 * creates the type named in the Initializer setting, if that is not empty, and throws when the
 * type can't be resolved; calling the empty Initialize method makes that constructor run.
 */
using System;
using BriveVik.Data.Common.Interfaces;

namespace BriveVik.Data.Common.Properties
{
    public static class AssemblyProperties
    {
        static AssemblyProperties()
        {
            if (!string.IsNullOrEmpty(Settings.Default.Initializer))
            {
                Activator.CreateInstance(Type.GetType(Settings.Default.Initializer, true), true);
            }
        }

        public static FormatSettingsProvider DefaultFormatSettingsProvider
        {
            get;
            set;
        }

        public static ILikeImplementation LikeImplementation
        {
            get;
            set;
        }

        public static void Initialize()
        {
        }
    }
}
