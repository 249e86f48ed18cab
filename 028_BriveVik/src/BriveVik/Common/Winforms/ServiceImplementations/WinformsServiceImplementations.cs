/*
 * Holds one process-wide instance, created when the type is first used, which owns a single
 * ServiceCollection exposed as ServiceRegistry.
 */
using BriveVik.Common.ComponentModel;

namespace BriveVik.Common.Winforms.ServiceImplementations
{
    public class WinformsServiceImplementations
    {
        /// <summary>
        /// The constructor is private, so Instance is the only way to reach this object and its
        /// registry.
        /// </summary>
        private WinformsServiceImplementations()
        {
            ServiceRegistry = new ServiceCollection();
            
        }

        public ServiceCollection ServiceRegistry { get; private set; }

        public static WinformsServiceImplementations Instance { get; private set; } = new WinformsServiceImplementations();
    }
}
