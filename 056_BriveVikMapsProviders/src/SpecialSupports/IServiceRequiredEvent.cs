using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <summary>
    /// An event to notify the host that a service is required
    /// </summary>
    public interface IServiceRequiredEvent
    {
        /// <summary>
        /// Raised when the source needs a service that the host must provide.
        /// </summary>
        event ServiceRequiredEventHandler ServiceRequired;
    }
}
