/*
 * Runs a configured initializer at most once per application domain: the static constructor reads
 * a type name from settings and, if it is non-empty, loads and instantiates that type, and calling
 * the empty Initialize forces the constructor to run.
 */
using BriveVik.Common;
using BriveVik.Data.Common.Properties;
using System;
using System.CodeDom;

namespace BriveVik.Data.Common
{
    public static class AssemblyTypeRegistration
    {
        static
        AssemblyTypeRegistration()
        {
            if (!String.IsNullOrEmpty(Settings.Default.Initializer))
            {
                var type = Type.GetType(Settings.Default.Initializer, true);
                // Type.GetType was called with throwOnError true, so a bad name throws before this
                // line; the true argument here also allows a non-public parameterless constructor.
                Activator.CreateInstance(type, true);
            }
        }

        public static
        void
        Initialize()
        {
            // Just call me to trigger this class
        }
    }
}
