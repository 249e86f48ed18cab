/*
 * Imports or links a table from a chosen data provider into an EMDocument through a wizard. The
 * first page lists the available providers. Picking one inserts that provider's own pages right
 * after it, and a primary key page and a finish page are also added. On Finish, the target schema
 * is merged, each column's format is passed through the current FormatSettingsProvider, and a
 * fresh EMDataSource is built and cached for callers to collect through CreateDataSource.
 * Providers that implement IServiceProviderSite are given a service provider that wraps the
 * document and exposes the wizard as IWin32Window.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms;
using BriveVik.Data.Providers;
using BriveVik.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Services;
using Resources = BriveVik.Easymap.App.Dialogs.EMImportWizard.Dialogs_EMImportWizard_Resources;

#endregion

namespace BriveVik.Easymap.App.Dialogs.EMImportWizard
{
  ///<summary>
  ///Pages of the import wizard
  ///</summary>
  public class EMStdImportWizard : ImportWizard
  {
    #region Fields

    private IContainer components = null;

    private EMDocument m_Document = null;
    private PageSetPrimaryKey m_PrimaryKeyPage = null;

    /// <summary>
    /// Holds the data source built by CreateDataSource. Later calls return this same instance until
    /// the Finish handler clears it to rebuild from the final schema.
    /// </summary>
    private EMDataSource m_CachedDataSource = null;

    #endregion

    #region property Live

    private bool live = true;
    public bool Live
    {
      get { return live; }
      set { live = value; }
    }

    #endregion

    #region	ctor

    ///<summary>
    /// Constructor
    ///</summary>
    public EMStdImportWizard()
    {
      InitializeComponent();

      // Reiter zur Auswahl der Datenbank
      this.FirstPage = new PageChooseDataProvider();

      // Reiter zur Übernahme der Datenbank
      var finishPage = new PageFinishImport();

      // Finish page asks this handler whether the target caption is allowed; Document must be set
      // before the event fires, since the handler dereferences it.
      finishPage.VerifyTableName += this.p_VerifyTableName;

      this.LastPage = finishPage;


      this.m_PrimaryKeyPage = new PageSetPrimaryKey();
      Pages.Add(this.m_PrimaryKeyPage);

      this.CaptionXamlImageDefinition = Common.Resources.Datenimport;
    }

    #endregion

    #region property Document

    public EMDocument Document
    {
      get { return this.m_Document; }
      set { this.m_Document = value; }
    }

    #endregion

    #region property PrimaryKeyPage

    public PageSetPrimaryKey PrimaryKeyPage
    {
      get { return this.m_PrimaryKeyPage; }
    }

    #endregion

    #region property DataProvider

    public override IDataProviderUI DataProvider
    {
      get { return base.DataProvider; }
      // An existing ServiceProvider on the provider is kept; with no Document set the provider
      // stays without one, because CreateServiceProvider would return null.
      set
      {
        base.DataProvider = value;
        var siteProvider = value as IServiceProviderSite;
        if (siteProvider != null && siteProvider.ServiceProvider == null && this.Document != null)
        {
          siteProvider.ServiceProvider = this.CreateServiceProvider();
        }
      }
    }

    #endregion

    #region CreateServiceProvider

    /// <summary>
    /// Returns null when no document is set. Otherwise it wraps the document with a collection that
    /// registers this wizard as IWin32Window, and passes a callback reporting whether the wizard
    /// has been disposed.
    /// </summary>
    public IServiceProvider CreateServiceProvider()
    {
      if (this.Document == null)
      {
        return null;
      }

      var services = new ServiceCollection();
      services.Add(typeof (IWin32Window), this);

      return new ServiceProviderOverwrite(
        this.Document,
        services,
        () => this.IsDisposed);
    }

    #endregion

    /// <summary>
    /// Cancels when the document already has a data source whose caption equals TargetTableCaption,
    /// so two sources never share a caption through this wizard.
    /// </summary>
    private void p_VerifyTableName(object sender, CancelEventArgs e)
    {
      e.Cancel = this.Document.DataManager.DataSources.FindByCaption(this.TargetTableCaption) != null;
    }

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.components != null)
        {
          this.components.Dispose();
        }
        ;
      }
      // Cleared whether or not disposing is true, so a disposed wizard no longer refers to the
      // document.
      this.m_Document = null;

      base.Dispose(disposing);
    }

    #endregion

    #region WinformsDesignerStuff

    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof (EMStdImportWizard));
      this.SuspendLayout();
      // 
      // EMStdImportWizard
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.BackgroundImage = null;
      this.Font = null;
      this.Icon = null;
      this.Name = "EMStdImportWizard";
      this.Finish += this.EMStdImportWizard_Finish;
      this.ResumeLayout(false);

    }

    #endregion

    #region	CreateSchema

    /// <summary>
    /// Takes the base schema, then lets ProviderAdapter adjust its column data types for the target
    /// table name.
    /// </summary>
    protected override DataTable CreateSchema(DataTable sourceSchema)
    {
      DataTable dt = base.CreateSchema(sourceSchema);

      return ProviderAdapter.UpdateSchemaDataTypes(dt, this.TargetTableName);
    }

    #endregion

    #region CreateDataSource

    ///<summary>
    ///Creates a data source
    ///</summary>
    public EMDataSource CreateDataSource()
    {
      // Only the first call builds anything: later calls return the cached instance even if
      // TargetSchema changed since. Requires Document to be set.
      if (m_CachedDataSource != null)
      {
        return m_CachedDataSource;
      }

      var ds = new EMDataSource(this.DataProvider);
      ds.DataManager = this.Document.DataManager;
      ds.AutoGenerateColumns(this.TargetSchema);
      // Import (Verknuepfen false) persists the data; linking (true) does not.
      ds.PersistData = !this.Verknuepfen;
      ds.CultureInfo = this.TargetCultureInfo;

      ds.Caption = this.TargetTableCaption;
      object innerDataSource = ds.InnerDataSource;

      m_CachedDataSource = ds;

      // Telemetry records the provider type under LinkTable or ImportTable, matching the mode
      // above.
      if (this.Verknuepfen)
      {
        Telemetry.LogAction("LinkTable: " + DataProvider.GetType());
      }
      else
      {
        Telemetry.LogAction("ImportTable: " + DataProvider.GetType());
      }

      return m_CachedDataSource;
    }

    #endregion

    #region	EMStdImportWizard_Finish

    /// <summary>
    /// Finish handler: any failure that sets e.Cancel keeps the wizard open.
    /// </summary>
    private void EMStdImportWizard_Finish(object sender, CancelEventArgs e)
    {
      using (new WaitCursor())
      {
        var fsp = FormatSettingsProvider.Current;

        // When finishing early from another page, the preview and format auto-detection that the
        // finish page would run is done here. Errors are reported but do not stop finishing.
        if (!(this.ActivePage is PageFinishImport))
        {
          try
          {
            // AutoGenerate Columns.
            PageFinishImport.GetPreviewTableAndAutoDetectFormat(
              this,
              this.TargetSchema,
              this.TargetSchema);
          }
          catch (Exception ex)
          {
            ex.TraceAndReportError(true, true);
          }
        }
        DataTable table = this.TargetSchema;
        // A null schema cancels Finish, because no data source could be generated without columns.
        if (table != null)
        {
          try
          {
            this.TargetSchema = BriveVik.Data.DataHelper.GetMergedSchema(table, table);
          }
          catch (Exception ex)
          {
            TraceHelper.DisplayError(this.ToIWindow(), ex, true);
            e.Cancel = true;
            return;
          }

          foreach (DataColumn column in this.TargetSchema.Columns)
          {
            // Reads each column's format and writes it back, so every column carries its format in
            // the form FormatSettingsProvider writes.
            var format = fsp.FromDataColumn(column, true);
            fsp.ToDataColumn(column, format);
          }

          try
          {
            // The cache is cleared first so CreateDataSource builds from the merged schema instead
            // of returning an earlier instance.
            this.m_CachedDataSource = null;
            this.CreateDataSource();
          }
          catch (Exception ex)
          {
            TraceHelper.DisplayError(this.ToIWindow(), ex, true);
            e.Cancel = true;
            return;
          }
        }
        else
        {
          e.Cancel = true;
        }
      }
    }

    #endregion

    #region ForceProvider

    /// <summary>
    /// Uses a fixed provider instead of the chooser page. Each property page is inserted at
    /// position 0, so for pages A, B the order ends up B, A.
    /// </summary>
    public void ForceProvider(IDataProviderUI dataProvider)
    {
      this.DataProvider = dataProvider;

      this.RemovePage(this.FirstPage);
      foreach (WizardPage page in this.DataProvider.PropertyPages)
      {
        Pages.Insert(0, page);
      }
    }

    #endregion
  }


  #region PageChooseDataProvider

  /// <summary>
  /// First wizard page: lists providers as tiles and, on Next, creates the selected provider and
  /// puts its property pages into the wizard.
  /// </summary>
  public class PageChooseDataProvider
    : WizardPage
  {
    #region QueryAditionalProviders

    /// <summary>
    /// Handlers of the static event add provider instances to Providers. These are listed with the
    /// instance itself as tag, not a type, so Next reuses them as they are.
    /// </summary>
    public delegate void QueryAditionalProviderHandler(
      object sender,
      QueryAditionalProviderArgs e);

    public class QueryAditionalProviderArgs
      : EventArgs
    {
      public QueryAditionalProviderArgs()
      {
        this.Providers = new List<IDataProvider>();
      }

      public List<IDataProvider> Providers { get; set; }
    }

    public static event QueryAditionalProviderHandler QueryAditionalProviders;

    #endregion

    #region Fields
    private ListView lstDataProviders;
    private ColumnHeader columnHeader1;
    private ColumnHeader columnHeader2;
    private ImageList imageList1;
    private IContainer components = null;
    /// <summary>
    /// Pages inserted by the last Next, kept so a later Next with a different selection can remove
    /// them before inserting the new provider's pages.
    /// </summary>
    private List<WizardPage> providerPages;

    #endregion

    /// <summary>
    /// The list is filled only once per page instance; going Back and reactivating keeps items and
    /// selection.
    /// </summary>
    private bool m_PageLoaded = false;

    #region LifecycleMethods

    public PageChooseDataProvider()
    {
      this.InitializeComponent();

      // Icon and tile sizes grow with the auto-scale factor so tiles keep their proportions at
      // higher DPI or larger fonts.
      var factor = this.GetAutoScaleFactor();

      this.imageList1.ImageSize = this.imageList1.ImageSize.Scale(factor);
      this.lstDataProviders.TileSize = this.lstDataProviders.TileSize.Scale(factor);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.components != null)
        {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #endregion

    #region WinformsDesignerStuff

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      var resources = new System.ComponentModel.ComponentResourceManager(typeof (PageChooseDataProvider));
      this.lstDataProviders = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.SuspendLayout();
      // 
      // lstDataProviders
      // 
      this.lstDataProviders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
      {
        this.columnHeader1,
        this.columnHeader2
      });
      resources.ApplyResources(this.lstDataProviders, "lstDataProviders");
      this.lstDataProviders.FullRowSelect = true;
      this.lstDataProviders.HideSelection = false;
      this.lstDataProviders.LargeImageList = this.imageList1;
      this.lstDataProviders.MultiSelect = false;
      this.lstDataProviders.Name = "lstDataProviders";
      this.lstDataProviders.ShowGroups = false;
      this.lstDataProviders.TileSize = new System.Drawing.Size(400, 40);
      this.lstDataProviders.UseCompatibleStateImageBehavior = false;
      this.lstDataProviders.View = System.Windows.Forms.View.Tile;
      this.lstDataProviders.DoubleClick += new System.EventHandler(this.lstDataProviders_DoubleClick);
      this.lstDataProviders.Resize += new System.EventHandler(this.lstDataProviders_Resize);
      this.lstDataProviders.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lstDataProviders_ItemSelectionChanged);
      // 
      // columnHeader1
      // 
      resources.ApplyResources(this.columnHeader1, "columnHeader1");
      // 
      // columnHeader2
      // 
      resources.ApplyResources(this.columnHeader2, "columnHeader2");
      // 
      // imageList1
      // 
      this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      resources.ApplyResources(this.imageList1, "imageList1");
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // PageChooseDataProvider
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CanBack = false;
      this.CanFinish = false;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.lstDataProviders);
      this.MinimumSize = new System.Drawing.Size(400, 200);
      this.Name = "PageChooseDataProvider";
      this.ShowBack = false;
      this.ResumeLayout(false);

    }

    #endregion

    protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
    {

      base.ScaleControl(factor, specified);

      this.lstDataProviders.ScaleControl(factor);
    }

    #region	Page Events

    /// <summary>
    /// Fills the list on first activation, then enables Next only when an item is selected.
    /// </summary>
    public override void Activate()
    {
      this.PageChooseDataProvider_Load(this, EventArgs.Empty);
      this.CanNext = this.lstDataProviders.SelectedItems.Count > 0;
      base.Activate();
    }

    public override bool Next()
    {
      if (!this.CanNext)
      {
        return false;
      }

      using (new WaitCursor())
      {
        var wizard = (ImportWizard) this.ParentWizard;
        // Registered providers are stored as a Type, so each Next creates a new instance;
        // event-supplied ones are reused.
        if (this.lstDataProviders.SelectedItems[0].Tag is Type)
        {
          wizard.DataProvider =
            (IDataProviderUI) Activator.CreateInstance((Type) this.lstDataProviders.SelectedItems[0].Tag);
        }
        else
        {
          wizard.DataProvider =
            (IDataProviderUI) this.lstDataProviders.SelectedItems[0].Tag;
        }

        var provider = wizard.DataProvider;

        // Providers marked with LateProviderCheckAttribute are checked here instead of while
        // listing. ILateProviderCheck does its own check and returns false without a message here;
        // other providers fall back to CanUseProvider and show an error box.
        if (provider.GetType().IsDefined(typeof (LateProviderCheckAttribute), false))
        {
          if (provider is ILateProviderCheck)
          {
            this.CanNext = ((ILateProviderCheck) (provider)).CheckCanUseProvider(this);
            if (!this.CanNext)
            {
              return false;
            }
          }
          else
          {
            this.CanNext = provider.CanUseProvider;
            if (!this.CanNext)
            {
              MessageBox.Show(
                this,
                Resources.ErrApplicationNotInstalled,
                Application.ProductName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
              return false;
            }
          }
        }

        if (this.providerPages != null)
        {
          foreach (var page in this.providerPages)
          {
            wizard.RemovePage(page);
          }
        }

        this.providerPages = wizard.DataProvider.PropertyPages;
        if (this.providerPages != null)
        {
          // Provider pages go right after this page: with two pages they take indices 1 and 2, and
          // NextPage jumps to the first.
          int index = 1;
          foreach (var page in this.providerPages)
          {
            wizard.InsertPage(
              page,
              index);
            index++;
          }

          if (this.providerPages.Count > 0)
          {
            wizard.NextPage = this.providerPages[0];
          }
        }


        Telemetry.LogAction(string.Format("ImportWizard: Select Provider: {0}", wizard.DataProvider.GetType()));
        return base.Next();
      }
    }
    #endregion

    #region AddProvider
    /// <summary>
    /// Requires the parent wizard to be an EMStdImportWizard. Site providers get a service provider
    /// before title, icon and availability are read.
    /// </summary>
    void AddProvider(IDataProvider p, Type t)
    {
      var wizard = (EMStdImportWizard)this.ParentWizard;

      var scale = this.GetAutoScaleFactor().FromGDI();

      var args = new IconProviderArgs(
        new Drawing.Size(32, 32).Scale(scale),
        this.lstDataProviders.BackColor.FromGDI(),
        WinformsFactory.Default);

      var siteProvider = p as IServiceProviderSite;
      if (siteProvider != null)
      {
        siteProvider.ServiceProvider = wizard.CreateServiceProvider();
      }

      var caption = p.Title;
      var description = p.Description;
      var icon = p.GetIcon(args);
      var canSerialize = p.CanSerialize;

      var canUseProvider = true;

      // Late-check providers stay listed here; their availability is decided in Next.
      if (!p.GetType().IsDefined(typeof(LateProviderCheckAttribute), false))
      {
        canUseProvider = p.CanUseProvider;
      }

      ListViewItem li;
      // An image is added for every provider, even one filtered out below, so ImageIndex = Count -
      // 1 always points at the image just added.
      if(icon != null)
      {
        this.imageList1.Images.Add(icon.ToGDI());
      }
      else
      {
        var img = XamlImageCache.Instance.GetBitmap("UnknownProvider", Common.Resources.Datenimport, this.imageList1.ImageSize.FromGDI()).ToGDI();
        this.imageList1.Images.Add(img);
      }

      li = new ListViewItem(caption);
	  if (t != null)
	  {
          li.Tag = t;
      } else
      {
          li.Tag = p;

      }
      li.ImageIndex = this.imageList1.Images.Count - 1;
      li.SubItems.Add(" ");
      // Listed only when the provider is usable and, when linking, can serialize. Example: linking
      // with a non-serializable provider hides it; importing shows it.
      if (((canSerialize && wizard.Verknuepfen) || (!wizard.Verknuepfen)) & (canUseProvider))
      {
        this.lstDataProviders.Items.Add(li);
      }
    }
    #endregion

    #region	Event handlers
    private void PageChooseDataProvider_Load(object sender, EventArgs e)
    {
      if (m_PageLoaded)
      {
        return;
      }

      m_PageLoaded = true;
      var wizard = (ImportWizard)this.ParentWizard;

      // Items and images are cleared together so image indices stay aligned with the items added
      // afterwards.
      this.lstDataProviders.Items.Clear();
      this.imageList1.Images.Clear();

      var providerCollection = DataProviderCollection.ProviderCollection;

      foreach (Type t in providerCollection.Values)
      {
        if (t == null)
        {
          continue;
        }

        try
        {
          var provider = (IDataProvider)Activator.CreateInstance(t);
          AddProvider(provider, t);
        }
        catch (Exception ex)
        {
          // A provider whose constructor or listing throws is logged and skipped, and the loop
          // goes on with the next type.
          ex.TraceError(true);
        }

      }

      if (QueryAditionalProviders != null)
      {
        try
        {
          var args = new QueryAditionalProviderArgs();
          QueryAditionalProviders(this, args);

          foreach (var item in args.Providers)
          {
            AddProvider(item, null);
          }
        }
        catch (Exception ex)
        {
          // An exception from any handler or AddProvider here drops all remaining event-supplied
          // providers.
          ex.TraceError(true);
        }
      }

      if (this.lstDataProviders.Items.Count > 0)
      {
        // Selecting the first item raises ItemSelectionChanged, which enables Next.
        this.lstDataProviders.Items[0].Selected = true;
      }
    }

    private void lstDataProviders_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
      this.CanNext = this.lstDataProviders.SelectedItems.Count > 0;
    }

    private void lstDataProviders_DoubleClick(object sender, EventArgs e)
    {
      // GoNext does not ask the page: Next chooses the provider and inserts its pages first, as for Weiter.
      if (this.Next())
      {
        this.ParentWizard.GoNext();
      }
    }

    /// <summary>
    /// Tile width follows the list's client width so each provider takes a full row; the tile
    /// height is kept.
    /// </summary>
    private void lstDataProviders_Resize(object sender, EventArgs e)
    {
      var oldSize = this.lstDataProviders.TileSize;
      oldSize.Width = this.lstDataProviders.ClientSize.Width;

      this.lstDataProviders.TileSize = oldSize;
    }
    #endregion
  }

  #endregion
}
