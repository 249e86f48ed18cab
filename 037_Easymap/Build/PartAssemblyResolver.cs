using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
    {
    /// <summary>
    /// .NET Framework 4.8 does not declare this attribute; the compiler recognises it by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
        {
        }
    }

namespace Easymap.Build
    {
    /// <summary>
    /// The program's parts were separate assemblies (BriveVik.*, EasyMap.AddIn, CYRINO.*, EasyView.*) and are now built
    /// into this one. Type names in settings and code that still name a part's own assembly resolve here.
    /// </summary>
    internal static class PartAssemblyResolver
        {
        [ModuleInitializer]
        internal static void Register()
            {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                IsPartAssembly(new AssemblyName(args.Name).Name) ? typeof(PartAssemblyResolver).Assembly : null;
            }

        private static bool IsPartAssembly(string name)
            {
            foreach (string prefix in new[] { "BriveVik.", "Easymap.", "EasyMap.", "CYRINO.", "EasyView." })
                {
                if (name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    return true;
                }
            return false;
            }
        }
    }
