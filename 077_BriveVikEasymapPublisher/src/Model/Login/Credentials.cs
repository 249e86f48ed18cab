using System;
using System.Net;
using BriveVik.Common.Registry;
using BriveVik.WinApi;
using EasyView.Api.V1;

namespace BriveVik.Easymap.Publisher.Model.Login
{
    /// <summary>
    /// One stored access to an EasyView server: the server address, the login and how to sign in
    /// (user/password, Windows authentication (NTLM) or OAuth token), and, after the login, the
    /// user's profile and permissions.
    /// Stored per user in the registry under Easymap.AddIn.Publish\Credentials\&lt;n&gt;; the
    /// password is not written there but kept in the Windows credential store under the server
    /// address (FromCredentialManager).
    /// </summary>
    public class Credentials
    {
        internal const string RegistryPath = @"Easymap.AddIn.Publish\Credentials";

        public string Description { get; set; }

        public string Server { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string Domain { get; set; }

        /// <summary>
        /// False clears the password before each login, so it is asked for again.
        /// </summary>
        public bool SavePassword { get; set; }

        /// <summary>
        /// Opens the published workbook in the browser after the upload.
        /// </summary>
        public bool OpenInBrowser { get; set; }

        /// <summary>
        /// Sign in with the Windows account; set when the server answers with an NTLM challenge.
        /// </summary>
        public bool NTLM { get; set; }

        public bool OAuth { get; set; }

        /// <summary>
        /// Token of the OAuth login, sent as X-EV-AccessToken. Not stored.
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// True while the login of this session is valid. Not stored.
        /// </summary>
        public bool IsLoggedIn { get; set; }

        /// <summary>
        /// The login data (user, password, domain) are kept in the Windows credential store.
        /// </summary>
        public bool FromCredentialManager { get; set; }

        public UserPermissionModel Permission { get; set; }

        public UserModel UserProfile { get; set; }

        /// <summary>
        /// Two credentials are equal when they name the same server (a trailing slash and the case
        /// don't count).
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Credentials;
            if (other == null)
            {
                return false;
            }
            return string.Equals(NormalizeServer(Server), NormalizeServer(other.Server), StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(NormalizeServer(Server));
        }

        private static string NormalizeServer(string server)
        {
            return (server ?? string.Empty).Trim().TrimEnd('/');
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Description) ? Server : Description;
        }

        /// <summary>
        /// Reads the entry stored under the given subkey of the credentials key.
        /// </summary>
        public static Credentials LoadFromRegistry(string session)
        {
            var path = RegistryPath + "\\" + session;
            var registry = Registry.Default;
            return new Credentials
            {
                Description = registry.ReadValue(path, "Description", string.Empty),
                Server = registry.ReadValue(path, "Server", string.Empty),
                Username = registry.ReadValue(path, "Username", string.Empty),
                Domain = registry.ReadValue(path, "Domain", string.Empty),
                Password = string.Empty,
                SavePassword = registry.ReadValue(path, "SavePassword", true),
                OpenInBrowser = registry.ReadValue(path, "OpenInBrowser", true),
                NTLM = registry.ReadValue(path, "NTLM", false),
                OAuth = registry.ReadValue(path, "OAuth", false),
                FromCredentialManager = registry.ReadValue(path, "FromCredentialManager", false),
            };
        }

        /// <summary>
        /// Writes the entry under the given subkey. With SavePassword the login goes into the
        /// Windows credential store; the password never goes into the registry.
        /// </summary>
        public void SaveToRegistry(string session)
        {
            var path = RegistryPath + "\\" + session;
            var registry = Registry.Default;

            bool fromCredentialManager = false;
            if (SavePassword && !string.IsNullOrEmpty(Server) && !string.IsNullOrEmpty(Password))
            {
                CredentialManager.SaveCredentials(Server, new NetworkCredential(Username, Password, Domain));
                fromCredentialManager = true;
            }
            FromCredentialManager = fromCredentialManager;

            registry.WriteValue(path, "Description", Description ?? string.Empty);
            registry.WriteValue(path, "Server", Server ?? string.Empty);
            registry.WriteValue(path, "Username", Username ?? string.Empty);
            registry.WriteValue(path, "Domain", Domain ?? string.Empty);
            registry.WriteValue(path, "SavePassword", SavePassword);
            registry.WriteValue(path, "OpenInBrowser", OpenInBrowser);
            registry.WriteValue(path, "NTLM", NTLM);
            registry.WriteValue(path, "OAuth", OAuth);
            registry.WriteValue(path, "FromCredentialManager", FromCredentialManager);
        }
    }
}
