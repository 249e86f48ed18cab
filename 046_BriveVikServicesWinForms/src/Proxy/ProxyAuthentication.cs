/*
 * Handles proxy authentication requests raised with either of two event argument types, which both
 * forward to one shared private handler. That handler derives a credential-store key from the
 * proxy host, applies stored generic credentials when they differ from the proxy's current ones,
 * and otherwise prompts an interactive user and optionally saves the answer. Only those two
 * success paths clear Cancel on the event args. Every other path leaves Cancel untouched, and
 * exceptions are traced rather than rethrown.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Services.WinForms.Properties;
using BriveVik.Services.Web;
using BriveVik.WinApi;
using CommonEventArgs = BriveVik.Common.Web.ProxyAuthenticationRequiredEventArgs;
using ServicesEventArgs = BriveVik.Services.Web.ProxyAuthenticationRequiredEventArgs;
namespace BriveVik.Services.WinForms.Proxy;
using static Common.GlobalConfig;
using static Services.Web.Proxy;
using static WinApi.CredentialManager;
/// <summary>
/// Proxy Authorization Manager for Windows Forms applications
/// </summary>
public static class ProxyAuthentication
{
    /// <summary>
    /// Proxy Server Authentication Handler
    /// </summary>
    /// <param name="sender">Event Sender</param>
    /// <param name="e">Arguments</param>
    public static void Services_ProxyAuthenticationRequiredHandler(
        object sender,
        ServicesEventArgs e)
    {
        ProxyAuthenticationRequiredHandler(e, e.TargetUrl, e.hwndParent);
    }
    /// <summary>
    /// Proxy Server Authentication Handler
    /// </summary>
    /// <param name="sender">Event Sender</param>
    /// <param name="e">Arguments</param>
    public static void Common_ProxyAuthenticationRequiredHandler(
        object sender,
        CommonEventArgs e)
    {
        ProxyAuthenticationRequiredHandler(e, e.TargetUrl, e.hwndParent);
    }
    private static void ProxyAuthenticationRequiredHandler(
        CancelEventArgs args,
        string targetUrl,
        IntPtr hwnd)
    {
        try
        {
            IWin32Window? hwndParent = null;
            if (hwnd != IntPtr.Zero)
            {
                // When the handle does not belong to a WinForms control, this yields null and the
                // prompt has no owner window.
                hwndParent = Control.FromHandle(hwnd);
            }
            IWebProxy? proxy = GetDefaultProxy();
            if (proxy is null)
            {
                return;
            }
            // The key falls back to this fixed label when there is no target URL and the proxy is
            // not a WebProxy.
            string key = "Corp Proxy";
            if (!string.IsNullOrEmpty(targetUrl))
            {
                // GetProxy returns the proxy URI chosen for this target, so the key is the proxy's
                // host name.
                key = proxy.GetProxy(new Uri(targetUrl, UriKind.Absolute)).Host;
            }
            else if (proxy is WebProxy webProxy)
            {
                key = webProxy.Address!.Host;
            }

            var credential = proxy.Credentials as NetworkCredential;
            var credentials = GetCredentials(key, CredentialType.Generic);
            // Stored credentials identical to the current ones are the ones just rejected, so
            // reapplying them is skipped and the code goes on to prompt.
            if (credentials is not null && (
                    credentials.UserName != credential?.UserName ||
                    credentials.Password != credential?.Password ||
                    credentials.Domain != credential?.Domain))
            {
                proxy.Credentials = credentials;
                args.Cancel = false;
                return;
            }
            // Without an interactive session no dialog can be shown, so Cancel stays as it was.
            if (!UserInteractive)
            {
                return;
            }
            var save = false;

            // If the prompt does not return a NetworkCredential, the handler returns and Cancel
            // stays as it was.
            if (PromptForCredentials(hwndParent, key, ref save,
                    string.Format(Resources.ProxyAuthenticationDescription, key),
                    Resources.ProxyAuthenticationMessage) is not NetworkCredential nc)
            {
                return;
            }

            proxy.Credentials = nc;
            if (save)
            {
                SaveCredentials(key, nc);
            }
            args.Cancel = false;
        }
        catch (Exception ex)
        {
            // The exception is only traced, so the caller sees Cancel unchanged.
            TraceHelper.TraceError("ProxyAuthenticationRequired", ex, true);
        }
    }
}
