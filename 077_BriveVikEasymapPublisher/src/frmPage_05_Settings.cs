/*
 * Implements the wizard page where the user sets a workbook's title, subtitle, HTML description,
 * category, read and edit access and preview thumbnail, and then prepares and uploads the
 * workbook. All state lives on the Management object the wizard exposes as CurrentEVAccess, which
 * the earlier pages have already filled. On activation the page builds the access combo boxes from
 * the account's permissions and groups and prefills the fields from one of three sources: a
 * package saved earlier, an existing server workbook, or the local document. Finish runs page
 * validation and then PrepareAndUpload, which saves a document copy, builds UploadWorkbook through
 * ValidateWorkbookPackageValues, prepares the package and starts the upload. Upload progress,
 * failure and completion come back through event handlers that re-enable the page and close the
 * wizard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Remoting.Contexts;
using System.Web;
using System.Windows.Forms;
using EasyView.Api.V1;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.HighDPI;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Easymap.Publisher.Args;
using BriveVik.Easymap.Publisher.Exceptions;
using BriveVik.Easymap.Publisher.Html;
using BriveVik.Easymap.Publisher.Model;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using Resources = BriveVik.Easymap.Publisher.Properties.Resources;
using ChoosePublishType = BriveVik.Easymap.Publisher.Model.ChoosePublishType;

namespace BriveVik.Easymap.Publisher
{
  /// <summary>
  /// Wizard page whose Wizard property requires the parent wizard to be a frmWizard; each handler
  /// reads and writes the shared Management object through Wizard.CurrentEVAccess.
  /// </summary>
  public class frmPage_05_Settings : WizardPageWithHelp
  {
    /// <summary>
    /// Created once in the constructor and handed the current wizard on every activation, so the
    /// login drop-down always refers to the live credentials.
    /// </summary>
    private ToolStripLoginControl loginControl;
    private UploadFileStatusChanged uploadDelegate;

    private const string mapsBingMaps = "Microsoft Bing Maps";
    private const string mapsOSM = "Open Street Maps (OSM)";
    private const string mapsLTOSM = "LT TileServer";
    private const string mapsBasemapAT = "Basemap.at";

    private string mapsNone = Resources.Keine;
    private TileProviderModel mapsNoneProvider = new TileProviderModel() { Description = Resources.Keine, Key = "none" };

    /// <summary>
    /// The three fixed access entries are matched by their display text. Later code uses that text
    /// to decide PublicAccess and PublicList, so a customer group with the same text would be read
    /// as the fixed entry.
    /// </summary>
    private string publishOnlyForMe = Resources.MichPersoenlich;
    private string publishAccess = Resources.AlleMitLinkNichtPasswortgeschuetzt;
    private string publishList = Resources.InOeffentlicherListeNichtPasswortgeschuetzt;

    /// <summary>
    /// Separator placed before the public entries in the read-access combo box.
    /// ValidateGroupSelection rejects it as a group. If it is selected, the package gets neither a
    /// group nor public access.
    /// </summary>
    private const string dummyLine = "---------------------------------------------------";

    /// <summary>
    /// Static, so every page instance shares these fields. DoUploadWithUI overwrites them on each
    /// call so that the handlers can later unsubscribe themselves from the upload events.
    /// </summary>
    private static EventHandler<UploadFailedEventArgs> onUploadFileFailed;
    private static EventHandler<UploadFinishedEventArgs> onUploadFinished;

    /// <summary>
    /// -1 means no percentage has been logged yet. The upload callbacks reset it to -1, so the
    /// first progress report of the next upload, even 0, is traced.
    /// </summary>
    private int lastPercent = -1;

    /// <summary>
    /// Signature matches CurrentEVAccess_UploadFileStatusChanged so the handler can be held in
    /// uploadDelegate.
    /// </summary>
    private delegate void UploadFileStatusChanged(object sender, UploadFileStatusChangedEventArgs e);

    /// <summary>
    /// InitializeComponent must run first because the following lines use designer-created buttons
    /// and the error provider.
    /// </summary>
    public frmPage_05_Settings()
    {
      InitializeComponent();
      uploadDelegate = CurrentEVAccess_UploadFileStatusChanged;
      loginControl = AssignLoginControl(this.btnLoginControl);
      // Scale factor for the current DPI. At 1.5 the 20x20 icons below are rendered at 30x30.
      var autoscale = this.GetAutoScaleFactor();

      // One bitmap is rendered in the page's back colour and shared by all three info buttons.
      Image bmp = global::BriveVik.Common.Resources.Info.ToXamlBitmap("settingsInfo", new Size(20, 20).Scale(autoscale), this.BackColor);
      btnUsersOfGroupEdit.Image = bmp;
      btnUsersOfGroupRead.Image = bmp;
      btnWbOfCategory.Image = bmp;

      Icon icon = Resources.Fehlermeldung_Angaben.ToXamlIcon("Fehlermeldung_Angaben", new Size(20, 20).Scale(autoscale), this.BackColor);
      errorProvider.Icon = icon;
    }

    /// <summary>
    /// Hidden shortcut: Ctrl+E sets the static SkipWorkbookSizeCheck flag on Management and beeps
    /// to confirm. The flag is never cleared here, so it stays set for the rest of the process.
    /// </summary>
    private void FrmPage_05_Settings_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      if (e.Control && e.KeyCode == Keys.E)
      {
        Management.SkipWorkbookSizeCheck = true;
        MessageBeep.Beep(MessageBoxIcon.Hand);
      }
    }

    /// <summary>
    /// Puts a login control inside a ToolStripControlHost in the given drop-down button. Static, so
    /// other pages can reuse it. It returns the control so the caller can assign the wizard.
    /// </summary>
    public static ToolStripLoginControl AssignLoginControl(ToolStripDropDownButton tsDropDownButton)
    {
      ToolStripLoginControl tsLoginControl = new ToolStripLoginControl();
      ToolStripControlHost tsLoginControlHost = new ToolStripControlHost(tsLoginControl);
      tsLoginControlHost.Dock = DockStyle.Fill;
      // Runs on each opening: the drop-down gets the control's back colour, loses its margins,
      // turns off auto-size and becomes 15 pixels wider than the control, and the profile content
      // is refreshed before display.
      tsDropDownButton.DropDownOpening += new EventHandler((sender, e) =>
      {
        ((ToolStripDropDownMenu)((ToolStripDropDownButton)sender).DropDown).BackColor = tsLoginControl.BackColor;
        ((ToolStripDropDownMenu)((ToolStripDropDownButton)sender).DropDown).AutoSize = false;
        ((ToolStripDropDownMenu)((ToolStripDropDownButton)sender).DropDown).ShowImageMargin = false;
        ((ToolStripDropDownMenu)((ToolStripDropDownButton)sender).DropDown).ShowCheckMargin = false;
        ((ToolStripDropDownMenu)((ToolStripDropDownButton)sender).DropDown).Size = new Size(tsLoginControl.Width + 15, ((ToolStripDropDownMenu)((ToolStripDropDownButton)sender).DropDown).Height);
        tsLoginControl.SetUserProfileContent();
      });
      tsDropDownButton.DropDownItems.Add(tsLoginControlHost);
      // Host width is the smaller of the two widths and host height the larger. For a 300x200
      // control in a 320x25 host the result is 300x200.
      tsLoginControlHost.Size = new Size(Math.Min(tsLoginControl.Width, tsLoginControlHost.Width), Math.Max(tsLoginControl.Height, tsLoginControlHost.Height));
      tsLoginControlHost.Invalidate();

      return tsLoginControl;
    }
    
    /// <summary>
    /// Throws InvalidCastException if the page is hosted by another wizard type.
    /// </summary>
    public frmWizard Wizard
    {
      get
      {
        return (frmWizard)base.ParentWizard;
      }
    }

    /// <summary>
    /// Rebuilds the page each time it is shown. Order matters: surrogates are prepared before the
    /// preview reads them, and the combo items must exist before DefineReadableUserRights and
    /// DefineWriteableUserRights look up indexes.
    /// </summary>
    private void frmPage_05_Settings_PageActivating(object sender, EventArgs e)
    {
      // PageDeactivating hides this bottom button again, so it is visible only while this page is
      // active.
      Wizard.SetBottomControlVisibleState("buttonTreeview", true);

      ((Control)Wizard).PreviewKeyDown -= FrmPage_05_Settings_PreviewKeyDown;
      ((Control)Wizard).PreviewKeyDown += FrmPage_05_Settings_PreviewKeyDown;
      // The login drop-down shows the signed-in user's name and email.
      this.btnLoginControl.Text = Wizard.CurrentEVAccess.Credentials.UserProfile.DisplayNameEmail;
      loginControl.Wizard = this.Wizard;

      // Must run before GeneratePreview, which reads CurrentWbInfoModel.
      PrepareSurrogates();

      // Next is enabled only in debug mode, where it prepares the package without uploading it.
      // Finish is the normal path.
      CanNext = Management.IsDebugMode;
      CanFinish = true;

      // The publishOnlyForMe entry is added once and stays at index 0 of both combos, because the
      // removal loops below stop at index 1.
      if (!cbReadableUserRights.Items.Contains(publishOnlyForMe))
      {
        cbReadableUserRights.Items.Add(publishOnlyForMe);
      }
      if (!cbWriteableUserRights.Items.Contains(publishOnlyForMe))
      {
        cbWriteableUserRights.Items.Add(publishOnlyForMe);
      }
      // The group-member and category-workbook info buttons are shown only to group
      // administrators.
      if (Wizard.CurrentEVAccess.Credentials.Permission.UserPermission != (int)LifeLevel.GroupAdmin)
      {
        btnUsersOfGroupEdit.Visible = false;
        btnUsersOfGroupRead.Visible = false;
        btnWbOfCategory.Visible = false;
      }
      // Removes every item after index 0, from the end so the indexes stay valid. Groups and
      // public entries can then be re-added on each activation without duplicates.
      for (int i = cbReadableUserRights.Items.Count-1; i >= 1; i--)
      {
        cbReadableUserRights.Items.RemoveAt(i);
      }
      for (int i = cbWriteableUserRights.Items.Count - 1; i >= 1; i--)
      {
        cbWriteableUserRights.Items.RemoveAt(i);
      }
      // Both combos get the same customer group list, placed after the fixed first entry.
      if (Wizard.CurrentEVAccess.CustomerGroups.Count > 0)
      {
        cbReadableUserRights.Items.AddRange(Wizard.CurrentEVAccess.CustomerGroups.ToArray());
        cbWriteableUserRights.Items.AddRange(Wizard.CurrentEVAccess.CustomerGroups.ToArray());
      }
      // The separator is added only once, even when both public permissions apply. When both are
      // allowed, publishList comes before publishAccess.
      if (Wizard.CurrentEVAccess.Credentials.Permission.AllowWorkbookPublicList)
      {
        if (!cbReadableUserRights.Items.Contains(dummyLine))
        {
          cbReadableUserRights.Items.Add(dummyLine);
        }
        if (!cbReadableUserRights.Items.Contains(publishList))
        {
          cbReadableUserRights.Items.Add(publishList);
        }
      }
      if (Wizard.CurrentEVAccess.Credentials.Permission.AllowWorkbookPublicAccess)
      {
        if (!cbReadableUserRights.Items.Contains(dummyLine))
        {
          cbReadableUserRights.Items.Add(dummyLine);
        }
        if (!cbReadableUserRights.Items.Contains(publishAccess))
        {
          cbReadableUserRights.Items.Add(publishAccess);
        }
      }

      // Restores the "launch after upload" choice stored with the credentials.
      chkLauchAfterUpload.Checked = Wizard.CurrentEVAccess.Credentials.OpenInBrowser;

      // Categories are fetched when the list is null or empty. The AddRange below requires
      // UserCategories to be non-null afterwards.
      if (Wizard.CurrentEVAccess.UserCategories == null)
      {
        Wizard.CurrentEVAccess.GetUserCategories();
      }
      else if (Wizard.CurrentEVAccess.UserCategories.Count == 0)
      {
        Wizard.CurrentEVAccess.GetUserCategories();
      }

      cbCategories.Items.Clear();
      cbCategories.Items.AddRange(Wizard.CurrentEVAccess.UserCategories.ToArray());
      cbCategories.SelectedItem = Resources.Weitere;

      // Prefill order: a package saved when the user went Back has priority. Otherwise Replace and
      // Copy take the existing server workbook, and New takes the local document's properties.
      // Server texts are HTML-decoded before editing.
      if (Wizard.CurrentEVAccess.UploadWorkbook == null)
      {
        if (Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Replace || Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Copy)
        {
          txtTitle.Text = HttpUtility.HtmlDecode(Wizard.CurrentEVAccess.Workbook.Title);
          txtSubtitle.Text = HttpUtility.HtmlDecode(Wizard.CurrentEVAccess.Workbook.Subtitle);
          txtDescription.Text = HttpUtility.HtmlDecode(Wizard.CurrentEVAccess.Workbook.Description);

          DefineReadableUserRights();
          DefineWriteableUserRights();

          cbCategories.Text = Wizard.CurrentEVAccess.Workbook.Category;
          ValidatePage(false);
        }
        else
        {
          // New workbook: the document's DocTitle overrides its Title when present, DocComments
          // becomes the description, and DocCategory overrides the default category only when
          // present.
          string title = Wizard.CurrentEVAccess.Document.Title;
          string descr = "";
          if (!String.IsNullOrEmpty(Wizard.CurrentEVAccess.Document.DocTitle))
          {
            title = Wizard.CurrentEVAccess.Document.DocTitle;
          }
          if (!String.IsNullOrEmpty(Wizard.CurrentEVAccess.Document.DocComments))
          {
            descr = Wizard.CurrentEVAccess.Document.DocComments;
          }
          if (!String.IsNullOrEmpty(Wizard.CurrentEVAccess.Document.DocCategory))
          {
            cbCategories.Text = Wizard.CurrentEVAccess.Document.DocCategory;
          }

          txtTitle.Text = title;
          txtSubtitle.Text = "";
          txtDescription.Text = descr;
          
          // Index 0 is publishOnlyForMe in both combos, so a new workbook starts private.
          cbReadableUserRights.SelectedIndex = 0;
          cbWriteableUserRights.SelectedIndex = 0;
        }
      }
      else
      {
        txtTitle.Text = HttpUtility.HtmlDecode(Wizard.CurrentEVAccess.UploadWorkbook.Title);
        txtSubtitle.Text = HttpUtility.HtmlDecode(Wizard.CurrentEVAccess.UploadWorkbook.Subtitle);
        txtDescription.Text = HttpUtility.HtmlDecode(Wizard.CurrentEVAccess.UploadWorkbook.Description);

        cbCategories.Text = Wizard.CurrentEVAccess.UploadWorkbook.Category;

        DefineReadableUserRights();
        DefineWriteableUserRights();
      }
      // Runs last so the thumbnail list reflects the surrogates prepared above.
      GeneratePreview();
    }

    /// <summary>
    /// Runs under a please-wait dialog. It checks quotas and builds the surrogate model only once,
    /// while CurrentWbInfoModel is null. For Replace or Copy of a server workbook that has workbook
    /// info and is not yet migrated, it moves the older definitions into that model and loads each
    /// view's title logo.
    /// </summary>
    private void PrepareSurrogates()
    {
      using (PleaseWait waitDlg = new PleaseWait(ParentWizard))
      {
        Wizard.CurrentEVAccess.CheckWorkbookQuotas();

        if (Wizard.CurrentEVAccess.CurrentWbInfoModel == null)
        {
          string copyright = "";
          if (Wizard.CurrentEVAccess.Workbook != null)
          {
            copyright = Wizard.CurrentEVAccess.Workbook.Copyright;
          }
          WorkbookInfoModel wbInfo = Wizard.CurrentEVAccess.SurrogateSettings.GenerateSurrogates(Wizard.CurrentEVAccess.Document, Wizard.CurrentEVAccess, HttpUtility.HtmlDecode(copyright));
          Wizard.CurrentEVAccess.CurrentWbInfoModel = wbInfo;
          // A cloned backup is stored next to the working model at the moment it is generated.
          Wizard.CurrentEVAccess.CurrentWbInfoModelBackUp = Wizard.CurrentEVAccess.SurrogateSettings.CloneSurrogates(wbInfo);
        }

        if (Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Replace || Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Copy)
        {
          if (Wizard.CurrentEVAccess.WorkbookEntry != null && Wizard.CurrentEVAccess.WorkbookEntry.WorkbookInfo != null)
          {
            //if the older definition filename xml-file is still in place
            //migrate all surrogates to new XML-definition-file
            if (!Wizard.CurrentEVAccess.IsWorkbookMigrated)
            {
              Wizard.CurrentEVAccess.SurrogateSettings.MigrateWorkbookInfoXML(Wizard.CurrentEVAccess.CurrentWbInfoModel, Wizard.CurrentEVAccess.WorkbookEntry.WorkbookInfo);
              // Set right after migration, so later activations of the page skip both the
              // migration and the logo loading.
              Wizard.CurrentEVAccess.IsWorkbookMigrated = true;

              //load all title logos from EV server into the viewmodels
              var viewModels = Wizard.CurrentEVAccess.CurrentWbInfoModel.Childs.Cast<ViewModel>();
              foreach (var vm in viewModels)
              {
                if (!String.IsNullOrEmpty(vm.LogoMigrated))
                {
                  Drawing.IImage bmp = Wizard.CurrentEVAccess.LoadViewTitleLogo(vm.LogoMigrated);
                  // A null result leaves the view's current LogoImage unchanged.
                  if (bmp != null)
                  {
                    vm.LogoImage = bmp;
                  }
                }
              }

              // Leaving early inside the using block still disposes the please-wait dialog.
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// Next path. Validates the page and builds the upload package; if the values are invalid,
    /// navigation is cancelled and the buttons return to their normal state. Only in debug mode
    /// does it go on to prepare the package without uploading it. Exceptions are shown in an error
    /// dialog and not rethrown.
    /// </summary>
    private void frmPage_05_Settings_NextPressed(object sender, CancelEventArgs e)
    {
      bool isValidPage = ValidatePage(true);
      if (!isValidPage)
      {
        e.Cancel = true;
        return;
      }
      
      try
      {
        bool valid = ValidateWorkbookPackageValues();
        if (!valid)
        {
          e.Cancel = true;
          CanBack = true;
          CanFinish = true;
          CanNext = Management.IsDebugMode;
          CanCancel = true;
          return;
        }

        if (Management.IsDebugMode)
        {
          // PrepareAndUpload runs ValidateWorkbookPackageValues again after saving the document
          // copy, so the package is rebuilt at that point.
          PrepareAndUpload(e, false);
        }
      }
      catch (Exception ex)
      {
        TraceHelper.DisplayError(this.ToIWindow(), ex, true);
      }
    }
    
    /// <summary>
    /// Finish path. The event is always cancelled so the wizard stays open. Closing happens
    /// explicitly in the upload callbacks set up by PrepareAndUpload.
    /// </summary>
    private void frmPage_05_Settings_FinishPressed(object sender, CancelEventArgs e)
    {
      e.Cancel = true;

      bool isValidPage = ValidatePage(true);
      if (!isValidPage)
      {
        return;
      }

      try
      {
        PrepareAndUpload(e, true);
      }
      catch (Exception ex)
      {
        TraceHelper.DisplayError(this.ToIWindow(), ex, true);
      }
    }

    /// <summary>
    /// Requires a non-empty title, marking or clearing the error icon on txtTitle. It then checks
    /// the surrogate model against limits: the two handled exception types cancel validation and
    /// show their message. Any other exception from IsValidWorkbookInfoModel propagates to the
    /// caller.
    /// </summary>
    private void frmPage_05_Settings_ValidatingPage(object sender, CancelEventArgs e)
    {
      bool isValidPage = true;

      if (String.IsNullOrEmpty(txtTitle.Text))
      {
        isValidPage = false;
        errorProvider.SetError(txtTitle, Resources.BitteGebenSieEineBezeichnungFuerDieKartenmappeAn);
      }
      else
      {
        errorProvider.SetError(txtTitle, "");
      }

      e.Cancel = !isValidPage;

      try
      {
        Wizard.CurrentEVAccess.SurrogateSettings.IsValidWorkbookInfoModel(Wizard.CurrentEVAccess.CurrentWbInfoModel);
      }
      catch (NoMapsAvailableException ex)
      {
        e.Cancel = true;
        MessageBox.Show(this, ex.Message, Resources.LimitsUeberschritten, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      catch (ReportsAndClipMapsAvailableException ex)
      {
        e.Cancel = true;
        MessageBox.Show(this, ex.Message, Resources.LimitsUeberschritten, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

    }
    /// <summary>
    /// Saves the launch choice to the credentials and copies the raw field texts into
    /// WorkbookSettings, including fixed access entries such as publishOnlyForMe, before the page
    /// is left.
    /// </summary>
    private void frmPage_05_Settings_PageDeactivating(object sender, EventArgs e)
    {
      Wizard.CurrentEVAccess.Credentials.OpenInBrowser = chkLauchAfterUpload.Checked;
      Wizard.CurrentEVAccess.SaveCredentials();

      Wizard.CurrentEVAccess.WorkbookSettings.Category = cbCategories.Text;
      Wizard.CurrentEVAccess.WorkbookSettings.Description = txtDescription.Text;
      Wizard.CurrentEVAccess.WorkbookSettings.Title = txtTitle.Text;
      Wizard.CurrentEVAccess.WorkbookSettings.Subtitle = txtSubtitle.Text;
      
      Wizard.CurrentEVAccess.WorkbookSettings.GroupRead = cbReadableUserRights.Text;
      Wizard.CurrentEVAccess.WorkbookSettings.GroupWrite = cbWriteableUserRights.Text;

      Wizard.SetBottomControlVisibleState("buttonTreeview", false);
    }

    /// <summary>
    /// Rebuilds the thumbnail choices and preview image. Candidates are the views marked for upload
    /// plus the print-area layers. It then tries to load a stored thumbnail; if none loads, it
    /// renders one from the document, or uses the report placeholder image when active reports
    /// exist.
    /// </summary>
    private void GeneratePreview()
    {
      Wizard.CurrentEVAccess.ThumbnailSettings.HasReportElements = Wizard.CurrentEVAccess.SurrogateSettings.HasActiveReports(Wizard.CurrentEVAccess.CurrentWbInfoModel);

      // Each call writes to a new temp PNG named with a fresh GUID, so earlier preview files are
      // never overwritten.
      string tmpFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".png");

      var geoAreas = Wizard.CurrentEVAccess.Document.NodeManager.FindByType<GeographicArea>(false);

      // The `as` cast yields null for any master that is not a WindowlessComponent, and that null
      // is still passed on to SetThumbnails.
      var mapSurrogates = Wizard.CurrentEVAccess.CurrentWbInfoModel.FindByType<ViewModel>().Where(m => m.Upload == true).Select(m => m.Master as WindowlessComponent);
      var reportSurrogates = Wizard.CurrentEVAccess.CurrentWbInfoModel.FindByType<NotSupportedLayerModel>().Where(p => p.IsPrintArea).Select(m => m.Master as WindowlessComponent);
      var bothSurrogates = mapSurrogates.Concat(reportSurrogates);
      Wizard.CurrentEVAccess.ThumbnailSettings.SetThumbnails(bothSurrogates);
      //apply autoscale
      var autoscale = HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);
      // Thumbnail height is 200 pixels scaled by the screen factor. At 1.25 it becomes 250.
      Wizard.CurrentEVAccess.ThumbnailSettings.ImageHeight = (int)(200 * autoscale.Height);
      Wizard.CurrentEVAccess.ThumbnailSettings.Filename = tmpFile;
      bool bThumbnailLoaded = Wizard.CurrentEVAccess.LoadThumbnail();
      // Read right after LoadThumbnail so the stored selection can be restored once the combo is
      // rebound.
      int index = Wizard.CurrentEVAccess.ThumbnailSettings.CurrentIndex;

      //set default thumbnail
      if (!Wizard.CurrentEVAccess.ThumbnailSettings.HasReportElements)
      {
        if (!bThumbnailLoaded)
        {
          Wizard.CurrentEVAccess.ThumbnailSettings.GenerateImage(Wizard.CurrentEVAccess.Document, false);
        }
      }
      else
      {
        if (!bThumbnailLoaded)
        {
          Wizard.CurrentEVAccess.ThumbnailSettings.CurrentImage = Resources.report_thumbnail.FromGDI();
        }
      }

      cbThumbnails.DisplayMember = "Caption";
      cbThumbnails.ValueMember = "Name";
      // Binding the data source can raise SelectedValueChanged. The handler's index check keeps
      // the current image from being re-rendered needlessly.
      cbThumbnails.DataSource = Wizard.CurrentEVAccess.ThumbnailSettings.Thumbnails;

      // Only a loaded thumbnail restores its saved index; otherwise the combo keeps whatever
      // selection binding gave it.
      if(bThumbnailLoaded)
        cbThumbnails.SelectedIndex = index;

      pbPreview.Image = Wizard.CurrentEVAccess.ThumbnailSettings.CurrentImage.ToGDI();

    }

    /// <summary>
    /// Renders the chosen thumbnail. It ignores a null selection, which can occur while the list is
    /// rebound, and ignores an index equal to CurrentIndex. Otherwise it stores the new index
    /// before calling ShowNextMap and then shows CurrentImage.
    /// </summary>
    private void cbThumbnails_SelectedValueChanged(object sender, EventArgs e)
    {
      if (cbThumbnails.SelectedItem == null)
      {
        return;
      }

      if (Wizard.CurrentEVAccess.ThumbnailSettings.CurrentIndex == cbThumbnails.SelectedIndex)
      {
        return;
      }

      Wizard.CurrentEVAccess.ThumbnailSettings.CurrentIndex = cbThumbnails.SelectedIndex;
      Wizard.CurrentEVAccess.ThumbnailSettings.ShowNextMap(Wizard.CurrentEVAccess.Document);
      pbPreview.Image = Wizard.CurrentEVAccess.ThumbnailSettings.CurrentImage.ToGDI();
    }

    /// <summary>
    /// Chooses the read-access entry by precedence: publishList when allowed and flagged, then
    /// publishAccess when allowed and flagged, then the existing workbook's group, else index 0.
    /// New mode reads the flags from UploadWorkbook; Replace and Copy read them from Workbook.
    /// Example: both permissions allowed and the workbook has PublicList and PublicAccess set, so
    /// publishList is selected.
    /// </summary>
    private void DefineReadableUserRights()
    {
      int comboIndex = -1;

      if (Wizard.CurrentEVAccess.Credentials.Permission.AllowWorkbookPublicList)
      {
        if (Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.New)
        {
          if (Wizard.CurrentEVAccess.UploadWorkbook.PublicList)
          {
            // IndexOf finds the entry because PageActivating adds publishList whenever
            // AllowWorkbookPublicList is true.
            comboIndex = cbReadableUserRights.Items.IndexOf(publishList);
            cbReadableUserRights.SelectedIndex = comboIndex;
            return;
          }
        }
        else if (Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Replace || Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Copy)
        {
          if (Wizard.CurrentEVAccess.Workbook.PublicList)
          {
            comboIndex = cbReadableUserRights.Items.IndexOf(publishList);
            cbReadableUserRights.SelectedIndex = comboIndex;
            return;
          }
        }
      }
      if (Wizard.CurrentEVAccess.Credentials.Permission.AllowWorkbookPublicAccess)
      {
        if (Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.New)
        {
          if (Wizard.CurrentEVAccess.UploadWorkbook.PublicAccess)
          {
            comboIndex = cbReadableUserRights.Items.IndexOf(publishAccess);
            cbReadableUserRights.SelectedIndex = comboIndex;
            return;
          }
        }
        else if (Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Replace || Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Copy)
        {
          if (Wizard.CurrentEVAccess.Workbook.PublicAccess)
          {
            comboIndex = cbReadableUserRights.Items.IndexOf(publishAccess);
            cbReadableUserRights.SelectedIndex = comboIndex;
            return;
          }
        }
      }
      // Reached only when no public entry was selected. A group name not present in the combo
      // gives -1 and falls back to index 0 below.
      if(comboIndex < 0)
      {
        if (Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Replace || Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Copy)
        {
          if (!String.IsNullOrEmpty(Wizard.CurrentEVAccess.Workbook.GroupName))
          {
            comboIndex = cbReadableUserRights.Items.IndexOf(Wizard.CurrentEVAccess.Workbook.GroupName);
          }
        }
      }
      if (comboIndex < 0)
      {
        comboIndex = 0;
      }
      cbReadableUserRights.SelectedIndex = comboIndex;
    }
    
    /// <summary>
    /// Edit access comes only from an existing workbook's EditPermissionGroupName in Replace or
    /// Copy mode. In every other case, or when that group is not listed, index 0 (publishOnlyForMe)
    /// is selected.
    /// </summary>
    private void DefineWriteableUserRights()
    {
      int comboIndex = -1;

      if (comboIndex < 0)
      {
        if (Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Replace || Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Copy)
        {
          if (!String.IsNullOrEmpty(Wizard.CurrentEVAccess.Workbook.EditPermissionGroupName))
          {
            comboIndex = cbWriteableUserRights.Items.IndexOf(Wizard.CurrentEVAccess.Workbook.EditPermissionGroupName);
          }
        }
      }
      if (comboIndex < 0)
      {
        comboIndex = 0;
      }
      cbWriteableUserRights.SelectedIndex = comboIndex;
    }

    /// <summary>
    /// Runs the whole publish sequence. It resolves name conflicts, checks the workbook limit,
    /// disables navigation, saves a document copy, rebuilds and validates the package, and prepares
    /// it. It stops there when doUpload is false; otherwise it starts the upload and leaves
    /// re-enabling and closing to the callbacks. Every early return that stops the publish sets
    /// e.Cancel.
    /// </summary>
    private void PrepareAndUpload(CancelEventArgs e, bool doUpload)
    {
      // Only Replace passes the current catalog ID, so the name check can exclude the workbook
      // being replaced.
      Guid? wbUID = null;
      if (Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Replace)
      {
        wbUID = Wizard.CurrentEVAccess.WorkbookEntry.CatalogEntry.ID;
      }
      Model.Workbook existingWorkbook = Wizard.CurrentEVAccess.CheckExistWorkbookName(txtTitle.Text, cbCategories.Text, wbUID);
      if (existingWorkbook != null)
      {
        string msg = String.Format(Resources.HinweisNameKartenmappeBereitsVorhandenSimpleModel, txtTitle.Text, cbCategories.Text);
        DialogResult result = MessageBox.Show(Wizard, msg, Resources.Warnung, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        // Yes turns the publish into a replacement of the workbook with the same title in the same
        // category; No cancels and keeps the user on the page.
        if (result == DialogResult.Yes)
        {
          Wizard.CurrentEVAccess.PublishMode = ChoosePublishType.PublishMode.Replace;
          Wizard.CurrentEVAccess.Workbook = existingWorkbook;
        }
        else if (result == DialogResult.No)
        {
          e.Cancel = true;
          return;
        }
      }
      else
      {
        // The workbook-count limit applies only when a new server workbook would be created;
        // Replace, including a Replace chosen in the dialog above, skips it.
        if (Wizard.CurrentEVAccess.PublishMode != ChoosePublishType.PublishMode.Replace && Wizard.CurrentEVAccess.Credentials.Permission.IsMaxWorkbooks)
        {
          MessageBox.Show(Wizard, Resources.DieMaximaleAnzahlVonFreigegebenenKartenmappenIstErreicht, Resources.MaxAnzahlKartenmappenErreichtTitel, MessageBoxButtons.OK, MessageBoxIcon.Error);
          e.Cancel = true; //disallow to finish wizard
          CanFinish = false;
          CanNext = false;
          return;
        }
      }

      // From here the page and all wizard buttons stay disabled until a callback or an early
      // return re-enables them.
      CanFinish = false;
      CanNext = false;
      CanBack = false;
      CanCancel = false;
      Enabled = false;

      // Handles a failed document save: the page is re-enabled and only Cancel stays active. An
      // inner exception whose type name is DocumentNotValidException closes the wizard instead of
      // showing the error.
      Action<Exception> onSaveOrPrepareFailed = delegate (Exception ex)
      {
        e.Cancel = true;
        CanNext = false;
        CanFinish = false;
        CanCancel = true;
        Enabled = true;
        if (ex.InnerException == null || ex.InnerException.GetType().Name != "DocumentNotValidException")
        {
          TraceHelper.DisplayError(this.ToIWindow(), ex, Resources.DieKartenmappeKonnteNichtVorbereitetWerden, displayStackTrace: true);
        }
        else
        {
          ParentWizard.Close();
        }
      };

      using (PleaseWait waitDlg = new PleaseWait(ParentWizard, Resources.KartenmappeWirdVorbereitet))
      {
        bool saveSuccess = DoSaveDocumentCopy(Wizard.CurrentEVAccess, onSaveOrPrepareFailed);
        if (!saveSuccess)
        {
          return;
        }

        bool valid = ValidateWorkbookPackageValues();
        if (!valid)
        {
          e.Cancel = true;
          CanBack = true;
          CanFinish = true;
          CanNext = Management.IsDebugMode;
          CanCancel = true;
          Enabled = true;
          return;
        }

        Action onPreparePackageSuccess = delegate ()
        {
          Enabled = true;
        };

        // Receives null when PreparePackage returned false without throwing. It disposes the
        // please-wait dialog first so the error dialog is not shown under it.
        Action<Exception> onPreparePackageFailed = delegate (Exception ex)
        {
          e.Cancel = true;
          ShowCancel = true;
          CanCancel = true;
          CanBack = true;
          CanFinish = true;
          CanNext = false;
          Enabled = true;

          if (waitDlg != null)
          {
            waitDlg.Dispose();
          }

          TraceHelper.DisplayError(this.ToIWindow(), ex, Resources.DieKartenmappeKonnteNichtVorbereitetWerden, displayStackTrace: true, addExceptionMessage: true);
        };

        // Either callback has already run by the time this returns false, but the page and the
        // event result are set again here.
        bool success = DoPreparePackageWithUI(Wizard, Wizard.CurrentEVAccess, onPreparePackageSuccess, onPreparePackageFailed);
        if (!success)
        {
          Enabled = true;
          e.Cancel = true;
          return;
        }
      }
        
      // Debug Next path: preparation is done, and clearing Cancel lets the wizard move to the next
      // page.
      if (!doUpload)
      {
        e.Cancel = false;
        this.Enabled = true;
        return;
      }
        
      // Not in a using block because the upload ends through the callbacks below, which dispose
      // it. Setting it to null lets a second callback call skip the dispose; the failure handler
      // can run twice.
      PleaseWait waitDlg2 = new PleaseWait(ParentWizard, Resources.KartenmappeWirdHochgeladen);
      // Called on completion with the cancel flag. A cancelled upload keeps the wizard open with
      // only Cancel available; a finished one closes the wizard with OK.
      Action<bool> onWorkbookUploadFinished = new Action<bool>(delegate (bool isCanceled)
      {
        Enabled = true;
        if (waitDlg2 != null)
        {
          waitDlg2.Dispose();
          waitDlg2 = null;
        }
        CanCancel = true;
        lastPercent = -1;
        if (isCanceled)
        {
          e.Cancel = true;
          ShowCancel = true;
          CanBack = false;
          CanNext = false;
        }
        else
        {
          e.Cancel = false;
          Wizard.DialogResult = DialogResult.OK;
          Wizard.Close();
        }
      });

      // The bool chooses between only resetting the UI (false) and also closing the wizard with
      // Cancel (true), after the error has been shown.
      Action<Exception, bool> onWorkbookUploadFailed = delegate (Exception ex, bool closeWizard)
      {
        Enabled = true;
        if (waitDlg2 != null)
        {
          waitDlg2.Dispose();
          waitDlg2 = null;
        }
        e.Cancel = true;
        ShowCancel = true;
        CanCancel = true;
        CanBack = false;
        CanFinish = false;
        CanNext = false;
        lastPercent = -1;
        if (closeWizard)
        {
          Wizard.DialogResult = DialogResult.Cancel;
          Wizard.Close();
        }
      };

      DoUploadWithUI(ParentWizard, Wizard.CurrentEVAccess, onWorkbookUploadFailed, onWorkbookUploadFinished);
    }

    /// <summary>
    /// Progress callback. It turns on the progress display and sets the percentage, but traces only
    /// when the value changes; reports of 10, 10 and 20 give two trace lines. A user cancel request
    /// calls CancelAsync once on the sending LTWebClient, guarded by cancelled. The flag clears
    /// once no cancel is pending.
    /// </summary>
    private void CurrentEVAccess_UploadFileStatusChanged(object sender, UploadFileStatusChangedEventArgs e)
    {
      Progress.ShowProgress = true;
      Progress.ShowCancel = true;
      Progress.SetPercentReady(e.Percentage);

      if (lastPercent != e.Percentage)
      {
        TraceHelper.TraceInformation("UploadProgress changed: " + e.Percentage.ToString());
      }
      lastPercent = e.Percentage;

      if (Progress.CancelRequested && !cancelled)
      {
        cancelled = true;
        // The cast throws InvalidCastException if any other sender raises this event.
        var ltWebClient = (LTWebClient)sender;
        ltWebClient.CancelAsync();
      }
      else if (!Progress.CancelRequested)
      {
        cancelled = false;
      }
    }

    /// <summary>
    /// Stays true after CancelAsync until Progress reports no pending cancel request, so a repeated
    /// request does not cancel twice.
    /// </summary>
    private bool cancelled = false;

    /// <summary>
    /// When going Back with a saved package, it compares title, subtitle and description after
    /// trimming and lowercasing, so "Map " and "map" count as equal. It also checks whether public
    /// or non-public was switched. On a change it asks whether to keep the edits; Yes validates and
    /// stores a new package, and failed validation blocks going back.
    /// </summary>
    private void frmPage_05_Settings_BackPressed(object sender, CancelEventArgs e)
    {
      if (Wizard.CurrentEVAccess.UploadWorkbook != null)
      {
        bool changed = false;
        if(txtTitle.Text.ToLowerInvariant().Trim() != Wizard.CurrentEVAccess.UploadWorkbook.Title.ToLowerInvariant().Trim())
        {
          changed = true;
        }
        if (txtSubtitle.Text.ToLowerInvariant().Trim() != Wizard.CurrentEVAccess.UploadWorkbook.Subtitle.ToLowerInvariant().Trim())
        {
          changed = true;
        }
        if (txtDescription.Text.ToLowerInvariant().Trim() != Wizard.CurrentEVAccess.UploadWorkbook.Description.ToLowerInvariant().Trim())
        {
          changed = true;
        }
        // Either publishAccess or publishList counts as public here, and is compared only with the
        // saved PublicAccess flag.
        if(((cbReadableUserRights.Text == publishAccess || cbReadableUserRights.Text == publishList) ? 1 : 0) != (Wizard.CurrentEVAccess.UploadWorkbook.PublicAccess ? 1 : 0))
        {
          changed = true;
        }

        if (changed)
        {
          DialogResult result = MessageBox.Show(ParentWizard, Resources.WollenSieDieAenderungenTemporaerSpeichern, Resources.Speichern, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
          if (result == DialogResult.Yes)
          {
            bool valid = ValidatePage(false);
            e.Cancel = !valid;

            if (valid)
            {
              Wizard.CurrentEVAccess.UploadWorkbook = new WorkbookPackage
              {
                Description = this.txtDescription.Text,
                Title = this.txtTitle.Text,
                Subtitle = this.txtSubtitle.Text,
                Category = this.cbCategories.Text,
                Copyright = "",
                LocalPath = Wizard.CurrentEVAccess.Document.Filename,
                Mode = Wizard.CurrentEVAccess.PublishMode
              };
              // publishList sets both flags, publishAccess only PublicAccess, and any other entry
              // leaves PublicAccess false.
              Wizard.CurrentEVAccess.UploadWorkbook.PublicAccess = cbReadableUserRights.Text == publishAccess ? true : false;
              if (cbReadableUserRights.Text == publishList)
              {
                Wizard.CurrentEVAccess.UploadWorkbook.PublicAccess = true;
                Wizard.CurrentEVAccess.UploadWorkbook.PublicList = true;
              }
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Previous and next thumbnails are rendered from the document by ThumbnailSettings; the
    /// picture box then shows the resulting CurrentImage.
    /// </summary>
    private void btnPictureLeft_Click(object sender, EventArgs e)
    {
      Wizard.CurrentEVAccess.ThumbnailSettings.ShowLastMap(Wizard.CurrentEVAccess.Document);
      pbPreview.Image = Wizard.CurrentEVAccess.ThumbnailSettings.CurrentImage.ToGDI();
    }

    private void btnPictureRight_Click(object sender, EventArgs e)
    {
      Wizard.CurrentEVAccess.ThumbnailSettings.ShowNextMap(Wizard.CurrentEVAccess.Document);
      pbPreview.Image = Wizard.CurrentEVAccess.ThumbnailSettings.CurrentImage.ToGDI();
    }

    /// <summary>
    /// Lets the user pick one existing image file as a custom thumbnail. A cancelled dialog changes
    /// nothing.
    /// </summary>
    private void btnPictureLoad_Click(object sender, EventArgs e)
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.Filter = "Image Files|*.jpeg;*.jpg;*.png;*.gif;*.tif";
      openFileDialog.CheckFileExists = true;
      openFileDialog.CheckPathExists = true;
      openFileDialog.Multiselect = false;
      openFileDialog.RestoreDirectory = true;
      if (openFileDialog.ShowDialog(Wizard) == DialogResult.OK)
      {
        Wizard.CurrentEVAccess.ThumbnailSettings.SetCustomImage(openFileDialog.FileName);
        pbPreview.Image = Wizard.CurrentEVAccess.ThumbnailSettings.CurrentImage.ToGDI();
      }
    }

    /// <summary>
    /// Combines page validation with a required category; each failure shows its own error. When
    /// valid, it saves the launch choice, builds a fresh UploadWorkbook from the fields and
    /// subscribes to upload progress. It returns whether the page was valid.
    /// </summary>
    private bool ValidateWorkbookPackageValues()
    {
      Management mgmt = Wizard.CurrentEVAccess;

      bool bIsValidPage = ValidatePage(false);
      
      if (String.IsNullOrEmpty(cbCategories.Text))
      {
        bIsValidPage = false;
        MessageBox.Show(ParentWizard, Resources.BitteGebenSieEinenOrdnerAn, Resources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      if (bIsValidPage)
      {
        Wizard.CurrentEVAccess.Credentials.OpenInBrowser = chkLauchAfterUpload.Checked;
        Wizard.CurrentEVAccess.SaveCredentials();

        string wbUID = null;
        // The server ID is carried over only for Replace, so Copy and New create a separate
        // workbook.
        if (Wizard.CurrentEVAccess.PublishMode == ChoosePublishType.PublishMode.Replace)
        {
          if (Wizard.CurrentEVAccess.Workbook != null)
          {
            wbUID = Wizard.CurrentEVAccess.Workbook.ID;
          }
        }

        Wizard.CurrentEVAccess.UploadWorkbook = new WorkbookPackage
        {
          ID = wbUID,
          Description = this.txtDescription.Text,
          Title = this.txtTitle.Text,
          Subtitle = this.txtSubtitle.Text,
          Category = this.cbCategories.Text,
          Copyright = "",
          LocalPath = Wizard.CurrentEVAccess.Document.Filename,
          Mode = Wizard.CurrentEVAccess.PublishMode,
        };
        // Read access mapping: a customer group sets GroupName and clears both public flags;
        // publishAccess sets PublicAccess; publishList sets both. For publishOnlyForMe or the
        // separator PublicAccess is false and PublicList keeps the package default.
        if (Wizard.CurrentEVAccess.CustomerGroups.Contains(cbReadableUserRights.Text))
        {
          Wizard.CurrentEVAccess.UploadWorkbook.GroupName = cbReadableUserRights.Text;
          Wizard.CurrentEVAccess.UploadWorkbook.PublicAccess = false;
          Wizard.CurrentEVAccess.UploadWorkbook.PublicList = false;
        }
        else
        {
          Wizard.CurrentEVAccess.UploadWorkbook.PublicAccess = cbReadableUserRights.Text == publishAccess ? true : false;
          if (cbReadableUserRights.Text == publishList)
          {
            Wizard.CurrentEVAccess.UploadWorkbook.PublicAccess = true;
            Wizard.CurrentEVAccess.UploadWorkbook.PublicList = true;
          }
        }
        // Edit access: publishOnlyForMe (case-insensitive) clears the edit group, and a listed
        // group sets it. Any other text leaves the property at its default.
        if (!cbWriteableUserRights.Text.Equals(publishOnlyForMe, StringComparison.InvariantCultureIgnoreCase))
        {
          if (Wizard.CurrentEVAccess.CustomerGroups.Contains(cbWriteableUserRights.Text))
          {
            Wizard.CurrentEVAccess.UploadWorkbook.EditPermissionGroupName = cbWriteableUserRights.Text;
          }
        }
        else
        {
          Wizard.CurrentEVAccess.UploadWorkbook.EditPermissionGroupName = String.Empty;
        }
        Wizard.CurrentEVAccess.UploadSettings.LaunchAfterUpload = chkLauchAfterUpload.Checked;
        // Unsubscribing first keeps exactly one subscription, because this method can run several
        // times before an upload.
        Wizard.CurrentEVAccess.UploadSettings.UploadFileStatusChanged -= CurrentEVAccess_UploadFileStatusChanged;
        Wizard.CurrentEVAccess.UploadSettings.UploadFileStatusChanged += CurrentEVAccess_UploadFileStatusChanged;

        return true;
      }

      return false;
    }

    /// <summary>
    /// Creates the document copy at most once per Management. On failure it closes the copy, passes
    /// the exception to the optional callback and returns false.
    /// </summary>
    public static bool DoSaveDocumentCopy(Management management, Action<Exception> onSaveFailed)
    {
      try
      {
        if (!management.IsDocumentCopyCreated)
        {
          management.CreateDocumentCopy();
        }
      }
      catch (Exception ex)
      {
        management.CloseDocumentCopy();
        if (onSaveFailed != null)
        {
          onSaveFailed(ex);
        }
        return false;
      }
      return true;
    }

    /// <summary>
    /// Calls PreparePackage with the given owner window. A thrown exception and a false result both
    /// reach onPreparePackageFailed, with null as the exception when nothing was thrown.
    /// onPreparePackageFinished runs only on success.
    /// </summary>
    public static bool DoPreparePackageWithUI(IWin32Window window, Management management, Action onPreparePackageFinished, Action<Exception> onPreparePackageFailed)
    {
      bool result = false;

      try
      {
        result = management.PreparePackage(window);
      }
      catch (Exception ex)
      {
        if (onPreparePackageFailed != null)
        {
          onPreparePackageFailed(ex);
        }
        return false;
      }
      
      if (result)
      {
        if (onPreparePackageFinished != null)
        {
          onPreparePackageFinished();
        }
      }
      else
      {
        if (onPreparePackageFailed != null)
        {
          onPreparePackageFailed(null);
        }
      }
      return result;
    }

    /// <summary>
    /// Subscribes the static failure and finish handlers, then starts the upload. Both handlers
    /// unsubscribe both events before reporting, so each upload reports at most one outcome.
    /// Exceptions thrown directly by Upload are handled in the loop.
    /// </summary>
    public static void DoUploadWithUI(IWin32Window window, Management management, Action<Exception, bool> onWorkbookUploadFailed, Action<bool> onWorkbookUploadFinished)
    {

      // Reports a failure twice: first without closing so the page is reset, then, after the error
      // dialog, with closeWizard true.
      onUploadFileFailed = delegate (object failedSender, UploadFailedEventArgs failedArgs)
      {
        TraceHelper.TraceInformation("Upload fehlgeschlagen...");
        if (onWorkbookUploadFailed != null)
        {
          onWorkbookUploadFailed(failedArgs.Exception, false);
        }

        management.UploadSettings.UploadFileFailed -= onUploadFileFailed;
        management.UploadSettings.UploadFinished -= onUploadFinished;

        string msg = Resources.DieKartenmappeKonnteNichtHochgeladenWerden;
        TraceHelper.DisplayError(window.ToIWindow(), failedArgs.Exception, msg, displayStackTrace: true, addExceptionMessage: true);
        if (onWorkbookUploadFailed != null)
        {
          onWorkbookUploadFailed(failedArgs.Exception, true);
        }

      };

      // Shows 100 percent even for a cancelled upload, then passes IsCancelled on to the caller.
      onUploadFinished = delegate (object sender, UploadFinishedEventArgs finishedArgs)
      {
        TraceHelper.TraceInformation("Upload beendet...");
        Progress.SetPercentReady(100);

        management.UploadSettings.UploadFileFailed -= onUploadFileFailed;
        management.UploadSettings.UploadFinished -= onUploadFinished;

        if (onWorkbookUploadFinished != null)
        {
          onWorkbookUploadFinished(finishedArgs.IsCancelled);
        }
      };

      management.UploadSettings.UploadFileFailed += onUploadFileFailed;
      management.UploadSettings.UploadFinished += onUploadFinished;

      // Repeats only when the server was unreachable and the user chooses Retry; the handlers
      // subscribed above stay attached for the next attempt. Every other path breaks after one
      // attempt.
      while (true)
      {
        try
        {
          management.UploadSettings.Upload(
          management.Credentials,
          management.UploadWorkbook,
          management.CurrentPath
          , false);
        }
        catch (Exception ex)
        {
          // Resets the page before any dialog is shown.
          if (onWorkbookUploadFailed != null)
          {
            onWorkbookUploadFailed(ex, false);
          }

          bool serverNotReachable = (ex.InnerException is ServerNotReachableException);
          if (serverNotReachable)
          {
            string internalMessage = "";
            if (ex.InnerException is ServerNotReachableException)
            {
              internalMessage = (ex.InnerException as ServerNotReachableException).Message;
            }

            string msg = string.Format("{0}\n{1}", internalMessage, Resources.KlickenSieAufWiederholenUmNeuenVersuchZuUnternehmen);
            // Retry restarts the upload. Cancel falls through to the general error message below
            // and the wizard closes.
            DialogResult result = MessageBox.Show(window, msg, global::BriveVik.Common.Resources.TextFehler, MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand);
            if (result == DialogResult.Retry)
            {
              continue;

            }
          }

          string msg2 = null;
          // UploadFailedException gets the upload-failed text; any other exception gets the
          // preparation-failed text.
          if (ex is UploadFailedException)
          {
            msg2 = Resources.DieKartenmappeKonnteNichtHochgeladenWerden;
          }
          else
          {
            msg2 = Resources.DieKartenmappeKonnteNichtVorbereitetWerden;
          }
          TraceHelper.DisplayError(window.ToIWindow(), ex, msg2, displayStackTrace: true, addExceptionMessage: true);
          if (onWorkbookUploadFailed != null)
          {
            onWorkbookUploadFailed(ex, true);
          }
        }
        break;
      }
    }

    /// <summary>
    /// Lists the members of the group chosen for read access; the button is enabled only when
    /// ValidateGroupSelection accepts that choice.
    /// </summary>
    private void btnUsersOfGroupRead_Click(object sender, EventArgs e)
    {
      string groupName = cbReadableUserRights.Text;

      ShowUsersOfGroup(groupName);
    }
    
    private void btnUsersOfGroupEdit_Click(object sender, EventArgs e)
    {
      string groupName = cbWriteableUserRights.Text;

      ShowUsersOfGroup(groupName);
    }

    /// <summary>
    /// Keeps each info button usable only for real group names. The designer also wires the
    /// category combo to the edit-access handler.
    /// </summary>
    private void cbReadableUserRights_SelectedValueChanged(object sender, EventArgs e)
    {
      string groupName = cbReadableUserRights.Text;

      bool valid = ValidateGroupSelection(groupName);
      btnUsersOfGroupRead.Enabled = valid;
    }
    private void cbWriteableUserRights_SelectedValueChanged(object sender, EventArgs e)
    {
      string groupName = cbWriteableUserRights.Text;

      bool valid = ValidateGroupSelection(groupName);
      btnUsersOfGroupEdit.Enabled = valid;
    }

    /// <summary>
    /// Case-insensitive check that the text is not one of the three fixed access entries and not
    /// the separator. Any other text, including an empty one, is accepted; "mygroup" gives true.
    /// </summary>
    private bool ValidateGroupSelection(string groupName)
    {
      bool valid = true;

      if (String.Equals(groupName, Resources.MichPersoenlich, StringComparison.InvariantCultureIgnoreCase))
        valid = false;
      if (String.Equals(groupName, Resources.AlleMitLinkNichtPasswortgeschuetzt, StringComparison.InvariantCultureIgnoreCase))
        valid = false;
      if (String.Equals(groupName, Resources.InOeffentlicherListeNichtPasswortgeschuetzt, StringComparison.InvariantCultureIgnoreCase))
        valid = false;
      if (String.Equals(groupName, dummyLine, StringComparison.InvariantCultureIgnoreCase))
        valid = false;

      return valid;
    }
    
    /// <summary>
    /// Shows a wait cursor while fetching the group's members. An empty list gives an information
    /// box; otherwise a non-modal window lists the names. Errors are shown only for a "Group not
    /// found!" web response; all other exceptions are ignored. The finally block always restores
    /// the cursor.
    /// </summary>
    private void ShowUsersOfGroup(string groupName)
    {
      Cursor = Cursors.WaitCursor;
      try
      { 
        List<string> users = Wizard.CurrentEVAccess.GetUsersOfGroup(groupName);
        if (users.Count == 0)
        {
          Cursor = Cursors.Default;
          MessageBox.Show(Wizard, String.Format(Resources.SettingsInfoGroupNoUsers, groupName), Resources.SettingsNoWorkbook, MessageBoxButtons.OK, MessageBoxIcon.Information);
          return;
        }

        frmPage_05_Settings_Info showGroupUsers = new frmPage_05_Settings_Info();
        showGroupUsers.Text = Resources.SettingsInfoTitel;
        showGroupUsers.InfoText = String.Format(Resources.SettingsInfoTextUsers, groupName);
        showGroupUsers.Items = users;
        showGroupUsers.Show(Wizard);
      }
      catch (Exception ex)
      {
        if (ex.InnerException != null && ex.InnerException is System.Net.WebException && ((WebException)ex.InnerException).Response != null)
        {
          System.Net.WebException webEx = (WebException)ex.InnerException;
          System.IO.Stream respStream = ((HttpWebResponse)webEx.Response).GetResponseStream();

          // Rewinds the response body before reading it, which needs a seekable stream.
          respStream.Position = 0;
          StreamReader reader = new StreamReader(respStream);
          string respMsg = reader.ReadToEnd();
          if (respMsg.Contains("Group not found!"))
          {
            Cursor = Cursors.Default;
            MessageBox.Show(Wizard, String.Format(Resources.SettingsGroupNotFound, groupName), Resources.Fehler, MessageBoxButtons.OK);
          }
        }
      }
      finally
      {
        Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// Same pattern as ShowUsersOfGroup for the category in the combo: it lists the titles of its
    /// workbooks, and only a "Category not found!" web response produces an error message.
    /// </summary>
    private void btnWbOfCategory_Click(object sender, EventArgs e)
    {
      Cursor = Cursors.WaitCursor;
      string category = cbCategories.Text;

      try
      {
        List<CatalogEntryModel> workbooks = Wizard.CurrentEVAccess.GetWorkbooksOfCategory(category);
        if (workbooks.Count == 0)
        {
          Cursor = Cursors.Default;
          MessageBox.Show(Wizard, String.Format(Resources.SettingsInfoRubricNoWorkbooks, category), Resources.SettingsNoWorkbook, MessageBoxButtons.OK, MessageBoxIcon.Information);
          return;
        }

        frmPage_05_Settings_Info showGroupUsers = new frmPage_05_Settings_Info();
        showGroupUsers.Text = Resources.SettingsInfoTitel;
        showGroupUsers.InfoText = String.Format(Resources.SettingsInfoTextWorkbook, category);
        showGroupUsers.Items = workbooks.Select(wb => wb.Title).ToList();
        showGroupUsers.Show(Wizard);
      }
      catch (Exception ex)
      {
        if (ex.InnerException != null && ex.InnerException is System.Net.WebException)
        {
          System.Net.WebException webEx = (WebException)ex.InnerException;
          System.IO.Stream respStream = ((HttpWebResponse)webEx.Response).GetResponseStream();

          respStream.Position = 0;
          StreamReader reader = new StreamReader(respStream);
          string respMsg = reader.ReadToEnd();
          if (respMsg.Contains("Category not found!"))
          {
            Cursor = Cursors.Default;
            MessageBox.Show(Wizard, String.Format(Resources.SettingsInfoCategoryNotFound, category), Resources.Fehler, MessageBoxButtons.OK);
          }
        }
      }
      finally
      {
        Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// Replaces the description's selected text with the output of the matching Management HTML
    /// generator. An unknown tag or an empty result leaves the text unchanged; with no selection
    /// the generator receives an empty string.
    /// </summary>
    private void SetHtmlElement(string htmlElement)
    {
      string previousCaption = txtDescription.SelectedText;

      string result = String.Empty;
      switch (htmlElement)
      {
        case "b":
          result = Management.GenerateHTMLBold(previousCaption);
          break;
        case "i":
          result = Management.GenerateHTMLItalic(previousCaption);
          break;
        case "u":
          result = Management.GenerateHTMLUnderline(previousCaption);
          break;
        case "h1":
          result = Management.GenerateHTMLHeader1(previousCaption);
          break;
        case "h2":
          result = Management.GenerateHTMLHeader2(previousCaption);
          break;
      }
      if (!String.IsNullOrEmpty(result))
      {
        txtDescription.SelectedText = result;
      }
    }

    private void btnHtmlBold_Click(object sender, EventArgs e)
    {
      SetHtmlElement("b");
    }

    /// <summary>
    /// Inserts the link snippet from the dialog at the caret without replacing selected text.
    /// Assigning Text rebuilds the whole description.
    /// </summary>
    private void btnHtmlLink_Click(object sender, EventArgs e)
    {
      frmHtmlLink frm = new frmHtmlLink();
      DialogResult dlgResult = frm.ShowDialog(Wizard);
      if (dlgResult == DialogResult.OK)
      {
        string html = frm.HTMLSnippet;
        txtDescription.Text = txtDescription.Text.Insert(txtDescription.SelectionStart, html);
      }
    }

    private void btnHtmlImage_Click(object sender, EventArgs e)
    {
      frmHtmlImage frm = new frmHtmlImage();
      DialogResult dlgResult = frm.ShowDialog(Wizard);
      if (dlgResult == DialogResult.OK)
      {
        string html = frm.HTMLSnippet;
        txtDescription.Text = txtDescription.Text.Insert(txtDescription.SelectionStart, html);
      }
    }

    private void btnHtmlItalic_Click(object sender, EventArgs e)
    {
      SetHtmlElement("i");
    }

    private void btnHtmlUnderline_Click(object sender, EventArgs e)
    {
      SetHtmlElement("u");
    }

    private void btnHtmlHeader1_Click(object sender, EventArgs e)
    {
      SetHtmlElement("h1");
    }

    private void btnHtmlHeader2_Click(object sender, EventArgs e)
    {
      SetHtmlElement("h2");
    }

    /// <summary>
    /// Rebuilds the thumbnail list on every mouse press, because thumbnails change after the maps
    /// change, then restores the selection that was active before the rebuild.
    /// </summary>
    private void cbThumbnails_MouseDown(object sender, MouseEventArgs e)
    {
      int index = cbThumbnails.SelectedIndex; //save current map
      //readd thumbnail maps, because thumbzails are updated after map changes
      GeneratePreview();
      cbThumbnails.SelectedIndex = index;//re-set
    }

    /// <summary>
    /// Owns the error provider and tooltip; Dispose releases them through this container.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private global::BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider;
    private ToolTip toolTip;
    private Panel panel4;
    private Panel panel1;
    private CheckBox chkLauchAfterUpload;
    private Panel panel8;
    private ComboBoxPlus cbCategories;
    private Label label5;
    private Panel panel7;
    private ComboBoxPlus cbWriteableUserRights;
    private Label label3;
    private Panel panel10;
    private ComboBoxPlus cbReadableUserRights;
    private Label label6;
    private TextBox txtDescription;
    private Label label2;
    private TextBox txtTitle;
    private Label lblServerUrl;
    private Button btnWbOfCategory;
    private Button btnUsersOfGroupEdit;
    private Button btnUsersOfGroupRead;
    private Panel panel6;
    private EMToolbar emToolbar1;
    private XamlToolStripButton btnHtmlBold;
    private XamlToolStripButton btnHtmlItalic;
    private XamlToolStripButton btnHtmlUnderline;
    private ToolStripSeparator toolStripSeparator1;
    private XamlToolStripButton btnHtmlHeader1;
    private XamlToolStripButton btnHtmlHeader2;
    private ToolStripSeparator toolStripSeparator2;
    private XamlToolStripButton btnHtmlLink;
    private XamlToolStripButton btnHtmlImage;
    private Panel panel2;
    private PictureBox pbPreview;
    private Panel panel3;
    private Panel panel17;
    private Button btnPictureLoad;
    private Panel panel5;
    private Label label1;
    private EMToolbar emToolbar2;
    private ToolStripDropDownButton btnLoginControl;
    private TextBox txtSubtitle;
    private Label label4;
    private ComboBoxPlus cbThumbnails;

    /// <summary>
    /// Disposes the designer container only on explicit disposal, then lets the base page release
    /// its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the control tree with layout suspended. Localized sizes and texts come from the
    /// form's resources through ApplyResources. It also connects the wizard's activating,
    /// deactivating, Next, Back, Finish and validating events to this page's handlers.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPage_05_Settings));
      this.errorProvider = new global::BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
      this.panel1 = new Panel();
      this.panel2 = new Panel();
      this.pbPreview = new PictureBox();
      this.panel3 = new Panel();
      this.panel17 = new Panel();
      this.btnPictureLoad = new Button();
      this.panel5 = new Panel();
      this.cbThumbnails = new ComboBoxPlus();
      this.label1 = new Label();
      this.panel4 = new Panel();
      this.chkLauchAfterUpload = new CheckBox();
      this.panel8 = new Panel();
      this.cbCategories = new ComboBoxPlus();
      this.btnWbOfCategory = new Button();
      this.label5 = new Label();
      this.panel7 = new Panel();
      this.cbWriteableUserRights = new ComboBoxPlus();
      this.btnUsersOfGroupEdit = new Button();
      this.label3 = new Label();
      this.panel10 = new Panel();
      this.cbReadableUserRights = new ComboBoxPlus();
      this.btnUsersOfGroupRead = new Button();
      this.label6 = new Label();
      this.txtDescription = new TextBox();
      this.panel6 = new Panel();
      this.emToolbar1 = new EMToolbar();
      this.btnHtmlBold = new XamlToolStripButton();
      this.btnHtmlItalic = new XamlToolStripButton();
      this.btnHtmlUnderline = new XamlToolStripButton();
      this.toolStripSeparator1 = new ToolStripSeparator();
      this.btnHtmlHeader1 = new XamlToolStripButton();
      this.btnHtmlHeader2 = new XamlToolStripButton();
      this.toolStripSeparator2 = new ToolStripSeparator();
      this.btnHtmlLink = new XamlToolStripButton();
      this.btnHtmlImage = new XamlToolStripButton();
      this.label2 = new Label();
      this.txtSubtitle = new TextBox();
      this.label4 = new Label();
      this.txtTitle = new TextBox();
      this.lblServerUrl = new Label();
      this.emToolbar2 = new EMToolbar();
      this.btnLoginControl = new ToolStripDropDownButton();
      this.toolTip = new ToolTip(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbPreview)).BeginInit();
      this.panel3.SuspendLayout();
      this.panel17.SuspendLayout();
      this.panel5.SuspendLayout();
      this.panel4.SuspendLayout();
      this.panel8.SuspendLayout();
      this.panel7.SuspendLayout();
      this.panel10.SuspendLayout();
      this.panel6.SuspendLayout();
      this.emToolbar1.SuspendLayout();
      this.emToolbar2.SuspendLayout();
      this.SuspendLayout();
      // 
      // errorProvider
      // 
      this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
      this.errorProvider.ContainerControl = this;
      this.errorProvider.XamlImageDefinition = resources.GetString("errorProvider.XamlImageDefinition");
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.panel2);
      this.panel1.Controls.Add(this.label1);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.pbPreview);
      this.panel2.Controls.Add(this.panel3);
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Name = "panel2";
      // 
      // pbPreview
      // 
      this.pbPreview.BorderStyle = BorderStyle.FixedSingle;
      resources.ApplyResources(this.pbPreview, "pbPreview");
      this.pbPreview.Name = "pbPreview";
      this.pbPreview.TabStop = false;
      // 
      // panel3
      // 
      this.panel3.Controls.Add(this.panel5);
      this.panel3.Controls.Add(this.panel17);
      resources.ApplyResources(this.panel3, "panel3");
      this.panel3.Name = "panel3";
      // 
      // panel17
      // 
      this.panel17.Controls.Add(this.btnPictureLoad);
      resources.ApplyResources(this.panel17, "panel17");
      this.panel17.Name = "panel17";
      // 
      // btnPictureLoad
      // 
      resources.ApplyResources(this.btnPictureLoad, "btnPictureLoad");
      this.btnPictureLoad.Name = "btnPictureLoad";
      this.btnPictureLoad.UseVisualStyleBackColor = true;
      this.btnPictureLoad.Click += new EventHandler(this.btnPictureLoad_Click);
      // 
      // panel5
      // 
      this.panel5.Controls.Add(this.cbThumbnails);
      resources.ApplyResources(this.panel5, "panel5");
      this.panel5.Name = "panel5";
      // 
      // cbThumbnails
      // 
      resources.ApplyResources(this.cbThumbnails, "cbThumbnails");
      this.cbThumbnails.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbThumbnails.FormattingEnabled = true;
      this.cbThumbnails.Name = "cbThumbnails";
      this.cbThumbnails.SelectedValueChanged += new EventHandler(this.cbThumbnails_SelectedValueChanged);
      this.cbThumbnails.MouseDown += new MouseEventHandler(this.cbThumbnails_MouseDown);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // panel4
      // 
      this.panel4.Controls.Add(this.chkLauchAfterUpload);
      this.panel4.Controls.Add(this.panel8);
      this.panel4.Controls.Add(this.label5);
      this.panel4.Controls.Add(this.panel7);
      this.panel4.Controls.Add(this.label3);
      this.panel4.Controls.Add(this.panel10);
      this.panel4.Controls.Add(this.label6);
      this.panel4.Controls.Add(this.txtDescription);
      this.panel4.Controls.Add(this.panel6);
      this.panel4.Controls.Add(this.label2);
      this.panel4.Controls.Add(this.txtSubtitle);
      this.panel4.Controls.Add(this.label4);
      this.panel4.Controls.Add(this.txtTitle);
      this.panel4.Controls.Add(this.lblServerUrl);
      resources.ApplyResources(this.panel4, "panel4");
      this.panel4.Name = "panel4";
      // 
      // chkLauchAfterUpload
      // 
      resources.ApplyResources(this.chkLauchAfterUpload, "chkLauchAfterUpload");
      this.chkLauchAfterUpload.FlatAppearance.BorderSize = 0;
      this.chkLauchAfterUpload.Name = "chkLauchAfterUpload";
      this.chkLauchAfterUpload.UseVisualStyleBackColor = true;
      // 
      // panel8
      // 
      this.panel8.Controls.Add(this.cbCategories);
      this.panel8.Controls.Add(this.btnWbOfCategory);
      resources.ApplyResources(this.panel8, "panel8");
      this.panel8.Name = "panel8";
      // 
      // cbCategories
      // 
      resources.ApplyResources(this.cbCategories, "cbCategories");
      this.cbCategories.FormattingEnabled = true;
      this.cbCategories.Name = "cbCategories";
      this.cbCategories.SelectedValueChanged += new EventHandler(this.cbWriteableUserRights_SelectedValueChanged);
      // 
      // btnWbOfCategory
      // 
      resources.ApplyResources(this.btnWbOfCategory, "btnWbOfCategory");
      this.btnWbOfCategory.FlatAppearance.BorderSize = 0;
      this.btnWbOfCategory.Name = "btnWbOfCategory";
      this.btnWbOfCategory.UseVisualStyleBackColor = true;
      this.btnWbOfCategory.Click += new EventHandler(this.btnWbOfCategory_Click);
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // panel7
      // 
      this.panel7.Controls.Add(this.cbWriteableUserRights);
      this.panel7.Controls.Add(this.btnUsersOfGroupEdit);
      resources.ApplyResources(this.panel7, "panel7");
      this.panel7.Name = "panel7";
      // 
      // cbWriteableUserRights
      // 
      resources.ApplyResources(this.cbWriteableUserRights, "cbWriteableUserRights");
      this.cbWriteableUserRights.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbWriteableUserRights.FormattingEnabled = true;
      this.cbWriteableUserRights.Name = "cbWriteableUserRights";
      this.cbWriteableUserRights.SelectedValueChanged += new EventHandler(this.cbWriteableUserRights_SelectedValueChanged);
      // 
      // btnUsersOfGroupEdit
      // 
      resources.ApplyResources(this.btnUsersOfGroupEdit, "btnUsersOfGroupEdit");
      this.btnUsersOfGroupEdit.FlatAppearance.BorderSize = 0;
      this.btnUsersOfGroupEdit.Name = "btnUsersOfGroupEdit";
      this.btnUsersOfGroupEdit.UseVisualStyleBackColor = true;
      this.btnUsersOfGroupEdit.Click += new EventHandler(this.btnUsersOfGroupEdit_Click);
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // panel10
      // 
      this.panel10.Controls.Add(this.cbReadableUserRights);
      this.panel10.Controls.Add(this.btnUsersOfGroupRead);
      resources.ApplyResources(this.panel10, "panel10");
      this.panel10.Name = "panel10";
      // 
      // cbReadableUserRights
      // 
      resources.ApplyResources(this.cbReadableUserRights, "cbReadableUserRights");
      this.cbReadableUserRights.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbReadableUserRights.FormattingEnabled = true;
      this.cbReadableUserRights.Name = "cbReadableUserRights";
      this.cbReadableUserRights.SelectedValueChanged += new EventHandler(this.cbReadableUserRights_SelectedValueChanged);
      // 
      // btnUsersOfGroupRead
      // 
      resources.ApplyResources(this.btnUsersOfGroupRead, "btnUsersOfGroupRead");
      this.btnUsersOfGroupRead.FlatAppearance.BorderSize = 0;
      this.btnUsersOfGroupRead.Name = "btnUsersOfGroupRead";
      this.btnUsersOfGroupRead.UseVisualStyleBackColor = true;
      this.btnUsersOfGroupRead.Click += new EventHandler(this.btnUsersOfGroupRead_Click);
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      // 
      // txtDescription
      // 
      this.txtDescription.AcceptsReturn = true;
      resources.ApplyResources(this.txtDescription, "txtDescription");
      this.txtDescription.Name = "txtDescription";
      // 
      // panel6
      // 
      this.panel6.Controls.Add(this.emToolbar1);
      resources.ApplyResources(this.panel6, "panel6");
      this.panel6.Name = "panel6";
      // 
      // emToolbar1
      // 
      this.emToolbar1.Items.AddRange(new ToolStripItem[] {
        this.btnHtmlBold,
        this.btnHtmlItalic,
        this.btnHtmlUnderline,
        this.toolStripSeparator1,
        this.btnHtmlHeader1,
        this.btnHtmlHeader2,
        this.toolStripSeparator2,
        this.btnHtmlLink,
        this.btnHtmlImage});
      resources.ApplyResources(this.emToolbar1, "emToolbar1");
      this.emToolbar1.Name = "emToolbar1";
      // 
      // btnHtmlBold
      // 
      this.btnHtmlBold.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.btnHtmlBold, "btnHtmlBold");
      this.btnHtmlBold.Name = "btnHtmlBold";
      this.btnHtmlBold.Padding = new Padding(1);
      this.btnHtmlBold.XamlImageDefinition = global::BriveVik.Common.Resources.Fett;
      this.btnHtmlBold.Click += new EventHandler(this.btnHtmlBold_Click);
      // 
      // btnHtmlItalic
      // 
      this.btnHtmlItalic.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.btnHtmlItalic, "btnHtmlItalic");
      this.btnHtmlItalic.Name = "btnHtmlItalic";
      this.btnHtmlItalic.Padding = new Padding(1);
      this.btnHtmlItalic.XamlImageDefinition = global::BriveVik.Common.Resources.Kursiv;
      this.btnHtmlItalic.Click += new EventHandler(this.btnHtmlItalic_Click);
      // 
      // btnHtmlUnderline
      // 
      this.btnHtmlUnderline.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.btnHtmlUnderline, "btnHtmlUnderline");
      this.btnHtmlUnderline.Name = "btnHtmlUnderline";
      this.btnHtmlUnderline.Padding = new Padding(1);
      this.btnHtmlUnderline.XamlImageDefinition = global::BriveVik.Common.Resources.Unterstrichen;
      this.btnHtmlUnderline.Click += new EventHandler(this.btnHtmlUnderline_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Padding = new Padding(1);
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // btnHtmlHeader1
      // 
      this.btnHtmlHeader1.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.btnHtmlHeader1, "btnHtmlHeader1");
      this.btnHtmlHeader1.Name = "btnHtmlHeader1";
      this.btnHtmlHeader1.Padding = new Padding(1);
      this.btnHtmlHeader1.XamlImageDefinition = Resources.H1;
      this.btnHtmlHeader1.Click += new EventHandler(this.btnHtmlHeader1_Click);
      // 
      // btnHtmlHeader2
      // 
      this.btnHtmlHeader2.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.btnHtmlHeader2, "btnHtmlHeader2");
      this.btnHtmlHeader2.Name = "btnHtmlHeader2";
      this.btnHtmlHeader2.Padding = new Padding(1);
      this.btnHtmlHeader2.XamlImageDefinition = Resources.H2;
      this.btnHtmlHeader2.Click += new EventHandler(this.btnHtmlHeader2_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Padding = new Padding(1);
      resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
      // 
      // btnHtmlLink
      // 
      this.btnHtmlLink.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.btnHtmlLink, "btnHtmlLink");
      this.btnHtmlLink.Name = "btnHtmlLink";
      this.btnHtmlLink.Padding = new Padding(1);
      this.btnHtmlLink.XamlImageDefinition = Resources.Link;
      this.btnHtmlLink.Click += new EventHandler(this.btnHtmlLink_Click);
      // 
      // btnHtmlImage
      // 
      this.btnHtmlImage.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.btnHtmlImage, "btnHtmlImage");
      this.btnHtmlImage.Name = "btnHtmlImage";
      this.btnHtmlImage.Padding = new Padding(1);
      this.btnHtmlImage.XamlImageDefinition = global::BriveVik.Common.Resources.Image;
      this.btnHtmlImage.Click += new EventHandler(this.btnHtmlImage_Click);
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // txtSubtitle
      // 
      resources.ApplyResources(this.txtSubtitle, "txtSubtitle");
      this.txtSubtitle.Name = "txtSubtitle";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // txtTitle
      // 
      resources.ApplyResources(this.txtTitle, "txtTitle");
      this.txtTitle.Name = "txtTitle";
      // 
      // lblServerUrl
      // 
      resources.ApplyResources(this.lblServerUrl, "lblServerUrl");
      this.lblServerUrl.Name = "lblServerUrl";
      // 
      // emToolbar2
      // 
      this.emToolbar2.Items.AddRange(new ToolStripItem[] {
        this.btnLoginControl});
      resources.ApplyResources(this.emToolbar2, "emToolbar2");
      this.emToolbar2.Name = "emToolbar2";
      // 
      // btnLoginControl
      // 
      this.btnLoginControl.Alignment = ToolStripItemAlignment.Right;
      this.btnLoginControl.DisplayStyle = ToolStripItemDisplayStyle.Text;
      resources.ApplyResources(this.btnLoginControl, "btnLoginControl");
      this.btnLoginControl.Name = "btnLoginControl";
      this.btnLoginControl.Padding = new Padding(1);
      // 
      // frmPage_05_Settings
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.panel4);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.emToolbar2);
      this.Name = "frmPage_05_Settings";
      this.PageActivating += new EventHandler(this.frmPage_05_Settings_PageActivating);
      this.PageDeactivating += new EventHandler(this.frmPage_05_Settings_PageDeactivating);
      this.NextPressed += new CancelEventHandler(this.frmPage_05_Settings_NextPressed);
      this.BackPressed += new CancelEventHandler(this.frmPage_05_Settings_BackPressed);
      this.FinishPressed += new CancelEventHandler(this.frmPage_05_Settings_FinishPressed);
      this.ValidatingPage += new CancelEventHandler(this.frmPage_05_Settings_ValidatingPage);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pbPreview)).EndInit();
      this.panel3.ResumeLayout(false);
      this.panel17.ResumeLayout(false);
      this.panel5.ResumeLayout(false);
      this.panel4.ResumeLayout(false);
      this.panel4.PerformLayout();
      this.panel8.ResumeLayout(false);
      this.panel7.ResumeLayout(false);
      this.panel10.ResumeLayout(false);
      this.panel6.ResumeLayout(false);
      this.panel6.PerformLayout();
      this.emToolbar1.ResumeLayout(false);
      this.emToolbar1.PerformLayout();
      this.emToolbar2.ResumeLayout(false);
      this.emToolbar2.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

  }
}
