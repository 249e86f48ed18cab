/*
 * Manages publishing an open map document to a catalog server and holds the state of that run.
 * Authenticate calls CheckServerVersion and then Login, which obtains an access token or uses NTLM
 * or OAuth, and on success loads profile, permissions, categories, groups and report sets through
 * GetPermissionData onto the shared Credentials and this object. The static GetString, PostString
 * and GetBytes helpers carry every HTTP request, build URLs with CreateUrl and map HTTP errors to
 * UnauthorizedAccessException, ServerNotReachableException or WebException. Packaging runs
 * CreateDocumentCopy and then PreparePackage, which writes workbook.empxs, thumbnail, logos and
 * workbookinfo.xml into CurrentPath and closes the copy. Credentials are kept in the registry, and
 * small static helpers build HTML fragments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;

using EasyView.Api.V1;
using EasyView.WorkbookInfo;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using BriveVik.Common;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.Web;

using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Document.Streams;
using BriveVik.Easymap.Controls;

using BriveVik.Easymap.Publisher.Exceptions;
using BriveVik.Easymap.Publisher.Model;
using BriveVik.Easymap.Publisher.Model.ChoosePublishType;
using BriveVik.Easymap.Publisher.Model.Login;
using BriveVik.Easymap.Publisher.Model.Settings;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;

using BriveVik.Maps.Providers.OgcApi;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

using BriveVik.WinApi;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// Holds one publish run for a single document together with the static request helpers.
    /// Instance members share Credentials, ServerVersion, the workbook lists and the package paths,
    /// so the order of calls matters: authenticate first, then choose a publish mode and target
    /// workbook, then create the document copy and prepare the package.
    /// </summary>
    public class Management : IDisposable
    {
        #region Constructors
        /// <summary>
        /// Starts in PublishMode.New with empty lists, so HasReplacableWorkbooks,
        /// FindSelectedWorkbook and the category lists can be used before any server data has
        /// arrived. DisableOAuth is read from the registry once, here; a registry change later is
        /// not seen by this instance.
        /// </summary>
        public Management(EMDocument document)
        {
            this.PublishMode = PublishMode.New;
            this.OwnerWorkbook = new List<Workbook>();
            this.AdminWorkbook = new List<Workbook>();
            this.AvailableCredentials = new List<Credentials>();
            this.SurrogateSettings = new SurrogateWorker();
            this.UploadSettings = new UploadWorker(this);
            this.ThumbnailSettings = new ThumbnailSettinges();
            this.WorkbookSettings = new WorkbookSettings();
            this.Document = document;
            this.CustomerGroups = new List<string>();
            this.UserCategories = new List<string>();
            this.ReportPermissionSets = new List<EasyView.Api.V1.Reporting.ReportPermissionSetModel>();
            this.IsDocumentCopyCreated = false;
            this.IsDocumentCopyEMPXS = false;
            this.IsWorkbookMigrated = false;

            this.DisableOAuth = Registry.Default.ReadValue("Easymap.AddIn.Publish", "DisableOAuth", false);
        }
        #endregion

        #region Form Properies
        public BriveVik.Common.Controls.Wizard.WizardDialog Wizard { get; set; }
        public BriveVik.Easymap.Publisher.Model.Settings.WorkbookSettings WorkbookSettings { get; set; }

        /// <summary>
        /// Handling der Ersetzungsoptionen
        /// </summary>
        public SurrogateWorker SurrogateSettings { get; private set; }

        /// <summary>
        /// Handling der Upload  - Erstellung des Paketes - und Uploadoptionen
        /// </summary>
        public UploadWorker UploadSettings { get; private set; }

        public BriveVik.Easymap.Publisher.Model.ChoosePublishType.PublishMode PublishMode { get; set; }

        /// <summary>
        /// Vom Nutzer ausgewählte Kartenmappe
        /// </summary>
        public List<BriveVik.Easymap.Publisher.Model.Workbook> OwnerWorkbook { get; set; }

        /// <summary>
        /// Vom Nutzer ausgewählte Kartenmappe
        /// </summary>
        public List<BriveVik.Easymap.Publisher.Model.Workbook> AdminWorkbook { get; set; }
        public List<EasyView.Api.V1.Reporting.ReportPermissionSetModel> ReportPermissionSets { get; set; }
        /// <summary>
        /// CustomerGroups and UserCategories are replaced as a whole by GetUserGroups and
        /// GetUserCategories, so references to an earlier list do not see the new values.
        /// </summary>
        public List<string> CustomerGroups { get; set; }
        public List<string> UserCategories { get; set; }
        /// <summary>
        /// True when either list holds at least one workbook; both are filled only by GetWorkbooks,
        /// so before that call this is false.
        /// </summary>
        public bool HasReplacableWorkbooks => this.AdminWorkbook.Count > 0 || this.OwnerWorkbook.Count > 0;

        public ThumbnailSettinges ThumbnailSettings { get; set; }

        /// <summary>
        ///  Im Wizard gewählte / ggfls veränderte Workbook Daten 
        /// </summary>
        public BriveVik.Easymap.Publisher.Model.Treeview.WorkbookInfoModel CurrentWbInfoModel { get; set; }

        /// <summary>
        ///  Im Wizard gewählte / ggfls veränderte Workbook Daten 
        /// </summary>
        public BriveVik.Easymap.Publisher.Model.Treeview.WorkbookInfoModel CurrentWbInfoModelBackUp { get; set; }

        /// <summary>
        /// Vom Nutzer ausgewählte Kartenmappe
        /// </summary>
        public Workbook Workbook { get; set; }

        /// <summary>
        /// Server entry of the selected workbook, loaded by GetWorkbookInfoModel and cleared by
        /// SetUploadMode when switching to PublishMode.New.
        /// </summary>
        public EasyView.Api.V1.WorkbookEntryModel WorkbookEntry { get; set; }

        public bool IsWorkbookMigrated { get; set; }

        public WorkbookPackage UploadWorkbook { get; set; }
        #endregion

        #region Management Properties
        /// <summary>
        /// Package folder remembered for cleanup: SaveEmpxs and PreparePackage set it, and the
        /// failure paths of CreateDocumentCopy and SaveEmpxs pass it to RemoveDeploymentFiles.
        /// While it is still empty that cleanup returns at once and touches nothing on disk.
        /// </summary>
        private string _CurrentUploadDir = "";
        private static bool _IsDebugMode;

        /// <summary>
        /// The getter reports the value last set through the setter, because the local it is
        /// combined with is always false.
        /// </summary>
        public static bool IsDebugMode
        {
            get
            {
                bool debug = false;
                return _IsDebugMode || debug;
            }
            set
            {
                _IsDebugMode = value;
            }
        }
        /// <summary>
        /// Static switch read by PreparePackage; when true, a package over the size limit is only
        /// reported instead of rejected.
        /// </summary>
        public static bool SkipWorkbookSizeCheck { get; set; }

        /// <summary>
        /// The check is delegated to EMPXSFileFormatInfo for the current document, and any
        /// exception it throws reaches the caller unchanged.
        /// </summary>
        public void VerifySupported(bool batch = false)
        {
            EMPXSFileFormatInfo.VerifySupported(this.Document);
        }

        /// <summary>
        /// Stored under Settings/PublishLastWorkbook in the registry; reads as null when it has
        /// never been written.
        /// </summary>
        internal static string LastUsedWorkbookID
        {
            get { return Registry.Default.ReadValue("Settings", "PublishLastWorkbook", (string)null); }
            set { Registry.Default.WriteValue("Settings", "PublishLastWorkbook", value); }
        }

        /// <summary>
        /// The order matters: CheckServerVersion may rewrite Credentials.Server, so the five calls
        /// after it go to the server it names, and GetPermissions must have run before Permission
        /// is checked below. The profile, permission, category and group requests throw on failure;
        /// only GetReportPermissionSets falls back to an empty list.
        /// </summary>
        public void GetPermissionData(IWin32Window wndParent)
        {
            this.CheckServerVersion(wndParent);
            this.GetUserProfile();
            this.GetPermissions();
            this.GetUserCategories();
            this.GetUserGroups();
            this.GetReportPermissionSets();

            // A missing permission object and an invalid customer raise the same
            // InvalidCustomerException with the same resource text.
            if (this.Credentials.Permission == null)
            {
                throw new InvalidCustomerException(Properties.Resources.SieHabenEntwederKeinFirmenkontoOderIhrFirmenkontoIst);
            }

            if (!this.Credentials.Permission.IsCustomerValid)
            {
                throw new InvalidCustomerException(Properties.Resources.SieHabenEntwederKeinFirmenkontoOderIhrFirmenkontoIst);
            }

            // Only the UploadNotAllowedComplete level stops here; every other UserPermission value
            // passes this check.
            if (this.Credentials.Permission.UserPermission == (int)UserPermission.UploadNotAllowedComplete)
            {
                throw new InvalidUserPermissionException(Properties.Resources.IhrBenutzerkontoHatKeineBerechtigungKartenmappenFreizugeben);
            }
        }

        /// <summary>
        /// Runs just the version check behind a please-wait display and turns every failure into an
        /// error box plus a false result; the box caption distinguishes an authorization failure,
        /// an unreachable server and any other error.
        /// </summary>
        public bool TestConnection(IWin32Window wndParent)
        {            
            var waiter = new WaitCursor();
            try
            {
                using (new PleaseWait(wndParent))
                {
                    this.CheckServerVersion(wndParent);
                }
            }
            catch (UnauthorizedAccessException exp)
            {
                TraceHelper.TraceError("Easmap.AddIn.Publish => Login fehlgeschlagen", exp);
                MessageBox.Show(wndParent, exp.Message, Properties.Resources.AnmeldungFehlgeschlagen, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (ServerNotReachableException exp)
            {
                TraceHelper.TraceError("Easmap.AddIn.Publish => Server nicht erreichbar", exp);
                MessageBox.Show(wndParent, exp.Message, Properties.Resources.ServerNichtErreichbar, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (Exception exp)
            {
                TraceHelper.TraceError("Easmap.AddIn.Publish => Login fehlgeschlagen", exp);
                MessageBox.Show(wndParent, exp.Message, Properties.Resources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Switching to New drops the target workbook, its server entry, the package reference and
        /// the edited info model, so a new publish cannot pick up data from an earlier replace; any
        /// other mode keeps them.
        /// </summary>
        public void SetUploadMode(PublishMode mode)
        {
            this.PublishMode = mode;
            if (mode == PublishMode.New)
            {
                this.UploadWorkbook = null;
                this.CurrentWbInfoModel = null;
                this.Workbook = null;
                this.WorkbookEntry = null;
            }            
        }


        /// <summary>
        /// Counts geographic areas that are not deleted inside map views that are not deleted and
        /// compares the count with the limits in Credentials.Permission, so GetPermissionData must
        /// have run first. A limit of zero or less means no limit. Example: QuotaMaxMapCount 5 with
        /// 6 areas sets quotasExceeded; with QuotaMaxMapCount 0 the same 6 areas pass.
        /// </summary>
        public void CheckWorkbookQuotas()
        {
            // ******* MAPS *******
            int mapCount = 0;
            // AreaUnits wird jetzt von der API nicht mehr zurückgegeben - somit auch nicht mehr als Prüfung möglich
            int areaUnitsCount = 0;
            // TableCells wird jetzt von der API nicht mehr zurückgegeben - somit auch nicht mehr als Prüfung möglich
            int tableCellsCount = 0;
            bool quotasExceeded = false;

            var maps = this.Document.NodeManager.Items.FindByType(typeof(MapView));
            foreach (ILTComponent map in maps)
            {
                if (!map.Deleted)
                {
                    MapView mapView = (MapView)map;

                    var mapAreas = mapView.Items.FindByType(typeof(GeographicArea));
                    foreach (ILTComponent item in mapAreas)
                    {
                        if (!item.Deleted)
                            mapCount++;
                    }
                }
            }

            // A workbook without any geographic area is rejected before any limit is looked at,
            // with its own resource message.
            if (mapCount == 0)
            {
                string strMsg = string.Format(Properties.Resources.IhreKartenmappeMussMindestensEineKarteEnthalten);
                throw new QuotasSucceededException(strMsg);
            }

            // The area-unit limit applies only from application version 10.2.4 on. Because
            // areaUnitsCount and tableCellsCount stay 0 here, neither this check nor the
            // table-cell check can be met, which leaves the map count as the deciding limit.
            if (BriveVik.Easymap.App.EMApplication.AppVersion >= new Version(10, 2, 4) &&
               (areaUnitsCount > Credentials.Permission.QuotaMaxAreaUnitsCount && Credentials.Permission.QuotaMaxAreaUnitsCount > 0))
            {
                quotasExceeded = true;
            }
            if (mapCount > Credentials.Permission.QuotaMaxMapCount && Credentials.Permission.QuotaMaxMapCount > 0)
            {
                quotasExceeded = true;
            }
            if (tableCellsCount > Credentials.Permission.QuotaMaxTableCellCount && Credentials.Permission.QuotaMaxTableCellCount > 0)
            {
                quotasExceeded = true;
            }
            // ******* ^ MAPS ^ *******

            string strCheck = string.Format(
                    Properties.Resources.NzahlKarten0Max1ErlaubtAnzahlTabellenzellen2Max3Erlaubt,
                    mapCount, Credentials.Permission.QuotaMaxMapCount, tableCellsCount, Credentials.Permission.QuotaMaxTableCellCount);
            // Version aus buildnummer lesen - Version auf der zusammengepackt wird - Version der Routinen 
            if (BriveVik.Easymap.App.EMApplication.AppVersion.Build > 3)
            {
                // When the application build number is above 3, the summary also lists area-unit
                // counts. The text is traced either way and becomes part of the exception message
                // when a limit was exceeded.
                strCheck = string.Format(
                    Properties.Resources.NzahlKarten0Max1ErlaubtAnzahlGebietsheinheiten2Max3,
                    mapCount, Credentials.Permission.QuotaMaxMapCount, areaUnitsCount, Credentials.Permission.QuotaMaxAreaUnitsCount, tableCellsCount, Credentials.Permission.QuotaMaxTableCellCount);
            }
            TraceHelper.TraceInformation(strCheck, null);

            if (quotasExceeded)
            {
                string strMsg = string.Format(Properties.Resources.IhreKartenmappeUeberschreitetDieEasyMapXplorerLimits, strCheck);
                throw new QuotasSucceededException(strMsg);
            }

        }

        /// <summary>
        /// Suchen der vom Nutzer ausgewählten Kartenmappe anhand der ID
        /// </summary>
        /// <param name="workbookID"></param>
        public void FindSelectedWorkbook(string workbookID)
        {
            if (string.IsNullOrEmpty(workbookID))
            {
                throw new ArgumentNullException("Workbook ID is null");
            }
            // Admin workbooks are searched first, then owned ones. IDs compare case-insensitively
            // under the current culture, and the first match wins if an ID appears more than once;
            // an empty ID throws before any search.
            var workbooks = this.AdminWorkbook.Where(w => string.Compare(w.ID, workbookID, StringComparison.CurrentCultureIgnoreCase) == 0);
            if (workbooks.Count() == 0)
            {
                workbooks = this.OwnerWorkbook.Where(w => string.Compare(w.ID, workbookID, StringComparison.CurrentCultureIgnoreCase) == 0);
                if (workbooks.Count() == 0)
                    throw new WorkbookNotFoundException("Angegebene Kartenmappe wurde nicht gefunden.");
            }

            // Choosing a workbook loads its server entry at once through GetWorkbookInfoModel, so
            // a network failure surfaces from this call while Workbook is already set to the new
            // choice.
            this.Workbook = workbooks.First();

            if (this.Workbook != null)
            {
                this.GetWorkbookInfoModel();
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Nothing is released here; the document copy is closed only through CloseDocumentCopy or
        /// at the end of PreparePackage.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        public bool DisableOAuth { get; set; }

        /// <summary>
        /// Loops until Login succeeds or the user gives up. Each UnauthorizedAccessException counts
        /// one retry: when the server supports OAuth and there is no password, the OAuth dialog
        /// opens; otherwise, with a window, the password dialog opens, and without one the refusal
        /// is rethrown. Cancelling a dialog returns Cancel. Server version problems and all other
        /// errors end the loop: shown to the user with a window, rethrown as
        /// ServerNotReachableException without one.
        /// </summary>
        public DialogResult Authenticate(Credentials credentials, IWin32Window wndParent, EventHandler handler)
        {
            // Reset Password if don't save passwort 
            if (!credentials.SavePassword)
            {
                credentials.Password = "";
            }

            int retryCount = 0;
            do
            {
                try
                {
                    // The wait cursor is used only with a parent window; a null resource in a
                    // using statement is allowed and is simply not disposed.
                    using (wndParent != null ? new WaitCursor() as IDisposable : null)
                    {
                        // The version check runs before every attempt so that Login reads current
                        // ServerVersion flags and any server address the check has set.
                        this.CheckServerVersion(null);
                        Login(wndParent, this, credentials);
                    }
                    credentials.IsLoggedIn = true;
                    break;
                }
                catch (UnauthorizedAccessException exp)
                {
                    TraceHelper.TraceError("Easmap.AddIn.Publish => Login fehlgeschlagen", exp);
                    retryCount++; // -> nach dem ersten Aufruf auf zweiten Aufruf im zweiten Aufruf immer wenn jetzt keine Berechtigung Meldung das ein Benutzerkonten die keine Berechtigung haben 

                    // Dropping the access token makes the next Login either obtain a new one or
                    // throw again, instead of resending the refused token.
                    credentials.IsLoggedIn = false;
                    credentials.AccessToken = null;

                    if (this.ServerVersion != null && this.ServerVersion.OAuthSupported && string.IsNullOrEmpty(credentials.Password))
                    {
                        if (frmPage_01_Login.ShowOAuthLoginDialog(wndParent, credentials) != DialogResult.OK)
                        {
                            return DialogResult.Cancel;
                        }
                        // On the first refusal retryCount is 1 and the loop tries again after the
                        // dialog; on the second it is 2, so the dialog is still shown, but
                        // confirming it ends with the
                        // IhrBenutzerkontoHatKeineBerechtigungKartenmappenFreizugeben message and
                        // Cancel.
                        if (retryCount > 1)
                        {
                            MessageBox.Show(wndParent, Properties.Resources.IhrBenutzerkontoHatKeineBerechtigungKartenmappenFreizugeben,
                               Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return DialogResult.Cancel;
                        }
                        continue;
                    }
                    if (wndParent != null)
                    {
                        credentials.Password = "";
                        if (frmPage_01_Login.ShowLoginDialog(wndParent, credentials, handler) != DialogResult.OK)
                        {
                            return DialogResult.Cancel;
                        }
                        if (retryCount > 1)
                        {
                            MessageBox.Show(wndParent, Properties.Resources.IhrBenutzerkontoHatKeineBerechtigungKartenmappenFreizugeben,
                               Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return DialogResult.Cancel;
                        }
                        continue;
                    }
                    else
                    {
                        // Without a window no dialog can be shown, so the refusal goes to the
                        // caller with the original message and the caught exception as inner one.
                        throw new UnauthorizedAccessException(exp.Message, exp);
                    }
                }
                catch (BriveVik.Easymap.Publisher.Exceptions.ServerVersionException exp)
                {
                    // With a window the version problem is reported and shown, then Cancel is
                    // returned; without one it is rethrown as ServerNotReachableException.
                    credentials.IsLoggedIn = false;
                    if (wndParent != null)
                    {
                        TraceHelper.TraceAndReportError(exp, silent: true, showMessageBox: true);
                        MessageBox.Show(wndParent, exp.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        throw new ServerNotReachableException(exp.Message, exp);
                    }
                    return DialogResult.Cancel;
                }
                catch (Exception exp)
                {
                    // Any other failure ends the loop the same way as a version problem, so only
                    // an authorization refusal leads to another attempt.
                    credentials.IsLoggedIn = false;
                    if (wndParent != null)
                    {
                        TraceHelper.TraceAndReportError(exp, silent: true, showMessageBox: true);
                        TraceHelper.DisplayError(wndParent.ToIWindow(), exp);
                    }
                    else
                    {
                        throw new ServerNotReachableException(exp.Message, exp);
                    }
                    return DialogResult.Cancel;
                }

            } while (true);
            // Reached only through the break after a successful Login, with IsLoggedIn already set
            // to true.
            return DialogResult.OK;
        }

        /// <summary>
        /// Server Version
        /// </summary>
        public ServerVersionModel ServerVersion { get; set; }

        /// <summary>
        /// Abruf der Server Version
        /// </summary>
        public void CheckServerVersion(IWin32Window wndParent)
        {
            // The application version, the document's last compatible version and this assembly's
            // file version go to the server as query parameters; the reply is parsed as
            // ServerVersionModel. Credentials must already be set, since its Server is the base of
            // the request URL.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("emVersion", EMApplication.AppVersion.ToString());
            parameters.Add("docVersion", this.Document.LastCompatibleDocVersion.ToString());

            var fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            // The Version constructor throws if the file version string is not in dotted numeric
            // form, so such a build cannot run the check.
            var publishVersion = new Version(fvi.FileVersion);
            parameters.Add("publishVersion", publishVersion.ToString());

            var serverVersionJson = GetString(this.Credentials, "api/Upload/CheckServerVersion", parameters, null, false);
            ServerVersionModel serverInfo = JsonConvert.DeserializeObject<ServerVersionModel>(serverVersionJson);

            // ServerVersion is stored before the status is examined, so Authenticate and Login can
            // read its OAuth flags even when this method then throws.
            this.ServerVersion = serverInfo;

            switch (serverInfo.Status)
            {
                // Online is the only status that lets the method go on. An information message is
                // shown only when a parent window is given, inside a PleaseWaitSuspend scope.
                case ServerStatus.Online:
                    if (!string.IsNullOrEmpty(serverInfo.InformationMessage))
                    {
                        if (wndParent != null)
                        {
                            using (PleaseWaitSuspend pws = new PleaseWaitSuspend())
                            {
                                MessageBox.Show(wndParent, serverInfo.InformationMessage,
                                    "easymap explorer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                    break;
                case ServerStatus.Reporting:
                    {
                        Version easyMapVersion = new Version(serverInfo.EasyMapVersion);
                        string message = Properties.Resources.DerServerVerwendetEineAeltereEasyMapVersionBitteVerwenden;
                        message = string.Format(message, easyMapVersion.ToString(3));
                        if (!string.IsNullOrEmpty(serverInfo.Message))
                        {
                            message += "\r\n\r\n" + serverInfo.Message;
                        }
                        throw new ServerVersionException(message);
                    }

                // Every other status is treated as the server being unavailable, again with any
                // server message appended after a blank line.
                default:
                    string strMessage = Properties.Resources.DerServerIstZurZeitNichtErreichbar;
                    if (!string.IsNullOrEmpty(serverInfo.Message))
                    {
                        strMessage += "\r\n\r\n" + serverInfo.Message;
                    }
                    throw new ServerVersionException(strMessage);
            }

            // A non-empty ServerUrl replaces Credentials.Server, so every later request with these
            // credentials, including the login that follows, goes to that address.
            if (!string.IsNullOrEmpty(serverInfo.ServerUrl))
            {
                this.Credentials.Server = serverInfo.ServerUrl;
            }
            // Runs last, after a possible change of server address, and throws if either version
            // string sent by the server cannot be parsed.
            this.VerifyServerVersion();
        }

        /// <summary>
        /// Returns false both when the set does not exist and when the request fails, because any
        /// exception is reported and swallowed.
        /// </summary>
        public bool HasReportPermissionSet(string setCaption)
        {
            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("set", setCaption);
                var value = GetString(this.Credentials, "api/Report/HasReportPermissionSet", parameters, null, false);
                var result = JsonConvert.DeserializeObject<bool>(value);
                return result;
            }
            catch (Exception e)
            {
                TraceHelper.TraceAndReportError("Publisher.HasReportPermissionSet", e);
            }
            return false;
        }

        /// <summary>
        /// Has no error handling: network and authorization failures from PostString reach the
        /// caller.
        /// </summary>
        public DemoAccountResponse CreateDemoAccount(DemoAccountModel demoAccount)
        {
            DemoAccountResponse demoAccountResponse = null;
            var json = JsonConvert.SerializeObject(demoAccount);
            var responseJson = PostString(this.Credentials, "api/Account/CreateDemoAccount", json, null, false);
            demoAccountResponse = JsonConvert.DeserializeObject<DemoAccountResponse>(responseJson);
            return demoAccountResponse;
        }

        /// <summary>
        /// The caption is sent both as the request body and as the permissionSet query parameter.
        /// The reply is discarded, so only an exception signals failure.
        /// </summary>
        public void CreateReportPermissionSet(string setCaption)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("permissionSet", setCaption);
            var dummy = PostString(this.Credentials, "api/Report/CreatePermissionSet", setCaption, parameters, false);
        }

        /// <summary>
        /// Holen der WorkbookInfo zum Ersetzen
        /// </summary>
        public void GetWorkbookInfoModel()
        {
            if (Workbook == null)
            {
                throw new ArgumentNullException(Properties.Resources.KeineKartenmappeZumErsetzenAusgewaehlt);
            }

            // The workbook ID is appended to the path as it is and text/xml is requested, so the
            // reply is read with XmlSerializer rather than Json.NET; the result replaces
            // WorkbookEntry.
            var responseXml = GetString(this.Credentials, "api/catalog/WorkbookInfo?id=" + this.Workbook.ID, null, "text/xml", false);
            var x = new XmlSerializer(typeof(WorkbookEntryModel));
            this.WorkbookEntry = (WorkbookEntryModel)x.Deserialize(new StringReader(responseXml));
        }

        public bool LoadThumbnail()
        {
            if (this.Workbook == null)
            {
                return false;
            }
            try
            {
                // Asks for the stored thumbnail with imageSize=200. An empty reply returns false
                // without touching ThumbnailSettings, and any error is reported and also returns
                // false.
                var content = GetBytes(this.Credentials, "api/catalog/workbookthumbnail/" + this.Workbook.ID + "/?imageSize=200", null, "image/png", false);
                if (content == null || content.Length == 0)
                {
                    return false;
                }
                var stream = new MemoryStream(content);
                var img = WinformsFactory.Default.CreateImage(stream);
                // The downloaded image becomes the custom thumbnail, which PreparePackage then
                // saves instead of exporting one from the map.
                this.ThumbnailSettings.SetCustomImage(img);
                return true;
            }
            catch (Exception exp)
            {
                TraceHelper.TraceAndReportError("Publisher.LoadThumbnail", exp);
                return false;
                
            }
   
        }

        public IImage LoadViewTitleLogo(string filename)
        {
            if (this.Workbook == null)
            {
                return null;
            }
            try
            {
                // The file name is appended to the query as it is. Null comes back for no selected
                // workbook, an empty reply or any error, which is reported.
                var content = GetBytes(this.Credentials, "api/catalog/ViewTitleLogo/" + this.Workbook.ID + "/?file=" + filename, null, "image/png", false);
                if (content == null || content.Length == 0)
                {
                    return null;
                }
                var stream = new MemoryStream(content);
                if(stream.Length == 0)
                {
                    return null;
                }
                var img = Factories.Instance.CreateImage(stream);
                return img;
            }
            catch (Exception exp)
            {
                TraceHelper.TraceAndReportError("Publisher.LoadViewTitleLogo", exp);
                return null;                
            }

        }

        /// <summary>
        /// Filter ob die Kartenmappe verfügbar ist
        /// </summary>
        /// <param name="workbookName"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        public Workbook CheckExistWorkbookName(string workbookName, string category, Guid? excludeWorkbookID)
        {
            // Returns the workbook the server reports for this name and category, or null when the
            // reply is JSON null or the request fails with an error that is traced. The exclude ID
            // is added only when given, so the server can leave that workbook out of the match.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("workbookName", workbookName);
            parameters.Add("category", category);
            if (excludeWorkbookID.HasValue)
            {
                parameters.Add("excludeWorkbookID", excludeWorkbookID.ToString());
            }
            try
            {
                var json = GetString(this.Credentials, "api/catalog/existworkbookname", parameters, null, false);
                var wbo = JsonConvert.DeserializeObject<BriveVik.Easymap.Publisher.Model.Workbook>(json);
                return wbo;
            }
            catch (Exception e)
            {
                Trace.TraceError("CheckExistWorkbookName => " + e);
            }

            return null;

        }

        /// <summary>
        /// Liste der vorhandene Workbooks
        /// </summary>
        public void GetWorkbooks()
        {
            // checkAdmin=true is part of the action path; the parameter list is empty, so
            // CreateUrl adds no second query string.
            var json = GetString(this.Credentials, "api/catalog/workbooks?checkAdmin=true", null, null, false);

            var workbooks = JsonConvert.DeserializeObject<List<BriveVik.Easymap.Publisher.Model.Workbook>>(json);
            // Owned workbooks and all others go into two lists, each ordered by title. Both lists
            // are replaced with new instances, so references taken from the old ones no longer
            // track the data.
            var wkbOwner = workbooks.Where(wbo => wbo.IsOwner).OrderBy(wbo => wbo.Title);
            this.OwnerWorkbook = new List<BriveVik.Easymap.Publisher.Model.Workbook>();
            if (wkbOwner.Count() > 0)
            {
                this.OwnerWorkbook.AddRange(wkbOwner);
            }

            var wkbAllowed = workbooks.Where(wbo => !wbo.IsOwner).OrderBy(wbo => wbo.Title);
            this.AdminWorkbook = new List<BriveVik.Easymap.Publisher.Model.Workbook>();
            if (wkbAllowed.Count() > 0)
            {
                this.AdminWorkbook.AddRange(wkbAllowed);
            }

        }

        public void GetUserProfile()
        {
            // The profile is stored on the credentials, not on this object, so it follows
            // Credentials when another entry becomes active.
            var json = GetString(this.Credentials, "api/Account/User", null, null, false);
            this.Credentials.UserProfile = JsonConvert.DeserializeObject<EasyView.Api.V1.UserModel>(json);
        }

        public void GetReportPermissionSets()
        {
            try
            {
                // Failure is tolerated here: the error is reported and an empty list is used, so
                // GetPermissionData does not stop on it.
                var json = GetString(this.Credentials, "api/Report/ReportPermissionSets", null, null, false);
                this.ReportPermissionSets = JsonConvert.DeserializeObject<List<EasyView.Api.V1.Reporting.ReportPermissionSetModel>>(json);
            }
            catch (Exception exp)
            {
                TraceHelper.TraceAndReportError(exp);
                this.ReportPermissionSets = new List<EasyView.Api.V1.Reporting.ReportPermissionSetModel>();
            }
        }

        /// <summary>
        /// Liste der Berechtigungen
        /// </summary>
        public void GetPermissions()
        {
            // The stored Permission drives the checks in GetPermissionData, the limits in
            // CheckWorkbookQuotas and the tile and plugin provider lists.
            var json = GetString(this.Credentials, "api/Upload/UserPermission", null, null, false);
            this.Credentials.Permission = JsonConvert.DeserializeObject<UserPermissionModel>(json);
        }

        /// <summary>
        /// Liste der Firmengruppen
        /// </summary>
        public void GetUserGroups()
        {
            // The list is replaced with whatever the server returns, including null for a JSON
            // null reply.
            var json = GetString(this.Credentials, "api/Group/CustomerGroups", null, null, false);
            this.CustomerGroups = JsonConvert.DeserializeObject<List<string>>(json);
        }

        /// <summary>
        /// Normalizes the server's category list: null becomes empty, blank names become the
        /// Weitere resource, duplicates are removed, and the Allgemein, Weitere and Sonstiges
        /// resources are added if missing before sorting. Example: B, an empty string and B again
        /// give B and Weitere from the list, plus Allgemein and Sonstiges, then sorted.
        /// </summary>
        public void GetUserCategories()
        {
            var json = GetString(this.Credentials, "api/catalog/usercategories", null, null, false);
            this.UserCategories = JsonConvert.DeserializeObject<List<string>>(json);
            if (this.UserCategories == null)
            {
                this.UserCategories = new List<string>();
            }
            List<string> categories = new List<string>();
            for (int i = 0; i < this.UserCategories.Count; i++)
            {
                if (string.IsNullOrEmpty(this.UserCategories[i]))
                {
                    this.UserCategories[i] = Properties.Resources.Weitere;
                }
                if (!categories.Contains(this.UserCategories[i]))
                {
                    categories.Add(this.UserCategories[i]);
                }
            }
            if (!categories.Contains(Properties.Resources.Allgemein))
            {
                categories.Add(Properties.Resources.Allgemein);
            }
            if (!categories.Contains(Properties.Resources.Weitere))
            {
                categories.Add(Properties.Resources.Weitere);
            }
            if (!categories.Contains(Properties.Resources.Sonstiges))
            {
                categories.Add(Properties.Resources.Sonstiges);
            }
            // List.Sort uses the default string comparer, which compares under the current
            // culture, so the order can differ between locales.
            categories.Sort();
            this.UserCategories = categories;
        }

        public List<EasyView.Api.V1.CatalogEntryModel> GetWorkbooksOfCategory(string category)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("category", category);

            var json = GetString(this.Credentials, "api/catalog/CompanyWorkbooks", parameters, null, false);
            var workbooks = JsonConvert.DeserializeObject<List<EasyView.Api.V1.CatalogEntryModel>>(json);
            return workbooks.OrderBy(g => g.Title).ToList();
        }

        public List<string> GetUsersOfGroup(string groupName)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("groupName", groupName);

            // This call escapes the group name with EscapeDataString, so characters such as '&',
            // '=' or '#' stay inside the value instead of splitting the query.
            var json = GetString(this.Credentials, "api/group/UsersOfGroup", parameters, null, escapeDataString: true);
            var users = JsonConvert.DeserializeObject<List<string>>(json);
            users.Sort();
            return users;
        }

        /// <summary>
        /// The built-in default provider always comes first, followed by one entry per tile
        /// provider in the permission data. Each provider's Settings JSON is parsed into a
        /// dictionary, and malformed JSON throws out of this method.
        /// </summary>
        public IEnumerable<StreetMapProviderModel> GetStreetMapProviders()
        {
            var providers = new List<StreetMapProviderModel>();
            providers.Add(StreetMapLayerModel.CreateDefaultStreetMapProvider());
            if (this.Credentials?.Permission?.TileProvider != null)
            {
                foreach (var tileProvider in this.Credentials.Permission.TileProvider)
                {
                    var dict = JsonConvert.DeserializeObject<Dictionary<string, StreetMapProviderTypeModel>>(tileProvider.Settings);
                    var provider = new StreetMapProviderModel
                    {
                        Caption = tileProvider.Description,
                        Key = tileProvider.Key,
                        Settings = dict,
                        Type = (int)tileProvider.Type
                    };

                    providers.Add(provider);
                }
            }

            return providers;
        }

        public bool IsValidUrl(string url)
        {
            bool result = !string.IsNullOrEmpty(url) && Regex.IsMatch(url, @"((([A-Za-z]{3,9}:(?:\/\/)?)(?:[-;:&=\+\$,\w]+@)?[A-Za-z0-9.-]+|(?:www.|[-;:&=\+\$,\w]+@)[A-Za-z0-9.-]+)((?:\/[\+~%\/.\w-_]*)?\??(?:[-\+=&;%@.\w_]*)#?(?:[.\!\/\\w]*))?)");
            return result;
        }

        /// <summary>
        /// The plugin list is built once per WorkbookInfoModel and kept in AllPlugins; later calls
        /// for any location reuse it. Building it needs Credentials.Permission on the model's
        /// Management to be loaded.
        /// </summary>
        public static IEnumerable<PluginModel> GetPluginProviders(string location, WorkbookInfoModel wbInfo)
        {
            if (wbInfo.AllPlugins == null)
            {
                wbInfo.AllPlugins = new List<PluginModel>();
                if (wbInfo.Management.Credentials.Permission.PluginProvider != null)
                {
                    foreach (var pluginProvider in wbInfo.Management.Credentials.Permission.PluginProvider)
                    {
                        try
                        {
                            PluginModel plugin = new PluginModel
                            {
                                Description = pluginProvider.Description,
                                Key = pluginProvider.Key,
                                SettingsString = pluginProvider.Settings
                            };
                            // Reading Settings is the validity check: an entry whose Settings is
                            // null is skipped, and one whose creation or Settings access throws is
                            // reported and skipped.
                            var settings = plugin.Settings;
                            if (settings != null)
                            {
                                wbInfo.AllPlugins.Add(plugin);
                            }
                        }
                        catch (Exception exp)
                        {
                            TraceHelper.TraceAndReportError(exp);
                        }
                    }
                }
            }

            // Each call returns clones, so setting IsEnabled from the location's default leaves
            // the cached entries unchanged.
            var results = new List<PluginModel>();
            foreach (var plugin in wbInfo.AllPlugins)
            {
                if (plugin.CheckEnabled(location))
                {
                    var result = plugin.Clone();
                    result.IsEnabled = result.CheckDefaultEnabled(location);

                    results.Add(result);
                }
            }
            return results;
        }

        public static string CreateUrl(string baseUrl, string actionUrl, Dictionary<string, string> parameters, bool escapeDataString)
        {
            string url = baseUrl;
            if (url[url.Length - 1] == '/')
            {
                url += actionUrl;
            }
            else
            {
                url += "/" + actionUrl;
            }
            for (int i = 0; i < parameters.Count(); i++)
            {
                string value = parameters.ElementAt(i).Value;
                if (escapeDataString)
                {
                    // EscapeDataString also encodes reserved characters such as '&', '=' and '/',
                    // which EscapeUriString alone leaves in place.
                    value = Uri.EscapeDataString(value);
                }
                url += (i == 0 ? "?" : "&") + Uri.EscapeUriString(parameters.ElementAt(i).Key) + "=" + Uri.EscapeUriString(value);
            }
            return url;
        }

        /// <summary>
        /// Creates a new GUID-named folder next to the document, or in the temp folder for an
        /// unsaved document, and returns its path. If the folder cannot be created there, it is
        /// created in the temp folder instead; a failure at that point propagates.
        /// </summary>
        public static string GenerateDictionary(EMDocument document)
        {
            var directory = "";
            if (!string.IsNullOrEmpty(document.Filename))
            {
                directory = Path.GetDirectoryName(document.Filename);
            }
            else
            {
                directory = Path.GetTempPath();
            }
            
            var randomDir = Guid.NewGuid().ToString();
            directory = Path.Combine(directory, randomDir);
            bool isTempFolder = false;
            try
            {
                Directory.CreateDirectory(directory);
            }
            catch
            {
                isTempFolder = true;
            }
            if (isTempFolder)
            {
                directory = Path.Combine(Path.GetTempPath(), randomDir);
                Directory.CreateDirectory(directory);
            }

            return directory;
        }

        /// <summary>
        /// Sends body as UTF-8 JSON and returns the raw reply. For NTLM logins the current Windows
        /// user's credentials are used, or the stored user, password and domain when a user name is
        /// present; the access token travels in the X-EV-AccessToken header. Unlike GetString this
        /// has no retry loop, so proxy authentication and the switch to NTLM do not happen here.
        /// </summary>
        public static string PostString(BriveVik.Easymap.Publisher.Model.Login.Credentials credential, string sUrl, string body, Dictionary<string, string> parameters = null, bool escapeDataString = false)
        {
            if (string.IsNullOrEmpty(sUrl))
            {
                throw new ArgumentNullException();
            }
            if (parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }
            try
            {
                WebClient webClient = new WebClient();
                IWebProxy defaultProxy = WebRequest.DefaultWebProxy;
                webClient.Proxy = defaultProxy;

                if (credential != null)
                {
                    if (credential.NTLM)
                    {
                        webClient.UseDefaultCredentials = true;
                        if (!string.IsNullOrEmpty(credential.Username))
                        {
                            CredentialCache credentialCache = new CredentialCache();
                            var networkCredentials = new NetworkCredential(credential.Username, credential.Password, credential.Domain);
                            credentialCache.Add(new Uri(credential.Server), "NTLM", networkCredentials);
                            webClient.Credentials = credentialCache;
                        }
                    }

                    if (!string.IsNullOrEmpty(credential.AccessToken))
                    {
                        webClient.Headers.Add("X-EV-AccessToken", credential.AccessToken);
                    }
                }

                // X-API-Version carries the version of the assembly that defines
                // WorkbookEntryModel; all three request helpers send the same value.
                var assembly = Assembly.GetAssembly(typeof(WorkbookEntryModel));
                webClient.Headers.Add("X-API-Version", assembly.ManifestModule.Assembly.GetName().Version.ToString());

                webClient.Headers[HttpRequestHeader.ContentType] = "application/json;charset=utf-8";
                webClient.Headers[HttpRequestHeader.Accept] = "application/json";
                webClient.Encoding = Encoding.UTF8;
                // credential must not be null at this point even though the block above allows it,
                // because the URL is built from credential.Server.
                string url = CreateUrl(credential.Server, sUrl, parameters, escapeDataString);
                var response = webClient.UploadString(url, body);
                return response;
            }
            catch (WebException ew)
            {
                HttpStatusCode statusCode;
                // GenerateWebException may replace the message with the server's JSON error text;
                // the status code is then read again from the response when there is one.
                ew = GenerateWebException(ew, out statusCode);
                if (ew.Response is HttpWebResponse)
                {
                    statusCode = ((HttpWebResponse)ew.Response).StatusCode;
                }
                // 401 and 403 both become UnauthorizedAccessException, which Authenticate answers
                // with a login dialog; connection failures and timeouts become
                // ServerNotReachableException, and anything else a WebException wrapping the
                // reshaped one.
                if (statusCode == HttpStatusCode.Unauthorized || statusCode == HttpStatusCode.Forbidden)
                {
                    throw new UnauthorizedAccessException(Properties.Resources.SieHabenKeineAusreichendeBerechtigungenFuerDieseAktion, ew);
                }
                if (ew.Status == WebExceptionStatus.ConnectFailure || ew.Status == WebExceptionStatus.Timeout)
                {
                    throw new ServerNotReachableException(Properties.Resources.DerServerIstNichtErreichbarBitteStellenSieSicherDas, ew);
                }
                else
                {
                    throw new WebException(ew.Message, ew);
                }
            }
        }

        /// <summary>
        /// Downloads a UTF-8 string, asking for contentType or JSON by default. Two failures
        /// restart the loop with a new WebClient: a 407 whose proxy prompt was not cancelled, and a
        /// 401 whose WWW-Authenticate header offers NTLM while the credentials are not yet NTLM. A
        /// URL containing its own query needs null parameters, as CreateUrl would otherwise add a
        /// second '?'.
        /// </summary>
        public static string GetString(BriveVik.Easymap.Publisher.Model.Login.Credentials credential, string sUrl, Dictionary<string, string> parameters = null, string contentType = null, bool escapeDataString = false)
        {
            if (string.IsNullOrEmpty(sUrl))
            {
                throw new ArgumentNullException();
            }
            if (parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }
            string convertString;
            while (true)
            {
                try
                {
                    WebClient webClient = new WebClient();
                    IWebProxy defaultProxy = WebRequest.DefaultWebProxy;
                    webClient.Proxy = defaultProxy;

                    if (credential != null)
                    {
                        if (credential.NTLM)
                        {
                            webClient.UseDefaultCredentials = true;
                            if (!string.IsNullOrEmpty(credential.Username))
                            {
                                CredentialCache credentialCache = new CredentialCache();
                                var networkCredentials = new NetworkCredential(credential.Username, credential.Password, credential.Domain);
                                credentialCache.Add(new Uri(credential.Server), "NTLM", networkCredentials);
                                webClient.Credentials = credentialCache;
                            }
                        }

                        if (!string.IsNullOrEmpty(credential.AccessToken))
                        {
                            webClient.Headers.Add("X-EV-AccessToken", credential.AccessToken);
                        }
                    }

                    webClient.Encoding = Encoding.UTF8;
                    string url = CreateUrl(credential.Server, sUrl, parameters, escapeDataString);
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        webClient.Headers.Add(HttpRequestHeader.Accept, contentType);
                    }
                    else
                    {
                        webClient.Headers.Add(HttpRequestHeader.Accept, "application/json");
                    }
                    var assembly = Assembly.GetAssembly(typeof(WorkbookEntryModel));
                    webClient.Headers.Add("X-API-Version", assembly.ManifestModule.Assembly.GetName().Version.ToString());
                    var response = webClient.DownloadString(url);
                    convertString = response;
                }
                catch (WebException ew)
                {
                    HttpStatusCode statusCode;
                    ew = GenerateWebException(ew, out statusCode);
                    // The proxy event runs inside a PleaseWaitSuspend scope with the active form,
                    // if any, as owner; if the handler cancels, the reshaped exception is thrown.
                    if (statusCode == HttpStatusCode.ProxyAuthenticationRequired)
                    {
                        using (new PleaseWaitSuspend())
                        {

                            ProxyAuthenticationRequiredEventArgs args = new ProxyAuthenticationRequiredEventArgs
                            {
                                TargetUrl = credential.Server,
                                hwndParent = Form.ActiveForm == null ? IntPtr.Zero : Form.ActiveForm.Handle
                            };

                            Proxy.FireProxyAuthenticationRequired(null, args);

                            if (!args.Cancel)
                            {
                                continue;
                            }
                        }
                        throw ew;
                    }
                    else if (statusCode == HttpStatusCode.Unauthorized)
                    {
                        string wwwAuthentificate = ew.Response.Headers["WWW-Authenticate"];
                        // The switch sets NTLM on the caller's credentials for good, so every
                        // later request with them uses Windows authentication. A second 401 after
                        // the switch ends in UnauthorizedAccessException because NTLM is then
                        // already set.
                        if (!string.IsNullOrEmpty(wwwAuthentificate) && wwwAuthentificate.Contains("NTLM") && !credential.NTLM)
                        {
                            // -> NTLM Authentifizierung
                            credential.NTLM = true;
                            continue;
                        }
                        else
                        {
#pragma warning disable S2933 // Fields that are only assigned in the constructor should be "readonly"
                            throw new UnauthorizedAccessException(Properties.Resources.SieHabenKeineAusreichendeBerechtigungenFuerDieseAktion, ew);
#pragma warning restore S2933 // Fields that are only assigned in the constructor should be "readonly"
                        }
                    }
                    // Alle anderen -> z.B. Wenn ein Benutzerkonto noch nicht angelegt ist
                    else if (statusCode == HttpStatusCode.Forbidden)
                    {
                        // Forbidden always ends the call without another attempt, unlike
                        // Unauthorized.
                        throw new UnauthorizedAccessException(Properties.Resources.SieHabenKeineAusreichendeBerechtigungenFuerDieseAktion, ew);
                    }
                    else if (ew.Status == WebExceptionStatus.ConnectFailure || ew.Status == WebExceptionStatus.Timeout)
                    {
                        throw new ServerNotReachableException(Properties.Resources.DerServerIstNichtErreichbarBitteStellenSieSicherDas, ew);
                    }
                    else
                    {
                        throw ew;
                    }
                }
                break;
            }
            return convertString;
        }

        /// <summary>
        /// Turns a WebException carrying a JSON ApiErrorModel into one whose message is the
        /// server's Message, with an inner exception that adds ExceptionMessage. statusCode stays
        /// InternalServerError when there is no HTTP response. A reply that is not JSON, a missing
        /// Content-Type header or any parse error returns the original exception unchanged.
        /// </summary>
        private static WebException GenerateWebException(WebException exception, out HttpStatusCode statusCode)
        {
            statusCode = HttpStatusCode.InternalServerError;
            try
            {
                if (exception.Response is HttpWebResponse)
                {
                    statusCode = ((HttpWebResponse)exception.Response).StatusCode;
                    var contentType = exception.Response.Headers[HttpResponseHeader.ContentType];
                    if(!contentType.Contains("application/json"))
                    {
                        return exception;
                    }
                    var responseStream = ((HttpWebResponse)exception.Response).GetResponseStream();
                    var reader = new StreamReader(responseStream);
                    var json = reader.ReadToEnd();

                    var error = JsonConvert.DeserializeObject<EasyView.Api.V1.ApiErrorModel>(json);
                    WebException webExp = new WebException(error.Message + "\r\n" + error.ExceptionMessage, exception, exception.Status, exception.Response);
                    // When the server marks the error as Encrypted, the outer message keeps the
                    // original WebException text, and the server text is only found in the inner
                    // exception.
                    return new WebException(error.Encrypted ? exception.Message : error.Message, webExp, webExp.Status, webExp.Response);
                }
            }
            catch
            {

            }
            return exception;
        }

        /// <summary>
        /// Byte counterpart of GetString with the same restarts for 407 and for NTLM. The Accept
        /// header is set only when contentType is given, and error messages are the client's
        /// WebException text rather than the server's JSON error, since GenerateWebException is not
        /// called here.
        /// </summary>
        public static byte[] GetBytes(BriveVik.Easymap.Publisher.Model.Login.Credentials credential, string sUrl, Dictionary<string, string> parameters = null, string contentType = null, bool escapeDataString = false)
        {
            if (string.IsNullOrEmpty(sUrl))
            {
                throw new ArgumentNullException();
            }
            if (parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }
            byte[] result;
            while (true)
            {
                try
                {
                    WebClient webClient = new WebClient();
                    IWebProxy defaultProxy = WebRequest.DefaultWebProxy;
                    webClient.Proxy = defaultProxy;
                    if (credential != null)
                    {
                        if (credential.NTLM)
                        {
                            webClient.UseDefaultCredentials = true;
                            if (!string.IsNullOrEmpty(credential.Username))
                            {
                                CredentialCache credentialCache = new CredentialCache();
                                var networkCredentials = new NetworkCredential(credential.Username, credential.Password, credential.Domain);
                                credentialCache.Add(new Uri(credential.Server), "NTLM", networkCredentials);

                                webClient.Credentials = credentialCache;
                            }
                        }

                        if (!string.IsNullOrEmpty(credential.AccessToken))
                        {
                            webClient.Headers.Add("X-EV-AccessToken", credential.AccessToken);
                        }
                    }
                    webClient.Encoding = Encoding.UTF8;
                    string url = CreateUrl(credential.Server, sUrl, parameters, escapeDataString);
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        webClient.Headers.Add(HttpRequestHeader.Accept, contentType);
                    }
                    var assembly = Assembly.GetAssembly(typeof(WorkbookEntryModel));
                    webClient.Headers.Add("X-API-Version", assembly.ManifestModule.Assembly.GetName().Version.ToString());
                    var response = webClient.DownloadData(url);
                    result = response;
                }
                catch (WebException exception)
                {
                    HttpStatusCode statusCode = HttpStatusCode.InternalServerError;
                    if (exception.Response is HttpWebResponse)
                    {
                        statusCode = ((HttpWebResponse)exception.Response).StatusCode;

                        var responseStream = ((HttpWebResponse)exception.Response).GetResponseStream();
                        var reader = new StreamReader(responseStream);
                        var json = reader.ReadToEnd();
                    }
                    if (statusCode == HttpStatusCode.ProxyAuthenticationRequired)
                    {
                        using (new PleaseWaitSuspend())
                        {

                            ProxyAuthenticationRequiredEventArgs args = new ProxyAuthenticationRequiredEventArgs
                            {
                                TargetUrl = credential.Server,
                                hwndParent = Form.ActiveForm == null ? IntPtr.Zero : Form.ActiveForm.Handle
                            };

                            Proxy.FireProxyAuthenticationRequired(null, args);

                            if (!args.Cancel)
                            {
                                continue;
                            }

                        }
                        // A cancelled proxy prompt is wrapped in a new WebException with the same
                        // message, like every other error that matches no case below.
                        throw new WebException(exception.Message, exception);
                    }
                    else if (statusCode == HttpStatusCode.Unauthorized)
                    {
                        string wwwAuthentificate = exception.Response.Headers["WWW-Authenticate"];
                        if (!string.IsNullOrEmpty(wwwAuthentificate) && wwwAuthentificate.Contains("NTLM") && !credential.NTLM)
                        {
                            // -> NTLM Authentifizierung
                            credential.NTLM = true;
                            continue;
                        }
                        else
                        {
#pragma warning disable S2933 // Fields that are only assigned in the constructor should be "readonly"
                            throw new UnauthorizedAccessException(Properties.Resources.SieHabenKeineAusreichendeBerechtigungenFuerDieseAktion, exception);
#pragma warning restore S2933 // Fields that are only assigned in the constructor should be "readonly"
                        }
                    }
                    // Alle anderen -> z.B. Wenn ein Benutzerkonto noch nicht angelegt ist
                    else if (statusCode == HttpStatusCode.Forbidden)
                    {
                        throw new UnauthorizedAccessException(Properties.Resources.SieHabenKeineAusreichendeBerechtigungenFuerDieseAktion, exception);
                    }
                    else if (exception.Status == WebExceptionStatus.ConnectFailure || exception.Status == WebExceptionStatus.Timeout)
                    {
                        throw new ServerNotReachableException(Properties.Resources.DerServerIstNichtErreichbarBitteStellenSieSicherDas, exception);
                    }
                    else
                    {
                        throw new WebException(exception.Message, exception);
                    }
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Cleans up a package folder as far as it can: each top-level file is deleted on its own
        /// so one locked file does not stop the rest, then the folder itself; all errors are
        /// swallowed. Directory.Delete is not recursive here, so a folder that still holds files or
        /// subfolders stays on disk.
        /// </summary>
        public static void RemoveDeploymentFiles(string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                return;
            }

            try
            {
                TraceHelper.TraceInformation("RemoveDeploymentFiles -> Folder: " + directory, null);
                foreach (var file in Directory.GetFiles(directory))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            try
            {
                Directory.Delete(directory);
            }
            catch
            {
            }

        }

        #region Authentication
        /// <summary>
        /// Picks the sign-in route from the credentials and the ServerVersion flags, so
        /// CheckServerVersion must have run. NTLM logins go straight to GetPermissionData. Without
        /// user name and password, or when the server lacks default authentication, OAuth is used
        /// unless DisableOAuth is set and default authentication is available: a missing token
        /// throws UnauthorizedAccessException, which makes Authenticate open the OAuth dialog, and
        /// an existing token loads the permission data.
        /// </summary>
        public static void Login(IWin32Window wndParent, Management mgmt, BriveVik.Easymap.Publisher.Model.Login.Credentials credential)
        {
            Trace.TraceWarning($"Publish.Login: NTLM: {credential.NTLM}, OAuth: {credential.OAuth}, User:{credential.Username}");

            if (credential.NTLM)
            {
                // GetPermissions
                mgmt.GetPermissionData(wndParent);
                return;
            }

            var hasCredentials = !string.IsNullOrEmpty(credential.Username) && !string.IsNullOrEmpty(credential.Password);

            // Example: DisableOAuth set, DefaultAuthSupported true and no password skip both inner
            // blocks and fall through to the token request with an empty password. With
            // DisableOAuth clear, OAuthSupported true and no token, the first block throws
            // instead.
            if (!hasCredentials || !mgmt.ServerVersion.DefaultAuthSupported)
            {
                if(!mgmt.DisableOAuth || !mgmt.ServerVersion.DefaultAuthSupported)
                {
                    if (mgmt.ServerVersion.OAuthSupported && string.IsNullOrEmpty(credential.AccessToken))
                    {
                        throw new UnauthorizedAccessException();
                    }
                }

                if (!mgmt.DisableOAuth || !mgmt.ServerVersion.DefaultAuthSupported)
                {
                    if (mgmt.ServerVersion.OAuthSupported && !string.IsNullOrEmpty(credential.AccessToken))
                    {
                        // GetPermissions
                        mgmt.GetPermissionData(wndParent);
                        return;
                    }
                }
            }

            // Default authentication posts the user name and the password encrypted by
            // AccessTokenModel to api/auth/AccessToken. A refused request is rethrown with the
            // EMailAdresseOderPasswortIstFalschBitteVersuchenSieEs resource text, and any other
            // error passes through unchanged.
            if (mgmt.ServerVersion.DefaultAuthSupported)
            {

                // Token holen
                try
                {
                    var request = new AccessTokenModel()
                    {
                        Username = credential.Username,
                        EncryptedPassword = AccessTokenModel.EncryptPassword(credential.Password)
                    };

                    var requestJson = JsonConvert.SerializeObject(request);
                    var responseJson = PostString(credential, "api/auth/AccessToken", requestJson, null, escapeDataString: false);
                    var response = JsonConvert.DeserializeObject<string>(responseJson);

                    // A non-empty token is kept on the credentials and sent by every later
                    // request; an empty one leaves the token unset and skips the permission load
                    // without raising an exception.
                    if (!string.IsNullOrEmpty(response))
                    {
                        credential.AccessToken = response;

                        // GetPermissions
                        mgmt.GetPermissionData(wndParent);
                    }

                }
                catch (UnauthorizedAccessException exp)
                {
                    throw new UnauthorizedAccessException(Properties.Resources.EMailAdresseOderPasswortIstFalschBitteVersuchenSieEs, exp);
                }

            }
        }

        #endregion

        #region Helper
        /// <summary>
        /// Builds an img tag by plain concatenation: src, alt and the texts of the helpers below
        /// are inserted as given, without HTML encoding. Sizes use the en number format so the
        /// decimal separator is a dot: height 12.5 gives height="12.5px" even where the current
        /// culture would print 12,5.
        /// </summary>
        public static string GenerateHTMLImage(string src, string alt = "", float? height = null, float? width = null)
        {
            string img = "<img src=\"" + src + "\"";
            if (!string.IsNullOrEmpty(alt))
            {
                img += " alt=\"" + alt + "\"";
            }
            if (height.HasValue)
            {
                img += " height=\"" + Convert.ToString(height.Value, new System.Globalization.CultureInfo("en").NumberFormat) + "px\"";
            }
            if (width.HasValue)
            {
                img += " width=\"" + Convert.ToString(width.Value, new System.Globalization.CultureInfo("en").NumberFormat) + "px\"";
            }
            img += "/>";
            return img;
        }

        /// <summary>
        /// Wraps text in b tags as given; like the other wrappers below, it encodes nothing.
        /// </summary>
        public static string GenerateHTMLBold(string text)
        {
            string bold = "<b>" + text + "</b>";
            return bold;
        }

        public static string GenerateHTMLItalic(string text)
        {
            string italic = "<i>" + text + "</i>";
            return italic;
        }

        public static string GenerateHTMLUnderline(string text)
        {
            string underline = "<u>" + text + "</u>";
            return underline;
        }

        public static string GenerateHTMLParagraph(string text)
        {
            string paragraph = "<p>" + text + "</p>";
            return paragraph;
        }

        public static string GenerateHTMLHeader1(string text)
        {
            string header1 = "<h1>" + text + "</h1>";
            return header1;
        }

        public static string GenerateHTMLHeader2(string text)
        {
            string header2 = "<h2>" + text + "</h2>";
            return header2;
        }

        public static string GenerateHTMLHeader3(string text)
        {
            string header3 = "<h3>" + text + "</h3>";
            return header3;
        }

        public static string GenerateHTMLSpan(string text)
        {
            string header3 = "<span>" + text + "</span>";
            return header3;
        }

        /// <summary>
        /// A null or empty target falls back to _blank, so the link always carries an explicit
        /// target.
        /// </summary>
        public static string GenerateHTMLLink(string href, string text, string target = "_blank")
        {
            if (string.IsNullOrEmpty(target))
            {
                target = "_blank";
            }
            string link = "<a href=\"" + href + "\" target=\"" + target + "\">" + text + "</a>";
            return link;
        }
        #endregion
        #endregion

        #region Workbook Properties
        /// <summary>
        /// Active credentials used by every instance request; CheckServerVersion may rewrite its
        /// Server and GetString may turn on its NTLM flag.
        /// </summary>
        public Credentials Credentials { get; set; }
        public List<Credentials> AvailableCredentials { get; private set; }

        /// <summary>
        /// Rebuilds AvailableCredentials from the subkeys of Easymap.AddIn.Publish\Credentials, one
        /// entry per subkey. Entries marked FromCredentialManager take user name, password and
        /// domain from CredentialManager, looked up by server as a generic credential. Any failure
        /// is reported and leaves the entries loaded up to then in the list.
        /// </summary>
        public void LoadCredentials()
        {
            this.AvailableCredentials.Clear();
            try
            {
                using (var key = Registry.Default.OpenUserKey("Easymap.AddIn.Publish\\Credentials", true))
                {
                    var names = key.GetSubKeyNames();
                    foreach (string cred_session in names)
                    {
                        var cred = Credentials.LoadFromRegistry(cred_session);
                        if (cred.FromCredentialManager)
                        {
                            // Decrypt Passwort
                            var credentials = CredentialManager.GetCredentials(cred.Server, CredentialManager.CredentialType.Generic);
                            cred.Username = credentials.UserName;
                            cred.Password = credentials.Password;
                            cred.Domain = credentials.Domain;
                        }
                        this.AvailableCredentials.Add(cred);
                    }
                }
            }
            catch (Exception exp)
            {
                TraceHelper.TraceAndReportError(exp);
            }
        }

        /// <summary>
        /// The whole credentials key is removed first, then each entry is written under its list
        /// index, 0, 1 and so on, so removed entries disappear and no stale subkeys remain.
        /// </summary>
        public void SaveCredentials()
        {
            // Federate Credentials löschen
            Registry.Default.RemovePath("Easymap.AddIn.Publish\\Credentials");
            int count = 0;
            foreach (var credential in this.AvailableCredentials)
            {
                credential.SaveToRegistry(count.ToString());
                count++;
            }
        }
        #endregion

        #region Packager
        /// <summary>
        /// Package folder; CreateDocumentCopy creates it only while it is empty, and later runs
        /// reuse it.
        /// </summary>
        public string CurrentPath { get; set; }
        /// <summary>
        /// Temporary EMPX inside CurrentPath that the document copy is opened from; PreparePackage
        /// deletes it after the copy is closed.
        /// </summary>
        public string CurrentTempPath { get; set; }
        public EMDocument Document { get; set; }
        public bool IsDocumentCopyCreated { get; set; }
        public bool IsDocumentCopyEMPXS { get; set; }
        public EMDocument DocumentCopy { get; set; }

        /// <summary>
        /// Fills CurrentPath from DocumentCopy, so CreateDocumentCopy must have run and
        /// CurrentWbInfoModel must be set. A null parent means an unattended run, in which the
        /// original document is not shown again after success. The copy is closed in the inner
        /// finally whatever happens; on failure the original document is shown and the error is
        /// rethrown with its message kept.
        /// </summary>
        public bool PreparePackage(IWin32Window parent)
        {
            bool autoMode = parent == null;
            try
            {
                try
                {
                    TraceHelper.TraceInformation("PreparePackage -> Generiere Informationsdateien...", null);

                    TraceHelper.TraceInformation("PreparePackage -> Generiere XML...", null);

                    // Surrogate settings are applied to the copy before the workbook info is
                    // generated from it, and ApplyDisplayRanges runs only after workbook.empxs has
                    // been written by SaveEmpxs.
                    this.SurrogateSettings.ApplySurrogateSettings(this.DocumentCopy, this.CurrentWbInfoModel);
                    var workbookInfo = this.SurrogateSettings.GenerateWorkbookInfo(this.CurrentWbInfoModel, this.DocumentCopy);

                    // Every child of CurrentWbInfoModel is cast to ViewModel, so a child of
                    // another type makes the loop throw.
                    var views = this.CurrentWbInfoModel.Childs.Cast<ViewModel>();
                    foreach (var view in views)
                    {
                        if (!string.IsNullOrEmpty(view.LogoPath))
                        {
                            // Logos are written as view_logo_N.png, N being the view's position
                            // among the children: the third view gives view_logo_2.png, and views
                            // without a LogoPath leave gaps in the numbering.
                            var logoFilePath = Path.Combine(this.CurrentPath, string.Format("view_logo_{0}.png", views.IndexOf(view)));
                            view.LogoImage.Save(logoFilePath);
                        }
                    }

                    var thumbnailPath = Path.Combine(this.CurrentPath, "workbook_thumbnail_200.png");
                    // A custom thumbnail wins: it is regenerated with the original document and
                    // saved. Otherwise the first geographic area on the copy's active page is
                    // exported as a PNG; with no active page or no area, no thumbnail file is
                    // written.
                    if (this.ThumbnailSettings.CurrentImage != null)
                    {
                        this.ThumbnailSettings.GenerateImage(this.Document, true);
                        this.ThumbnailSettings.CurrentImage.Save(thumbnailPath);
                    }
                    else if (this.DocumentCopy.ActivePage != null)
                    {
                        WindowlessComponent thumbnailObject = null;
                        var geographicAreas = this.DocumentCopy.ActivePage.FindByType<GeographicArea>();
                        if (geographicAreas.Count > 0)
                        {
                            TraceHelper.TraceInformation("PreparePackage -> Generiere Thumbnail...", null);
                            thumbnailObject = geographicAreas.First();
                            if (thumbnailObject != null)
                            {
                                this.DocumentCopy.Export(thumbnailPath,
                                    new BriveVik.Export.ImageFormats.PNGImageFormat(WinformsFactory.Default), thumbnailObject,
                                    200, 72);
                            }
                        }
                    }

                    this.SaveEmpxs();

                    this.SurrogateSettings.ApplyDisplayRanges(workbookInfo, this.DocumentCopy);

                    // The demo flag comes from the running application's license, not from the
                    // document.
                    workbookInfo.Demo = EMApplication.Current.GetLicenseInfo().IsDemoVersion;

                    workbookInfo.WriteToXml(Path.Combine(this.CurrentPath, "workbookinfo.xml"));
                }
                finally
                {
                    // The copy is closed with Modified cleared; DocumentCopy and
                    // IsDocumentCopyCreated keep their values here, unlike in CloseDocumentCopy.
                    if (this.DocumentCopy != null)
                    {
                        this.DocumentCopy.Modified = false;
                        EMApplication.Current.CloseDocument(this.DocumentCopy, false);
                    }
                }

                // The temporary EMPX written by CreateDocumentCopy is deleted only after the copy
                // opened from it is closed.
                File.Delete(this.CurrentTempPath);
                this._CurrentUploadDir = this.CurrentPath;
                if (!autoMode)
                {
                    this.Document.Show = true;
                }

                // The size check can be skipped three ways: holding exactly Ctrl and Shift while
                // this runs, the static SkipWorkbookSizeCheck, or
                // Settings/PublishSkipWorkbookSizeCheck in the registry.
                bool skipWorkbookSizeCheck = Control.ModifierKeys == (Keys.Control | Keys.Shift);
                skipWorkbookSizeCheck |= Management.SkipWorkbookSizeCheck;
                skipWorkbookSizeCheck |= Registry.Default.ReadValue("Settings", "PublishSkipWorkbookSizeCheck", false);

                FileInfo info = new FileInfo(Path.Combine(this.CurrentPath, "workbook.empxs"));

                // The limit comes from Settings/PublishMaxSize, default 200 MiB, and sizes appear
                // in the message as whole MiB rounded down. Example: a 250 MiB package puts 250
                // and 200 into the DasPaketIstZuGross message and throws, or is only reported when
                // the check is skipped; a package of exactly the limit already counts as too
                // large.
                int size = Registry.Default.ReadValue("Settings", "PublishMaxSize", 200 * 1024 * 1024);
                if (info.Length >= size)
                {
                    string message = string.Format(Properties.Resources.DasPaketIstZuGross, info.Length / 1024 / 1024, size / 1024 / 1024);
                    if (!skipWorkbookSizeCheck)
                    {
                        throw new Exception(message);
                    }
                    else
                    {
                        TraceHelper.TraceAndReportError(message);
                    }
                }

                return true;
            }
            catch (Exception exp)
            {
                TraceHelper.TraceError("Prepare package failed!", exp);
                this.Document.Show = true;
                // The rethrown exception keeps the message and wraps the original one, so callers
                // see the same text as the trace.
                throw new Exception(exp.Message, exp);
            }
        }

        /// <summary>
        /// Saves the user's document to a temporary EMPX inside the package folder and opens that
        /// file as DocumentCopy, leaving the open document's file name and Modified flag as they
        /// were. The folder is created only while CurrentPath is empty, with the same GUID folder
        /// and temp fallback as GenerateDictionary; CurrentTempPath then gets a random file name
        /// inside it and is otherwise left as it was.
        /// </summary>
        public void CreateDocumentCopy()
        {
            try
            {
                var originalDocument = Document;

                if (string.IsNullOrEmpty(CurrentPath))
                {
                    var directory = "";
                    if (!string.IsNullOrEmpty(originalDocument.Filename))
                    {
                        directory = Path.GetDirectoryName(originalDocument.Filename);
                    }
                    else
                    {
                        directory = Path.GetTempPath();
                    }

                    var randomDir = Guid.NewGuid().ToString();
                    directory = Path.Combine(directory, randomDir);
                    bool isTempFolder = false;
                    try
                    {
                        Directory.CreateDirectory(directory);
                    }
                    catch
                    {
                        isTempFolder = true;
                    }
                    if (isTempFolder)
                    {
                        directory = Path.Combine(Path.GetTempPath(), randomDir);
                        Directory.CreateDirectory(directory);
                    }

                    this.CurrentPath = directory;
                    this.CurrentTempPath = Path.Combine(directory, Path.GetRandomFileName());
                }

                TraceHelper.TraceWarning("Publish: Kartenmappen kopie (EMPX) wird gespeichert...");

                // Save to temp empx as copy; the user's document gets its name and modified flag
                // back also when the save fails.
                var oldMod = originalDocument.Modified;
                var oldFilename = originalDocument.Filename;
                originalDocument.Filename = CurrentTempPath;
                try
                {
                    originalDocument.Save(SaveAs: false);
                }
                finally
                {
                    originalDocument.Filename = oldFilename;
                    originalDocument.Modified = oldMod;
                }
                originalDocument?.MainForm?.StatusBar?.PreventRestore(null);

                // DocumentCopy is a separate document opened from that file, so the surrogate and
                // display changes made in PreparePackage land on the copy and not on the document
                // the user has open.
                DocumentCopy = ExtensionMethods.CreateDocument(this.CurrentTempPath, false, true);
                
                this.IsDocumentCopyCreated = true;

            }
            catch (Exception exp)
            {
                // On failure any copy is closed and _CurrentUploadDir is cleaned up; while that is
                // still empty, the new folder and the temporary file stay on disk.
                TraceHelper.TraceAndReportError("Prepare package failed!", exp);
                this.Document.Show = true;
                this.CloseDocumentCopy();
                RemoveDeploymentFiles(this._CurrentUploadDir);
                throw new Exception(exp.Message, exp);
            }
        }

        /// <summary>
        /// Saves the copy as workbook.empxs in CurrentPath and sets IsDocumentCopyEMPXS.
        /// _CurrentUploadDir is set before the save so the failure path removes the files of this
        /// package folder.
        /// </summary>
        public void SaveEmpxs()
        {
            TraceHelper.TraceWarning("Publish: Kartenmappe (COPY EMPX) wird gespeichert...");

            try
            {
                this._CurrentUploadDir = this.CurrentPath;
                // Renaming the copy before saving makes workbook.empxs the package document;
                // PreparePackage later reads the package size from this exact path.
                DocumentCopy.Filename = Path.Combine(this.CurrentPath, "workbook.empxs");
                DocumentCopy.Save(false);
                this.IsDocumentCopyEMPXS = true;
            }
            catch (Exception exp)
            {
                TraceHelper.TraceAndReportError("Prepare package failed!", exp);
                this.Document.Show = true;
                this.CloseDocumentCopy();
                Management.RemoveDeploymentFiles(this._CurrentUploadDir);
                throw new Exception(exp.Message, exp);
            }
        }

        /// <summary>
        /// Errors while closing are reported and swallowed; the finally block always clears
        /// DocumentCopy and both copy flags, so a later CreateDocumentCopy starts with no copy
        /// recorded.
        /// </summary>
        public void CloseDocumentCopy()
        {
            try
            {
                var doc = DocumentCopy;
                if (doc != null)
                {
                    BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                }
            }
            catch (Exception exp)
            {
                TraceHelper.TraceAndReportError(exp);
            }
            finally
            {
                DocumentCopy = null;
                this.IsDocumentCopyCreated = false;
                this.IsDocumentCopyEMPXS = false;
            }
        }

        #endregion

        /// <summary>
        /// Parses both version strings from ServerVersion; a null or malformed string makes the
        /// Version constructor throw, which aborts CheckServerVersion after the server address has
        /// already been updated.
        /// </summary>
        private void VerifyServerVersion()
        {
            Version serverDocumentVersion = new Version(ServerVersion.EasyMapDocumentVersion);
            Version serverEasyMapVersion = new Version(ServerVersion.EasyMapVersion);
        }

        /// <summary>
        /// Formats the MeldungFeatureVonServerversionNichtUnterstuetzt resource with the plural
        /// object type, the required version and the used version, in that order.
        /// </summary>
        private static string GetObjectNotSupportedMessage(string objekttypPlural, Version vRequired, Version vUsed)
        {
            string msg = string.Format(
                Properties.Resources.MeldungFeatureVonServerversionNichtUnterstuetzt, 
                objekttypPlural, vRequired, vUsed);

            return msg;
        }

        /// <summary>
        /// True when FindByType on the container returns at least one item of the given type.
        /// </summary>
        private static bool UsesClass(BriveVik.Common.ComponentModel.ILTContainer cont, Type t)
        {
            var subAreas = cont.FindByType(t);
            return subAreas.Count > 0;
        }
    }
}
