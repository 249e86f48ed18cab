using System;
using System.ComponentModel;
using System.Net;

namespace BriveVik.Services.Web
{
    /// <summary>
    /// Proxy settings and the proxy-login event of the service helpers; the application answers
    /// the event (BriveVik.Services.WinForms.Proxy.ProxyAuthentication).
    /// </summary>
    public static class Proxy
    {
        /// <summary>
        /// Returns the system default proxy; missing credentials are filled with those of the
        /// current user.
        /// </summary>
        public static IWebProxy GetDefaultProxy()
        {
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            if (proxy != null && proxy.Credentials == null)
                proxy.Credentials = CredentialCache.DefaultCredentials;
            return proxy;
        }

        public static event EventHandler<ProxyAuthenticationRequiredEventArgs> ProxyAuthenticationRequired;

        /// <summary>
        /// Without a subscribed handler args.Cancel keeps its value, so the request is not repeated.
        /// </summary>
        public static void FireProxyAuthenticationRequired(object sender, ProxyAuthenticationRequiredEventArgs args)
        {
            ProxyAuthenticationRequired?.Invoke(sender, args);
        }
    }

    public class ProxyAuthenticationRequiredEventArgs : CancelEventArgs
    {
        public ProxyAuthenticationRequiredEventArgs()
        {
            // A handler must clear Cancel for the request to be sent again.
            this.Cancel = true;
        }

        public string TargetUrl { get; set; }

        public IntPtr hwndParent { get; set; }
    }
}
