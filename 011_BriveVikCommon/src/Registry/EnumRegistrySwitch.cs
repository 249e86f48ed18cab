/*
 * Specializes RegistrySwitch for enum types by supplying an EnumConverter for T, so values are
 * stored as their invariant string names.
 */
using System.ComponentModel;


namespace BriveVik.Common.Registry
{
    /// <summary>
    /// Registry Switch for enum values
    /// </summary>
    public class EnumRegistrySwitch<T> : RegistrySwitch<T> 
    {
        public EnumRegistrySwitch(string path, string name, T defaultValue, Common.Registry.Registry registry)
            : base(path, name, defaultValue, new EnumConverter(typeof(T)),registry)
        {
        }
    }
}
