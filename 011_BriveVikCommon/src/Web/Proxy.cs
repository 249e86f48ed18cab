/*
 * Gives access to the system default web proxy and a static event that passes proxy authentication
 * requests to whoever subscribed.
 */
using System;
using System.ComponentModel;
using System.Net;

namespace BriveVik.Common.Web
{
    public static class Proxy
    {
        /// <summary>
        /// Liefert den Standard-Proxy, bei fehlenden Anmeldedaten mit denen des aktuellen Benutzers.
        /// </summary>
        public static IWebProxy GetDefaultProxy()
        {
            // The shared default proxy object itself is changed, so the current user's credentials
            // stay on it for later callers; credentials that are already set are kept.
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            if (proxy.Credentials == null)
                proxy.Credentials = CredentialCache.DefaultCredentials;
            return proxy;
        }

        public static event EventHandler<ProxyAuthenticationRequiredEventArgs> ProxyAuthenticationRequired;

        public static void FireProxyAuthenticationRequired(object sender, ProxyAuthenticationRequiredEventArgs args)
        {
            // With no subscriber nothing happens and the args keep their values.
            ProxyAuthenticationRequired?.Invoke(sender, args);
        }
    }

    public class ProxyAuthenticationRequiredEventArgs : CancelEventArgs
    {
        public ProxyAuthenticationRequiredEventArgs()
        {
            // Cancel starts as true, so unless a handler sets it to false the request reads as
            // cancelled.
            this.Cancel = true;
        }

        public string TargetUrl { get; set; }

        public IntPtr hwndParent { get; set; }
    }
}
