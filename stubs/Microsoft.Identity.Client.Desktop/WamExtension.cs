// Stand-in for Microsoft.Identity.Client.Desktop: the broker extension of MSAL for Windows desktop
// applications. The Windows account broker (WAM) does not exist here, so the builder is returned
// unchanged and MSAL uses its browser sign-in, which is also what MSAL does when no broker is available.
using Microsoft.Identity.Client;

namespace Microsoft.Identity.Client.Desktop
{
    public static class WamExtension
    {
        public static PublicClientApplicationBuilder WithBroker(this PublicClientApplicationBuilder builder, BrokerOptions brokerOptions)
        {
            return builder;
        }
    }
}
