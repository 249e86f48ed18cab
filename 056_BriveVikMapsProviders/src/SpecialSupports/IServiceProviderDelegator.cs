/*
 * Service provider contract that also offers an event whose arguments carry the requested type and
 * a settable service.
 */
using System;

namespace BriveVik.Maps.Providers.SpecialSupports {
    public interface IServiceProviderDelegator : IServiceProvider {
        event EventHandler<ServiceRequestedEventArgs> ServiceRequested;
    }
}
