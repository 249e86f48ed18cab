/*
 * On first use the static constructor instantiates the type named by the Initializer setting,
 * non-public constructors included. Initialize is empty and only triggers that constructor.
 */
using BriveVik.Common.Graphics.Properties;
using System;

namespace BriveVik.Common.Graphics
{
    internal static class AssemblyGlobalProperties
    {
        static AssemblyGlobalProperties()
        {
            if (!string.IsNullOrEmpty(Settings.Default.Initializer))
            {
                Activator.CreateInstance(Type.GetType(Settings.Default.Initializer,throwOnError: true),true);
            }
        }
        internal static void Initialize()
        {
        }
    }
}
