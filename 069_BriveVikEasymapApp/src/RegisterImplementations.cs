using BriveVik.Common.TypeEditors;
using System.Reflection;

namespace BriveVik.Easymap.App
{
    public static class RegisterImplementations
    {
        /// <summary>
        ///     Registriert einige Typen im TypeEditor Cache.
        /// </summary>
        public static void RegisterTypeEditors()
        {
            // Registers the type editors defined in this application assembly.
            TypeEditorImplementations.RegisterAssembly(Assembly.GetExecutingAssembly(), true);
        }
    }
}
