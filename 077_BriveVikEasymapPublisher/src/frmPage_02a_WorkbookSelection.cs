/*
 * Lets the user pick the target workbook from two lists, one of workbooks the user owns and one of
 * workbooks the user administers. When the page activates, it fetches both lists through the
 * wizard's current access object and fills the two tile views. Rows are grouped by category, and
 * the workbook the wizard already holds, or else the last used one, is preselected. When Next is
 * pressed, the ID of the row chosen on the visible tab is passed to FindSelectedWorkbook and saved
 * as the last used ID; server errors lead to a warning or a Yes/No question instead.
 * Double-clicking a row goes the same way as pressing Next.
 */
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Publisher.Exceptions;
using BriveVik.Easymap.Publisher.Model;
using BriveVik.Easymap.Publisher.Properties;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Resources = BriveVik.Easymap.Publisher.Properties.Resources;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// Zweite Seite des WizardControls, wird im Publish-Assistenten verwendet.
    /// </summary>
    public partial class frmPage_02a_WorkbookSelection : BriveVik.Common.Controls.Wizard.Special.WizardPageWithHelp
    {
        /// <summary>
        /// Built once in the constructor around the toolbar's drop-down button; it receives the
        /// wizard only when the page activates.
        /// </summary>
        private ToolStripLoginControl loginControl;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="frmPage_02a_WorkbookSelection"/> class.
        /// </summary>
        public frmPage_02a_WorkbookSelection()
        {
            this.InitializeComponent();

            // Must come after InitializeComponent, because btnLoginControl is created there.
            this.loginControl = frmPage_05_Settings.AssignLoginControl(this.btnLoginControl);
        }

        #endregion Constructor

        #region public Properties

        /// <summary>
        /// ParentWizard als frmWizard.
        /// </summary>

        public frmWizard Wizard => (frmWizard)ParentWizard;

        #endregion public Properties

        #region Methods

        /// <summary>
        /// Handles the PageActivating event of the frmPage_02a_WorkbookSelection control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void frmPage_02a_WorkbookSelection_PageActivating(object sender, EventArgs e)
        {
            // Kartenmappen vom Server holen

            this.btnLoginControl.Text = this.Wizard.CurrentEVAccess.Credentials.UserProfile.DisplayNameEmail;
            // Set on every activation rather than in the constructor, because ParentWizard may not
            // be assigned while the page is being built.
            loginControl.Wizard = this.Wizard;

            // Only Copy mode replaces the page description; in any other mode the description
            // stays as it already is.
            if (Wizard.CurrentEVAccess.PublishMode == Model.ChoosePublishType.PublishMode.Copy)
            {
                Description = Properties.Resources.WorkbookSelectionDescriptionCopy;
            }
            try
            {
                // Both lists are cleared first, so activating the page again refills them instead
                // of adding duplicate rows.
                lvWorkbookOwner.Items.Clear();
                lvWorkbookAdmin.Items.Clear();
                // The using block disposes the wait cursor object even when GetWorkbooks throws
                // into the catch blocks below.
                using (var waitpointer = new WaitCursor())
                {
                    this.Wizard.CurrentEVAccess.GetWorkbooks();
                }

                // Read once and used to preselect a row when the wizard holds no workbook yet; the
                // admin list also compares against it on its own.
                string id = Management.LastUsedWorkbookID;

                // If both lists are empty, no rows and no placeholders are added, and Next is
                // disabled.
                if (Wizard.CurrentEVAccess.OwnerWorkbook.Count > 0 || Wizard.CurrentEVAccess.AdminWorkbook.Count > 0)
                {
                    this.lvWorkbookOwner.ShowGroups = true;
                    this.lvWorkbookOwner.ShowItemToolTips = true;
                    this.lvWorkbookOwner.View = View.Tile;

                    this.lvWorkbookAdmin.ShowGroups = true;
                    this.lvWorkbookAdmin.ShowItemToolTips = true;
                    this.lvWorkbookAdmin.View = View.Tile;

                    // Sorting by category keeps the rows of one category next to each other within
                    // their group.
                    var wbOwners = this.Wizard.CurrentEVAccess.OwnerWorkbook.OrderBy(w => w.Category);
                    var wbAdmins = this.Wizard.CurrentEVAccess.AdminWorkbook.OrderBy(w => w.Category);

                    foreach (Workbook wb in wbOwners)
                    {
                        ListViewItem lvi = new ListViewItem();
                        lvi.Text = wb.Title;

                        //Workbook WorkbookGroup

                        ListViewGroup group = this.lvWorkbookOwner.Groups[wb.Category];

                        // A group is looked up by its category key and created on first use; a
                        // workbook with an empty category keeps a null group and shows ungrouped.
                        if (group == null && !String.IsNullOrEmpty(wb.Category))
                        {
                            group = new ListViewGroup(wb.Category, wb.Category);
                            lvWorkbookOwner.Groups.Add(group);
                        }

                        // The tag holds the workbook ID that the Next handler reads back from the
                        // selected row.
                        lvi.Group = group;

                        //Workbook Tag

                        lvi.Tag = wb.ID;

                        //Workbook ToooltipText usw.

                        string text = wb.Description;

                        // The column text is the description cut at its first line break or at 100
                        // characters. For example, "Roads\nBridges" becomes "Roads...", and a
                        // 150-character single line keeps its first 100 characters plus "...". A
                        // break at index 0 or a short single line leaves the text unchanged, and
                        // an empty description becomes a single space.
                        if (!String.IsNullOrEmpty(text))
                        {
                            int index = text.IndexOf('\n');

                            if (index < 0 && text.Length > 100)
                                index = 100;

                            if (index > 0)
                                text = text.Substring(0, index) + "...";
                        }
                        else
                            text = " ";

                        // By default the tooltip shows the owner's name formatted as personal. An
                        // owner with a group name shows that group instead; otherwise an editor
                        // with an edit-permission group shows that group.
                        string ownerOrGroupname = string.Format(Properties.Resources.Persoenlich, wb.OwnerDisplayName);

                        if (wb.IsOwner && !string.IsNullOrEmpty(wb.GroupName))
                        {
                            ownerOrGroupname = wb.GroupName;
                        }
                        else if (wb.IsEditor && !string.IsNullOrEmpty(wb.EditPermissionGroupName))
                        {
                            ownerOrGroupname = wb.EditPermissionGroupName;
                        }

                        // ModifyDate is converted to local time and formatted with the current
                        // culture, so the tooltip and the date column show the same string.
                        var date = wb.ModifyDate;
                        date = date.ToLocalTime();

                        string sDate = date.ToString();
                        // The tooltip gets the full, untruncated description, unlike the column
                        // text.
                        lvi.ToolTipText =
                            string.Format(Properties.Resources.SelectionName01Datum2,
                                wb.Title,
                                wb.Description,
                                sDate,
                                ownerOrGroupname,
                                wb.OwnerDisplayName);

                        // These two sub-items fill the second and third column after the title:
                        // the shortened description and the date.
                        lvi.SubItems.Add(text);
                        lvi.SubItems.Add(sDate);

                        // Index 0 is the single image, "layers.png", that the designer loads into
                        // imageListLarge, which serves as both the small and the large image list.
                        lvi.ImageIndex = 0;

                        this.lvWorkbookOwner.Items.Add(lvi);

                        //ursprüglich ausgewählt?

                        if (Wizard.CurrentEVAccess.Workbook != null)
                        {
                            // The workbook the wizard already holds takes priority; the last used
                            // ID is only checked when the wizard holds none.
                            if (Wizard.CurrentEVAccess.Workbook.ID == wb.ID)
                            {
                                lvi.Selected = true;
                                lvi.EnsureVisible();
                            }
                        }
                        else if (wb.ID == id)
                        {
                            lvi.Selected = true;
                            lvi.EnsureVisible();
                        }
                    }

                    //  Platzhalter für leere Listen erzeugen
                    if (lvWorkbookOwner.Items.Count == 0)
                    {
                        // A placeholder row is added only when this list is empty while the other
                        // list has entries.
                        var lviPlatzhalter = new ListViewItem();
                        lviPlatzhalter.Text = Resources.KeineKartenmappenVorhanden;
                        // Placeholder rows carry the tag "nomap" instead of a workbook ID.
                        lviPlatzhalter.Tag = "nomap";
                        lvWorkbookOwner.Items.Add(lviPlatzhalter);
                    }

                    // Rows are built the same way as in the owner list.
                    foreach (Workbook wb in wbAdmins)
                    {
                        ListViewItem lvi = new ListViewItem();
                        lvi.Text = wb.Title;

                        //Workbook WorkbookGroup

                        ListViewGroup group = this.lvWorkbookAdmin.Groups[wb.Category];

                        if (group == null && !String.IsNullOrEmpty(wb.Category))
                        {
                            group = new ListViewGroup(wb.Category, wb.Category);
                            lvWorkbookAdmin.Groups.Add(group);
                        }

                        lvi.Group = group;

                        //Workbook Tag

                        lvi.Tag = wb.ID;

                        //Workbook ToooltipText usw.

                        string text = wb.Description;

                        if (!String.IsNullOrEmpty(text))
                        {
                            int index = text.IndexOf('\n');

                            if (index < 0 && text.Length > 100)
                                index = 100;

                            if (index > 0)
                                text = text.Substring(0, index) + "...";
                        }
                        else
                            text = " ";

                        string ownerOrGroupname = string.Format(Properties.Resources.Persoenlich, wb.OwnerDisplayName);

                        if (wb.IsOwner && !string.IsNullOrEmpty(wb.GroupName))
                        {
                            ownerOrGroupname = wb.GroupName;
                        }
                        else if (wb.IsEditor && !string.IsNullOrEmpty(wb.EditPermissionGroupName))
                        {
                            ownerOrGroupname = wb.EditPermissionGroupName;
                        }

                        var date = wb.ModifyDate;
                        date = date.ToLocalTime();

                        string sDate = date.ToString();
                        lvi.ToolTipText = string.Format(Properties.Resources.SelectionName01Datum2,
                            wb.Title,
                            wb.Description,
                            sDate,
                            ownerOrGroupname,
                            wb.OwnerDisplayName);

                        lvi.SubItems.Add(text);
                        lvi.SubItems.Add(sDate);

                        lvi.ImageIndex = 0;

                        //ursprüglich ausgewählt?
                        if (Wizard.CurrentEVAccess.Workbook != null && Wizard.CurrentEVAccess.Workbook.ID == wb.ID)
                        {
                            // Unlike the owner list, this match is checked before the row is added
                            // and does not scroll the row into view.
                            lvi.Selected = true;
                        }

                        this.lvWorkbookAdmin.Items.Add(lvi);

                        // This check runs even when the wizard already holds a workbook;
                        // MultiSelect is off, so the last match set here stays selected.
                        if (wb.ID == id)
                        {
                            lvi.Selected = true;
                            lvi.EnsureVisible();
                        }
                    }

                    //  Platzhalter für leere Listen erzeugen
                    if (lvWorkbookAdmin.Items.Count == 0)
                    {
                        var lviPlatzhalter = new ListViewItem();
                        lviPlatzhalter.Text = Resources.KeineKartenmappenVorhanden;
                        lviPlatzhalter.Tag = "nomap";
                        lvWorkbookAdmin.Items.Add(lviPlatzhalter);
                    }
                }
                else
                {
                    // No workbooks were returned at all, so the user cannot move on from this
                    // page.
                    CanNext = false;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // In each of these cases Next is disabled and the error is shown in a message box
                // owned by the wizard window.
                TraceHelper.TraceError("Easmap.AddIn.Publish => Login fehlgeschlagen", ex, true);
                CanNext = false;
                System.Windows.Forms.MessageBox.Show(this.ParentWizard, ex.Message, Properties.Resources.AnmeldungFehlgeschlagen, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (ServerNotReachableException ex)
            {
                TraceHelper.TraceError("Easmap.AddIn.Publish => Server nicht erreichbar", ex, true);
                CanNext = false;
                MessageBox.Show(this.ParentWizard, ex.Message, Resources.ServerNichtErreichbar,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError("Easmap.AddIn.Publish => Login fehlgeschlagen", ex, true);
                CanNext = false;
                System.Windows.Forms.MessageBox.Show(this.ParentWizard, ex.Message, Resources.Fehler, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles the NextPressed event of the frmPage_02a_WorkbookSelection control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
        private void frmPage_02a_WorkbookSelection_NextPressed(object sender, CancelEventArgs e)
        {
            // select means navigation may go on; fehler marks an error the user chose to accept,
            // which suppresses the "please choose a workbook" message at the end.
            bool select = false;
            bool fehler = false;
            String id = String.Empty;

            try
            {
                // Only the list on the visible tab counts, so a selection left on the hidden tab
                // is ignored.
                if (this.lvWorkbookOwner.SelectedItems.Count > 0 && this.tabWorkbooks.SelectedTab == this.tabPageOwner)
                {
                    id = (string)this.lvWorkbookOwner.SelectedItems[0].Tag;
                }

                if (this.lvWorkbookAdmin.SelectedItems.Count > 0 && this.tabWorkbooks.SelectedTab == this.tabPageAdmin)
                {
                    id = (string)this.lvWorkbookAdmin.SelectedItems[0].Tag;
                }

                // With no selection, id stays empty, nothing is loaded, and the final check
                // cancels navigation.
                if (!string.IsNullOrEmpty(id))
                {
                    // Wenn die Kartenmappe gewechselt wurde, sofort markieren, dass keine neuen Inhalte vorliegen
                    // Wird an einer anderen Stelle geprüft und führt zu einer falschen Aufforderung zum Speichern
                    if (Management.LastUsedWorkbookID != id)
                    {
                        Wizard.CurrentEVAccess.IsWorkbookMigrated = false;
                    }
                    // Loading comes before saving the ID, so if FindSelectedWorkbook throws, the
                    // last used ID keeps its old value.
                    Wizard.CurrentEVAccess.FindSelectedWorkbook(id);
                    Management.LastUsedWorkbookID = id;
                    select = true;
                }
            }
            catch (Exception e1)
            {
                // The inner exception, when present, is checked instead of the outer one, so a
                // WebException wrapped by the loading code is still recognized.
                Exception ex = e1.InnerException != null ? e1.InnerException : e1;

                //404 not found

                if (ex is WebException && ((WebException)ex).Response != null)
                {
                    // Only WebExceptions that carry a response reach this branch. A response code
                    // other than 404, 500 or 503 leaves both flags false, so the user is asked to
                    // choose a workbook and navigation is cancelled.
                    HttpWebResponse response = (HttpWebResponse)((WebException)ex).Response;

                    // A 404 is treated as a workbook without a server file yet, and navigation
                    // goes on without asking.
                    if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        TraceHelper.TraceInformation("Serverdatei nicht gefunden => " + response.StatusDescription, (Exception)e1.InnerException);
                        //Datei nicht gefunden => OK
                        select = true;
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError
                         || response.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable)
                    {
                        //500 Interner Serverfehler
                        //503 Dienst nicht verfügbar
                        select = true;

                        // For 500 or 503, the user is asked whether to continue without data;
                        // answering No cancels navigation.
                        string messageAccess =
                            string.Format("{0}\r\n\r\n{1}",
                                Properties.Resources.WorkbookSelectionNoDataContinue,
                                ex.Message);

                        var dialogResult = System.Windows.Forms.MessageBox.Show(this.ParentWizard, messageAccess, System.Windows.Forms.Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                        if (dialogResult == DialogResult.No)
                        {
                            e.Cancel = true;

                            return;
                        }
                    }
                }
                else
                {
                    // Any other error is logged and the user is asked whether to continue.
                    // Answering Yes lets navigation go on, and fehler keeps the final message from
                    // appearing.
                    TraceHelper.TraceError(e1, true);
                    select = false;
                    fehler = true;

                    //Benutzerdefinierte Meldung bei XML-Fehlern
                    string message = e1.Message;

                    // Errors raised by System.Xml are shown with the workbook-version message
                    // instead of the raw exception text.
                    if (e1.Source == "System.Xml")
                        message = Properties.Resources.ErrWorkbookVersionFail;

                    string messageAccess =
                        string.Format("{0}\r\n\r\n{1}",
                            Properties.Resources.WorkbookSelectionNoDataContinue,
                            message);

                    var dialogResult = System.Windows.Forms.MessageBox.Show(this.ParentWizard, messageAccess, System.Windows.Forms.Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Error);

                    if (dialogResult == DialogResult.No)
                    {
                        e.Cancel = true;

                        return;
                    }
                }
            }

            //kein Fehler aufgetreten
            //aber auch keine Kartenmappe ausgewählt
            if (!fehler && !select)
            {
                // Reached when nothing was selected, or when a web error had an unhandled status
                // code.
                System.Windows.Forms.MessageBox.Show(this.ParentWizard, Properties.Resources.BitteWaehlenSieEineKartenmappeAus,
                        Properties.Resources.KartenmappeAuswaehlen, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        private void lvWorkbookOwner_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The null checks cover events raised before the page has a wizard or the wizard has
            // an access object.
            if (Wizard?.CurrentEVAccess != null)
            {
                Wizard.CurrentEVAccess.IsWorkbookMigrated = false;
            }
        }

        private void lvWorkbookAdmin_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Wizard?.CurrentEVAccess != null)
            {
                Wizard.CurrentEVAccess.IsWorkbookMigrated = false;
            }
        }

        private void lvWorkbookOwner_DoubleClick(object sender, EventArgs e)
        {
            // GoNext does not ask the page: its Next logic takes the chosen workbook first, as for Weiter.
            if (Next())
                this.ParentWizard.GoNext();
        }

        /// <summary>
        /// Same as the owner list's double-click: the wizard moves on only if Next succeeds.
        /// </summary>
        private void lvWorkbookAdmin_DoubleClick(object sender, EventArgs e)
        {
            if (Next())
                this.ParentWizard.GoNext();
        }

        #endregion Methods
    }
}
