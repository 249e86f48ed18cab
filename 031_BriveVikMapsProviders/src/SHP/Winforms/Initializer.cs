/*
 * Registers the type editors in this assembly once, from the static constructor, which runs the
 * first time Initializer is used, for example when an instance is created to call the empty
 * Initialize.
 */
using System.Reflection;
using BriveVik.Common.TypeEditors;

namespace BriveVik.Maps.Providers.Shp.Winforms
{
    internal class Initializer
    {
        public void Initialize()
        {
        }
        static Initializer()
        {
            TypeEditorImplementations.RegisterAssembly(Assembly.GetExecutingAssembly(), true);
        }
    }
}
