using System;

namespace BriveVik.Maps.Providers.Licensing
{
    /// <summary>
    /// Marks a geo data format (or provider) with the licence level it needs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class AvailabilityAttribute : Attribute
    {
        public AvailabilityAttribute(AvailabilityModes mode)
        {
            Mode = mode;
        }

        public AvailabilityModes Mode { get; private set; }
    }
}
