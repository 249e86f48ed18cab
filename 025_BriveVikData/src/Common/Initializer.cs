// ReSharper disable UnusedMember.Global UnusedType.Global
namespace BriveVik.Data.Common
{
    static class Initializer
    {
        /// <summary>
        /// Runs AssemblyProperties.Initialize once, when the class is first used; calling the empty
        /// Initialize method is enough to trigger it.
        /// </summary>
        static Initializer()
        {
            Properties.AssemblyProperties.Initialize();
        }

        public static void Initialize()
        {
        }
    }
}
