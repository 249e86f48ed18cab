/*
 * Provides the login page of the publishing wizard. On activation it loads the stored credentials,
 * adds one default entry if there are none, and makes the first entry current. If that entry is
 * already logged in, it authenticates again and moves on. The buttons lead either to a server
 * selection dialog or to trial registration, and both end in Authenticate. Authenticate turns
 * failures into message boxes and sets CanNext and CanCancel. The static helpers build account
 * URLs from the server address, show the browser-based or classic dialogs, and write the results
 * back into the given Credentials.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Web;
using System.Windows.Forms;
using EasyView.Api.V1;
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App;
using BriveVik.Easymap.Publisher.Exceptions;
using BriveVik.Easymap.Publisher.Model.Login;
using BriveVik.Easymap.Publisher.Properties;
using BriveVik.WinApi;
using Resources = BriveVik.Easymap.Publisher.Properties.Resources;

namespace BriveVik.Easymap.Publisher
{
  public partial class frmPage_01_Login : WizardPageWithHelp
  {
    public frmPage_01_Login()
    {
      InitializeComponent();
    }

    /// <summary>
    /// An explicit cast, so this throws InvalidCastException if the page sits in a wizard that is
    /// not a frmWizard.
    /// </summary>
    public frmWizard Wizard { get { return (frmWizard)ParentWizard; } }

    private void frmPage_01_Login_PageActivating(object sender, EventArgs e)
    {
      // Next stays disabled until Authenticate succeeds, because only its finally block sets
      // CanNext back to true.
      CanNext = false;

      using (new PleaseWait(ParentWizard))
      {
        Wizard.CurrentEVAccess.LoadCredentials();

        // Wenn noch keine Credentials, dann Standardwerte vorbelegen
        if (0 == Wizard.CurrentEVAccess.AvailableCredentials.Count)
        {
          // The seeded entry has an empty Username. IsDefaultServerUrl needs an empty Username, so
          // the register button shows if this server is in the default list.
          Credentials cred = new Credentials();
          cred.Description = "";
          cred.Server = Resources.DefaultEasyViewUrl;
          cred.Username = "";
          cred.Password = "";
          cred.SavePassword = true; // Default!
          cred.OpenInBrowser = true; // Default, um von der Verbindungseinstellung auf localhost umzuschalten
          Wizard.CurrentEVAccess.AvailableCredentials.Add(cred);
        }

        // Erste Credentials übernehmen (auch wenn eingeloggt ist!)
        Wizard.CurrentEVAccess.Credentials = Wizard.CurrentEVAccess.AvailableCredentials.First();

        // Only refreshes the register button's visibility for the chosen entry.
        SelectCredentials(Wizard.CurrentEVAccess.Credentials);

        // ShowRegister reads the panel's visibility, not cmdRegister's. The click is deferred so
        // that registration starts after this activation handler has returned, not inside it.
        if (ShowRegister && Wizard.ShowCreateTestzugang)
        // zeige die Demo-Anmeldung auf Wunsch gleich an
        {
          Deferrer.EnqueueDeferredAction(() => { cmdRegister_Click(this, null); });
        }

        if (Wizard.CurrentEVAccess.Credentials.IsLoggedIn)
        {
          // wenn wir gleich wegen Zertifikatswizard zurück gekommen sind, dann nicht weitergehen
          if (Wizard.LastPage != null)
          {
            // A non-null LastPage means the user came back from a later page. The page stays put
            // with only Cancel enabled, even though the stored entry is logged in.
            CanNext = false;
            CanFinish = false;
            CanCancel = true;
            return;
          }
          
          // Login gleich erneut testen, damit Daten geladen werden
          if (Authenticate())
          {
            // Runs only when the silent re-login succeeded, so a failed re-test leaves the user on
            // this page.
            Wizard.GoNext();
          }
        }

      }
    }

    /// <summary>
    /// Visibility depends only on the server and user name, through IsDefaultServerUrl.
    /// </summary>
    private void SelectCredentials(Credentials c)
    {
      cmdRegister.Visible = IsDefaultServerUrl(c);  // demo-registrierung nur bei offizieller Adresse 
    }

    /// <summary>
    /// Walks the semicolon-separated list of default URLs and builds a throwaway Credentials for
    /// each that has only Server set. A match is judged by Credentials.Equals and also needs an
    /// empty Username. Example: list "a;b", selected server "b" with Username "" gives true on the
    /// second entry, and Username "x" gives false.
    /// </summary>
    public static bool IsDefaultServerUrl(Credentials selectedCredentials)
    {
      string[] urls = Resources.DefaultEasyViewUrls.Split(';');
      foreach (string url in urls)
      {
        var cred = new Credentials { Server = url };
        // The && stops early, so Username is read only after Equals has matched.
        bool isDefaultCredentials = cred.Equals(selectedCredentials) && string.IsNullOrEmpty(selectedCredentials.Username);

        if (isDefaultCredentials) 
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Controlled by the panel holding the register hint, separate from cmdRegister.Visible, which
    /// SelectCredentials sets.
    /// </summary>
    public bool ShowRegister 
    {
      get { return groupPortal.Visible; }
    }

    internal static DialogResult ShowOAuthLoginDialog(IWin32Window wndParent, Credentials credentials)
    {
      UriBuilder loginUrlTemplate = new UriBuilder(credentials.Server);
      loginUrlTemplate.Path += (loginUrlTemplate.Path.EndsWith("/") ? "" : "/") + "account/login";
      // ParseQueryString drops the leading '?' that UriBuilder.Query returns. nvc.ToString
      // re-encodes the pairs without it, and the Query setter adds it back.
      NameValueCollection nvc = HttpUtility.ParseQueryString(loginUrlTemplate.Query);
      nvc["fromApi"] = "true";
      loginUrlTemplate.Query = nvc.ToString();

      using (frmOAuthLogin dlg = new frmOAuthLogin())
      {
      dlg.Text = Resources.titleLogin;
      dlg.Url = loginUrlTemplate.ToString();
      var result = dlg.ShowDialog(wndParent);

      if (result == DialogResult.OK)
      {
        credentials.AccessToken = dlg.Token;
        credentials.Username = dlg.Upn;
        credentials.OAuth = true;
        return DialogResult.OK;
      }
      else if (result == DialogResult.Cancel)
      {
        // Cancel marks the entry as logged out. Abort without an error text, and any other result,
        // is returned unchanged and leaves the credentials as they were.
        credentials.IsLoggedIn = false;
        return DialogResult.Cancel;
      }
      else if ((result == DialogResult.Abort) && !string.IsNullOrEmpty(dlg.Error))
      {
        MessageBox.Show(wndParent, 
          string.Format(Resources.ErrOAuthLogin, dlg.Error), 
          Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return DialogResult.Abort;
      }
      return result;
      }
    }

    /// <summary>
    /// Whatever the dialog returns, the token and user name are cleared afterwards and OAuth stays
    /// set.
    /// </summary>
    internal static DialogResult ShowOAuthLogoutDialog(IWin32Window wndParent, Credentials credentials)
    {
      UriBuilder loginUrlTemplate = new UriBuilder(credentials.Server);
      loginUrlTemplate.Path += (loginUrlTemplate.Path.EndsWith("/") ? "" : "/") + "account/logoffapi";

      using (frmOAuthLogin dlg = new frmOAuthLogin())
      {
      dlg.Text = Resources.titleLogout;
      dlg.Url = loginUrlTemplate.ToString();
      var result = dlg.ShowDialog(wndParent);

      credentials.AccessToken = null;
      credentials.Username = null;
      credentials.OAuth = true;
      return result;
      }
    }


    /// <summary>
    /// Unlike the login URL, the query is built by hand and replaces any query in the server
    /// address. Each value goes through EscapeDataString, so a company "A&amp;B" is sent as
    /// "A%26B". The hash is computed from the license company name.
    /// </summary>
    internal static DialogResult ShowOAuthRegisterDialog(IWin32Window wndParent, Credentials credentials)
    {
      var info = EMApplication.Current.GetLicenseInfo(null);
      string licenseCompany = info.LicenseCompany;
      string licenseKey = info.LicenseKey;
      string hash = DemoAccountModel.ComputeHash3(licenseCompany);

      UriBuilder loginUrlTemplate = new UriBuilder(credentials.Server);
      loginUrlTemplate.Path += (loginUrlTemplate.Path.EndsWith("/") ? "" : "/") + "account/registertrial";
      string query = "companyName=" + Uri.EscapeDataString(licenseCompany) + "&hash=" + Uri.EscapeDataString(hash) + "&fromApi=true";
      if (!string.IsNullOrEmpty(licenseKey))
      {
        // The license key is sent only when one exists. An empty or null key leaves the parameter
        // out.
        query += "&licenseKey=" + Uri.EscapeDataString(licenseKey);
      }
      loginUrlTemplate.Query = query;

      using (frmOAuthLogin dlg = new frmOAuthLogin())
      {
      dlg.Text = Resources.titleZugangeinrichten;
      dlg.Url = loginUrlTemplate.ToString();
      var result = dlg.ShowDialog(wndParent);

      if (result == DialogResult.OK)
      {
        credentials.AccessToken = dlg.Token;
        credentials.Username = dlg.Upn;
        credentials.OAuth = true;
        return DialogResult.OK;
      }
      return result;
      }
    }

    /// <summary>
    /// Null or empty fields are shown as empty strings, and the domain field appears only for NTLM
    /// entries. The try/finally unhooks the register handler and disposes the dialog even if
    /// ShowDialog throws.
    /// </summary>
    internal static DialogResult ShowLoginDialog(IWin32Window wndParent, Credentials credentials, EventHandler handleRegisterLink = null)
    {
      frmLoginCredentials loginDialog = new frmLoginCredentials();
      loginDialog.UserName = String.IsNullOrEmpty(credentials.Username) ? "" : credentials.Username;
      loginDialog.Password = String.IsNullOrEmpty(credentials.Password) ? "" : credentials.Password;
      loginDialog.Domain = String.IsNullOrEmpty(credentials.Domain) ? "" : credentials.Domain;
      loginDialog.ShowDomain = credentials.NTLM;
      loginDialog.SavePassword = credentials.SavePassword;

      if (handleRegisterLink != null)
      {
        loginDialog.DoRegister += handleRegisterLink;
      }

      try
      {
        DialogResult result = loginDialog.ShowDialog(wndParent);
        if (result == DialogResult.OK)
        {
          credentials.Username = loginDialog.UserName;
          credentials.Password = loginDialog.Password;
          credentials.SavePassword = loginDialog.SavePassword;
          credentials.Domain = loginDialog.Domain;

          // The in-memory entry always keeps the typed password. The copy saved in the credential
          // manager under the server address gets an empty password when SavePassword is off.
          NetworkCredential cred = new NetworkCredential(loginDialog.UserName, loginDialog.SavePassword ? loginDialog.Password : "", loginDialog.Domain);
          CredentialManager.SaveCredentials(credentials.Server, cred);
          credentials.FromCredentialManager = true;
        }
        return result;
      }
      finally
      {
        if (handleRegisterLink != null)
        {
          loginDialog.DoRegister -= handleRegisterLink;
        }
        loginDialog.Dispose();
      }
    }

    /// <summary>
    /// Removing and then inserting at index 0 moves the entry to the front without duplicating it.
    /// Saving the list makes the next activation's First() pick this entry.
    /// </summary>
    private void UpdateCredential(Credentials cred)
    {
      Credentials editCred = cred;
      // an den Anfang der Liste bringen, damit eingegebenes aktuelles Konto zuerst erscheint.
      Wizard.CurrentEVAccess.AvailableCredentials.Remove(editCred);
      Wizard.CurrentEVAccess.AvailableCredentials.Insert(0, editCred);

      Wizard.CurrentEVAccess.SaveCredentials();
    }

    /// <summary>
    /// Leaving the page by any route saves the current entry at the front of the list.
    /// </summary>
    private void frmPage_01_Login_PageDeactivating(object sender, EventArgs e)
    {
      if (Wizard.CurrentEVAccess.Credentials != null)
      {
        UpdateCredential(Wizard.CurrentEVAccess.Credentials);
      }
    }

    /// <summary>
    /// Cancel saves in the same way as leaving the page.
    /// </summary>
    private void frmPage_01_Login_CancelPressed(object sender, CancelEventArgs e)
    {
      if (Wizard.CurrentEVAccess.Credentials != null)
        UpdateCredential(Wizard.CurrentEVAccess.Credentials);
    }

    /// <summary>
    /// The first list entry is preselected. On OK the choice is made current and saved before
    /// authenticating, so it stays first even if the login fails.
    /// </summary>
    private void cmdLogin_Click(object sender, EventArgs e)
    {
      frmServerSelection dlg = new frmServerSelection();
      dlg.Wizard = Wizard;
      dlg.AvailableCredentials = Wizard.CurrentEVAccess.AvailableCredentials;
      dlg.SelectedCredential = Wizard.CurrentEVAccess.AvailableCredentials.FirstOrDefault();
      DialogResult dr = dlg.ShowDialog(this);
      if (dr == DialogResult.OK)
      {
        Wizard.CurrentEVAccess.Credentials = dlg.SelectedCredential;
        SelectCredentials(Wizard.CurrentEVAccess.Credentials);
        UpdateCredential(Wizard.CurrentEVAccess.Credentials);

        if (Authenticate())
        {
          Wizard.GoNext();
        }
      }
    }

    /// <summary>
    /// Invoked from the button, from the deferred call in activation (with a null EventArgs), and
    /// as the register link inside the login dialog. In that last case sender is the
    /// frmLoginCredentials.
    /// </summary>
    private void cmdRegister_Click(object sender, EventArgs e)
    {
      if (!ValidatePage(false)) 
        return;

      // Server testen und Versionsinformationen lesen.
      using (new WaitCursor())
      {

        if (!Wizard.CurrentEVAccess.TestConnection(Wizard))
        {
          return;
        }
      }

      // ServerVersion is read only after TestConnection has succeeded just above.
      if (Wizard.CurrentEVAccess.ServerVersion.OAuthSupported)
      {
        DialogResult dr = ShowOAuthRegisterDialog(this, Wizard.CurrentEVAccess.Credentials);
        if (dr == DialogResult.OK)
        {
          SelectCredentials(Wizard.CurrentEVAccess.Credentials);
          if (Authenticate())
          {
            Wizard.GoNext();
          }
        }
      }
      else
      {
        frmPage_01a_Demo dlg = new frmPage_01a_Demo();
        dlg.Wizard = this.Wizard;
        dlg.Credentials = Wizard.CurrentEVAccess.Credentials;
        // The sender is used as the dialog owner, so it must be a window. That holds for this page
        // and for the login dialog.
        if (dlg.ShowDialog((IWin32Window)sender) == DialogResult.OK)
        {
          SelectCredentials(Wizard.CurrentEVAccess.Credentials);

          // Only when registration was started from the login dialog is that dialog closed with
          // Cancel and a new authentication run. When started from this page, a successful demo
          // only refreshes the register button.
          if (sender is frmLoginCredentials)
          {
            ((frmLoginCredentials)sender).DialogResult = DialogResult.Cancel; // Login-Dialog ist einfach zu schließen
            ((frmLoginCredentials)sender).Close();

            if (Authenticate())
            {
              Wizard.GoNext();
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns true only if the dialog result is OK and no exception occurs. Cancel and Next are
    /// disabled during the call, and the register link is offered only while the register panel is
    /// visible.
    /// </summary>
    private bool Authenticate()
    {
      Credentials cred = Wizard.CurrentEVAccess.Credentials;

      bool hasError = false;
      CanCancel = false;
      CanNext = false;
      try
      {
        using (new WaitCursor())
        {
          var dr = Wizard.CurrentEVAccess.Authenticate(cred, ParentWizard, ShowRegister ? new EventHandler(cmdRegister_Click) : null);
          if (dr != DialogResult.OK)
          {
            SelectCredentials(Wizard.CurrentEVAccess.Credentials);
            hasError = true;
            // Returning from inside try still runs finally. Because hasError is already true,
            // Cancel is re-enabled but Next stays off.
            return !hasError;
          }
          // The title is replaced only when a profile was loaded and the current title still
          // contains " - ".
          if (Wizard.CurrentEVAccess.Credentials.UserProfile != null && Wizard.Text.Contains(" - "))
          {
            Wizard.Text = Resources.KartenmappeFreigeben;
            if (Management.IsDebugMode)
            {
              Wizard.Text += " ## DEBUG ##";
            }
          }
          Next();
        }
      }
      catch (InvalidUserPermissionException ex)
      {
        hasError = true;
        MessageBox.Show(Wizard, ex.Message,
          Resources.KeineBerechtigung,
          MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      catch (InvalidCustomerException ex)
      {
        hasError = true;
        MessageBox.Show(Wizard, ex.Message,
          Resources.FirmenkontoUngueltig,
          MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      catch (QuotasSucceededException ex)
      {
        hasError = true;
        MessageBox.Show(Wizard, ex.Message,
          Resources.KeineBerechtigung,
          MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      catch (UnauthorizedAccessException ex)
      {
        // Only an authorization failure clears the password. The other handlers leave the
        // credentials untouched.
        cred.Password = "";
        TraceHelper.TraceError("Easmap.AddIn.Publish => Login fehlgeschlagen", ex, true);
        hasError = true;
        MessageBox.Show(ParentWizard, ex.Message,
          Resources.AnmeldungFehlgeschlagen,
          MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      catch (ServerNotReachableException ex)
      {
        TraceHelper.TraceError("Easmap.AddIn.Publish => Server nicht erreichbar", ex, true);
        hasError = true;
        MessageBox.Show(ParentWizard, ex.Message,
          Resources.ServerNichtErreichbar,
          MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      catch (Exception ex)
      {
        TraceHelper.TraceError("Easmap.AddIn.Publish => Login fehlgeschlagen", ex, true);
        hasError = true;
        MessageBox.Show(ParentWizard, ex.Message,
          Resources.Fehler,
          MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        // Whatever the outcome, the wizard is re-enabled, Cancel comes back, and the register
        // button is refreshed. Next is restored only on success.
        Wizard.Enabled = true;
        CanCancel = true;
        if (!hasError)
        {
          CanNext = true;
        }
        SelectCredentials(Wizard.CurrentEVAccess.Credentials);
      }
      return !hasError;
    }

    private void frmPage_01_Login_NextPressed(object sender, CancelEventArgs e)
    {
      // Pressing Next always sets Skip and never cancels the event.
      Skip = true;
    }

  }

}
