/*
 * Supplies an authenticated Microsoft Graph client through one shared instance.
 * GetGraphServiceClient calls GetAuth, which on first use builds a single MSAL public client
 * application and wires its token cache to an encrypted per-user file guarded by a named mutex.
 * GetAuth then tries silent sign-in and falls back to an interactive prompt. The access token it
 * returns is wrapped in a provider that puts a bearer header on each request. The account last
 * used interactively is remembered in a registry setting, so later silent calls pick it again.
 */
#nullable enable

using Microsoft.Graph;
using File = System.IO.File;
using Microsoft.Identity.Client.Desktop;
using Microsoft.Identity.Client;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.UIElements;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Cloud.Providers.Graph
{
  public class GraphServiceCreator
  {
    public static GraphServiceCreator Instance { get; } = new GraphServiceCreator();
    
    private static readonly string ClientId = "YOUR_CLIENT_ID";
    private static readonly string Tenant = "common";
    private static readonly string Authority = $"https://login.microsoftonline.com/";
    private static readonly string[] Scopes = { "Files.ReadWrite.All", "Sites.Readwrite.All" }; // Die Berechtigungen, die ihre Anwendung benötigt
    private const string Bearer = "Bearer";

    /// <summary>
    /// Holds the home account identifier of the last interactively signed-in account. It is read to
    /// choose the account for silent acquisition and written after each interactive sign-in.
    /// </summary>
    private StringRegistrySwitch _accountIdentifierSwitch = new StringRegistrySwitch("Settings", "MsalAccount", null, Registry.Default);
    /// <summary>
    /// Named mutex created lazily in GetAuth. It serialises reads and writes of the cache file
    /// across processes of the same Windows user, because its name embeds that user's SID.
    /// </summary>
    private Mutex? _mutex;
    /// <summary>
    /// Built once on the first GetAuth call and reused afterwards, so the cache callbacks are
    /// registered only once.
    /// </summary>
    private IPublicClientApplication? _publicClientApplication;

    /// <summary>
    /// Private so that callers go through Instance.
    /// </summary>
    private GraphServiceCreator()
    {
    }

    private async Task<AuthenticationResult?> GetAuth(IWindow? parentWindow)
    {
      // The mutex name includes the current user's SID, or a fixed text when none is available.
      // The Global prefix makes the mutex visible across sessions.
      if (_mutex == null)
      {
        var sid = WindowsIdentity.GetCurrent()?.User?.Value ?? "sidunknown";
        _mutex = new Mutex(false, @"Global\easymap_msalcache_" + sid);
      }

      if (_publicClientApplication == null)
      {
        // Builds the client with the Windows broker enabled and with the authority formed by
        // appending the tenant to the base authority.
        var options = new BrokerOptions(BrokerOptions.OperatingSystems.Windows);
        var pcaBuilder = PublicClientApplicationBuilder.Create(ClientId)
                                                          .WithAuthority(Authority + Tenant)
                                                          .WithDefaultRedirectUri();
        _publicClientApplication = pcaBuilder.WithBroker(options).Build();

        ((IClientApplicationBase)_publicClientApplication).UserTokenCache.SetBeforeAccess(args =>
                                                                                        {
                                                                                          // Before MSAL reads its cache, the file is read
                                                                                          // under the mutex, decrypted with DPAPI for the
                                                                                          // current user using a fixed entropy, and loaded. A
                                                                                          // missing file leaves the cache empty. A read or
                                                                                          // decrypt failure is reported rather than thrown, so
                                                                                          // sign-in continues with an empty cache.
                                                                                          var path = Path.Combine(Application.LocalUserAppDataPath, "msal.cache");
                                                                                          _mutex.WaitOne();
                                                                                          try
                                                                                          {
                                                                                            if (File.Exists(path))
                                                                                            {
                                                                                              var data = File.ReadAllBytes(path);
                                                                                              data = ProtectedData.Unprotect(data, Encoding.UTF8.GetBytes("msal.cache"), DataProtectionScope.CurrentUser);
                                                                                              args.TokenCache.DeserializeMsalV3(data);
                                                                                            }
                                                                                          }
                                                                                          catch (Exception ex)
                                                                                          {
                                                                                            TraceHelper.TraceAndReportError($"UserTokenCache: Error reading '{path}'", ex, true, true);
                                                                                          }
                                                                                          finally
                                                                                          {
                                                                                            _mutex.ReleaseMutex();
                                                                                          }
                                                                                        });

        ((IClientApplicationBase)_publicClientApplication).UserTokenCache.SetAfterAccess(args =>
                                                                                          {
                                                                                            // Writes only when MSAL reports that the cache
                                                                                            // changed. The whole cache is serialised, encrypted
                                                                                            // with the same entropy and scope used for reading,
                                                                                            // and written over the file under the mutex;
                                                                                            // failures are reported and swallowed.
                                                                                            if (!args.HasStateChanged)
                                                                                            {
                                                                                              return;
                                                                                            }
                                                                                            var path = Path.Combine(Application.LocalUserAppDataPath, "msal.cache");
                                                                                            _mutex.WaitOne();
                                                                                            try
                                                                                            {
                                                                                              var data = args.TokenCache.SerializeMsalV3();
                                                                                              data = ProtectedData.Protect(data, Encoding.UTF8.GetBytes("msal.cache"), DataProtectionScope.CurrentUser);
                                                                                              File.WriteAllBytes(path, data);
                                                                                            }
                                                                                            catch (Exception ex)
                                                                                            {
                                                                                              TraceHelper.TraceAndReportError($"UserTokenCache: Error writing '{path}'", ex, true, true);
                                                                                            }
                                                                                            finally
                                                                                            {
                                                                                              _mutex.ReleaseMutex();
                                                                                            }
                                                                                          });
      }
      IEnumerable<IAccount>? accounts = null;
      IAccount? account = null;
      try
      {
        accounts = await _publicClientApplication.GetAccountsAsync().ConfigureAwait(false);
        // Prefers the cached account whose home identifier matches the stored registry value,
        // otherwise the first cached account. With no cached accounts, account stays null and is
        // still passed to the silent attempt.
        account = accounts.FirstOrDefault(x => x.HomeAccountId.Identifier == _accountIdentifierSwitch.Value);
        if (account == null)
        {
          account = accounts.FirstOrDefault();
        }
        return await ((IClientApplicationBase)_publicClientApplication).AcquireTokenSilent(Scopes,
                                                                                           account).ExecuteAsync().ConfigureAwait(false);
      }
      catch (MsalUiRequiredException)
      {
        // Interactive fallback for when silent acquisition needs the user. A known account is
        // reused without a prompt; otherwise the user picks an account, starting from the
        // operating-system account when one is exposed.
        var builder = _publicClientApplication.AcquireTokenInteractive(Scopes);
        if (account != null)
        {
          builder.WithPrompt(Prompt.NoPrompt);
          builder.WithAccount(account);
        }
        else
        {
          builder.WithPrompt(Prompt.SelectAccount);
          if(PublicClientApplication.OperatingSystemAccount!=null)
          {
            builder = builder.WithAccount(PublicClientApplication.OperatingSystemAccount);
          }
        }
        // The dialog is parented to the given window's Win32 handle. Without a window an assertion
        // is raised, but sign-in still proceeds.
        if (parentWindow != null)
        {
          builder = builder.WithParentActivityOrWindow(parentWindow.ToWin32());
        }
        else
        {
          TraceHelper.Assert("Kein Parent!", false);
        }
        var auth = await builder.ExecuteAsync().ConfigureAwait(false);
        // The chosen account's identifier is persisted so the next silent call selects it; a null
        // result stores null.
        _accountIdentifierSwitch.Value = auth?.Account?.HomeAccountId?.Identifier;
        _accountIdentifierSwitch.Save();
        return auth;
      }
    }

    public async Task<GraphServiceClient> GetGraphServiceClient(IWindow? parentWindows)
    {
      // Each call acquires a token, silently when possible, and builds a new client around it.
      var auth = await GetAuth(parentWindows).ConfigureAwait(false);
      var authenticationProvider = CreateProvider(auth.AccessToken);
      return new GraphServiceClient(authenticationProvider);
    }

    /// <summary>
    /// The token is captured once, so the provider sets the same bearer value on every request the
    /// returned client sends.
    /// </summary>
    private static IAuthenticationProvider CreateProvider(string token)
    {
      var authenticationProvider = new DelegateAuthenticationProvider(
                                                                      request => Task.FromResult(request.Headers.Authorization =
                                                                                                   new AuthenticationHeaderValue(Bearer, token)));
      return authenticationProvider;
    }
  }
}
