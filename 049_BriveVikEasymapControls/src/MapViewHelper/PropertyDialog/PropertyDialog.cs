namespace BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;
  using BriveVik.Common;
  using BriveVik.Common.Collections;
  using BriveVik.Common.ComponentModel;
  using BriveVik.Common.Controls;
  using BriveVik.Common.Controls.Localization;
  using BriveVik.Common.Controls.PropertyEditors;
  using BriveVik.Common.Controls.Wizard;
  using BriveVik.Common.Controls.Wizard.Special;
  using BriveVik.Common.Graphics;
  using BriveVik.Common.Help;
  using BriveVik.Common.Interfaces;
  using BriveVik.Common.Winforms.ComponentModel;
  using BriveVik.Drawing.Winforms;
  using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;

  /// <summary>
  /// Zeigt einen oder mehrere Eigenschaftendialoge als Assistent an
  /// </summary>
  public class PropertyDialog : WizardDialog, IServiceProvider
  {
    /// <summary>
    /// Konstruktor
    /// </summary>
    public PropertyDialog()
    {
      this.InitializeComponent();
      this.CaptionXamlImageDefinition = BriveVik.Common.Resources.Properties;
      // The window keeps the title its caller gives it; a page's caption stands on its tab and in the heading.
      this.UsePageCaptionAsTitle = false;
    }

    static void SetLTHelpObject(Control c, object obj, bool skipIfNoHelpSupported, HelpProvider helpProvider)
    {
      var lth = helpProvider as LTHelpProvider;
      if (lth != null)
      {
        lth.SetLTHelpObject(c, obj, skipIfNoHelpSupported);
      }
    }

    /// <summary>
    /// Das zu untersuchende Objekt
    /// </summary>
    public object SelectedObject
    {
      get
      {
        if (m_SelectedObjects?.Length > 0)
          return m_SelectedObjects[0];
        return null;
      }
      set
      {
        // The single object becomes the whole selection, so SelectedObjects reads back a
        // one-element array.
        m_SelectedObjects = new object[] { value };

        var editedObject = value;

        Pages.Clear();
        SetLTHelpObject(this, editedObject, false, HelpProvider);

        if (editedObject is IEditingMetaDescription)
        {
          // Caption und Description für editedObject holen
          var metaDesc = (IEditingMetaDescription)editedObject;
          Caption = metaDesc.ObjectDescription;
          Description = metaDesc.EditHints;
          // An identical description adds nothing under the caption, so it is cleared.
          if (object.Equals(Caption, Description))
            Description = string.Empty;

          ConstantHeader = true;
        }

        // CaptionImage holen
        var autoScaleFactor = this.GetAutoScaleFactor();
        if (editedObject is IIconProvider)
        {
          // The 85×60 base size is scaled by the form's auto-scale factor. At a factor of 1.5 the
          // icon is 128×90.
          Size imageSize = new Size(85, 60).Scale(autoScaleFactor);
          this.CaptionImage = ((IIconProvider)editedObject)
            .GetIcon(new IconProviderArgs(imageSize.FromGDI(), PanelTitle.BackColor.FromGDI(), WinformsFactory.Default))
            .ToGDI();
        }

        // Seiten holen
        IEnumerable<WizardPage> pages = GetPropertyPagesForSingle(editedObject, this.HelpProvider, this);
        this.Pages.Clear();
        this.Pages.AddRange(pages.ToArray());

        // Initial-Seite ermitteln: die mit dem niedrigsten TabIndex (hoffentlich ist es Allgemein)
        var initialPage = pages.WhereMin((_p) => ((Control)_p).TabIndex);
        if (initialPage != null)
          this.InitialPage = initialPage;

        // Pages are rebuilt here, so the read-only state has to be applied again to the new pages.
        if (ReadOnly)
          ApplyReadOnly();
      }
    }

    /// <summary>
    /// Returns Wizardpages using IWinformsPropertyPageEditor and also another property grid as page, if same obj
    /// supports winforms property pages and propertygrid
    /// </summary>
    /// <param name="value">Instance</param>
    /// <param name="helpProvider">Provider</param>
    /// <param name="serviceProvider">Serviceprovider</param>
    /// <returns>collection of wizardpages</returns>
    public static IEnumerable<WizardPage> GetPropertyPagesForSingle(
      object value, 
      HelpProvider helpProvider,
      IServiceProvider serviceProvider)
    {
      // A null result means there are no property pages, and a categorized property grid is used
      // as the only page.
      var propPagesResult = value.CreatePropertyPages(serviceProvider);
      var pages = new List<WizardPage>();
      if (propPagesResult != null)
      {
        foreach (var page in propPagesResult.PropertyPages)
        {
          var wizardPage = ToWizardPage(page, helpProvider, propPagesResult.CallerShouldDisposePropertyPages);
          pages.Add(wizardPage);
          // The TabIndex is copied so the single-object setter can pick the initial page from it.
          wizardPage.TabIndex = page.TabIndex;
        }

        return pages;
      }

      // Weder IWindowsPropertyPageEditor noch ISupportsPropertyPages: Properties gibt es immer
      var properties = new PageProperties { UseAutoCaption = false, SelectedObject = value };
      properties.PropertyGrid.PropertySort = PropertySort.Categorized;
      
      pages.Add(properties);
      return pages;
    }

    static WizardPage ToWizardPage(Control c, HelpProvider helpProvider, bool callerShouldDisposePropertyPages)
    {
      WizardPage wizardPage;
      if (c is WizardPage)
      {
        wizardPage = (WizardPage)c;
        SetLTHelpObject(wizardPage, c, true, helpProvider);
      }
      else
      {
        var hostingPage = new ControlHostingPage();
        wizardPage = hostingPage;
        // MinimumSize nur für PropertyGrid und SettingsGrid setzen, da sonst z.B. TableLayoutPanel mit FormBorderstyle.Fixedxx nicht mehr resize kann
        if (c is PropertyGrid || c is SettingsGrid)
        {
          // The minimum size only applies to PropertyGrid and SettingsGrid. Other hosted controls,
          // for example a TableLayoutPanel in a fixed-border form, would otherwise no longer
          // resize.
          c.MinimumSize = new Size(c.GetDpiAware(100), c.GetDpiAware(40));
        }
        hostingPage.Control = c;
        wizardPage.Description = string.Empty;
        wizardPage.Caption = c.Name;
        // The hosting page disposes the control only when the editor hands ownership to the
        // caller.
        hostingPage.DisposeControl = callerShouldDisposePropertyPages;
        SetLTHelpObject(wizardPage, c, true, helpProvider);
      }

      if (c is CommitablePropertyGrid)
      {
        CommitablePropertyGrid grid = (CommitablePropertyGrid)c;
        // Grid clean-up runs for both wrapped and native wizard pages.
        grid.RemoveSelectedGridItem();
        grid.OrderCommands();
      }


      return wizardPage;
    }

    static string GetDefaultCaption(Control c)
    {
      var wp = c as WizardPage;
      return wp?.Caption ?? c.Name;
    }

    static string GetPageCaption(PropertyGridInfo pg, int pageIndex, string defaultCaption)
    {
      string result = defaultCaption;
      if (pageIndex == 0)
      {
        // ist erste Seite: es sind Properties --> soll Allgemein heissen
        if (pg.SelectedObject is GenericSurrogate || pg.SelectedObject is CompoundLayerSurrogateAllgemein)
          result = WindowlessComponents.WindowlessComponents_Resources.Allgemein;
      }
      return result;
    }

    /// <summary>Mehrere ausgewählte Objekte</summary>
    public object[] SelectedObjects
    {
      get
      {
        return m_SelectedObjects;
      }
      set
      {
        // A one-element array takes the single-object path, which also sets the initial page and
        // sizes the caption icon.
        if (value != null && value.Length == 1)
        {
          SelectedObject = value[0];
          return;
        }
        // Throws on null, because ToArray is called on value. An empty array is stored but adds no
        // pages and leaves the header unchanged.
        m_SelectedObjects = value.ToArray();
        if (value.Length == 0)
          return;

        Caption = locTextCaptionMultipleObj;
        Description = locTextDescriptionMultipleObjects;

        if (value[0] is IIconProvider)
        {
          // Reuses the current CaptionImage size, so it expects a caption image to exist already.
          // The icon comes from the first object only.
          CaptionImage = ((IIconProvider)value[0])
            .GetIcon(new IconProviderArgs(CaptionImage.Size.FromGDI(), PanelTitle.BackColor.FromGDI(), WinformsFactory.Default))
            .ToGDI();
        }

        ConstantHeader = true;

        using (new PleaseWait(this))
        {
          IEnumerable<WizardPage> pages = GetPropertyPagesForMultiple(value, this);
          Pages.Clear();
          Pages.AddRange(pages.ToArray());
        }

        if (ReadOnly)
          ApplyReadOnly();
      }
    }

    /// <summary>Gibt die Eigenschaftenseiten für mehrere Objekte zurück</summary>
    /// <param name="value"></param>
    /// <param name="serviceProvider"></param>
    /// <returns></returns>
    public static IEnumerable<WizardPage> GetPropertyPagesForMultiple(
      object[] value,
      IServiceProvider serviceProvider)
    {
      const bool mergeAllGeneralPropPages = true;
      const BriveVik.Common.PropertyGrid.MergeModes currentMergeMode = BriveVik.Common.PropertyGrid.MergeModes.PropertiesHavingNamedGroup;

      var sameTypes = true;
      if (value.Length == 0)
        return new WizardPage[0];

      // Gibt es eine IPropertyPageEditor?
      var smallestType = value[0].GetType();
      var smallestObject = value[0];

      var wizardPages = new List<WizardPage>();

      // Walks the rest of the selection to find the most general type that every object derives
      // from. Object 0 is the starting candidate. If two types are not in a base/subclass
      // relation, the shared-editor path is dropped.
      for (int i = 1; i < value.Length; i++)
      {
        Type currentType = value[i].GetType();
        if (!(currentType == smallestType || currentType.IsSubclassOf(smallestType)))
        {
          // alle Objekte sollen einen gemeinsamen kleinsten Typ haben
          if (smallestType.IsSubclassOf(currentType))
          {
            smallestType = currentType;
            smallestObject = value[i];
          }
          else
          {
            sameTypes = false;
            break;
          }
        }
      }

      // editor holen
      var winformsEditor = TypeDescriptor.GetEditor(
        smallestType,
        typeof(WinformsPropertyPageEditor)) as WinformsPropertyPageEditor;

      // A shared editor is used only when there is a common type, it has a
      // WinformsPropertyPageEditor, and that editor accepts the whole selection. Otherwise the
      // pages are merged per caption below.
      sameTypes &= (winformsEditor != null);

      // gibt es kleinsten Typ mit einem Editor, der mehrere Objecte unterstützt?
      if (sameTypes)
        sameTypes &= winformsEditor.SupportsPropertyPages(
          new PropertyPageEditorArgs(value, serviceProvider));

      if (sameTypes)
      {
        var propPagesResult = winformsEditor.CreatePropertyPages(
          new PropertyPageEditorArgs(value, serviceProvider));
        if (propPagesResult == null || propPagesResult.PropertyPages.IsEmpty())
          return new WizardPage[0];

        foreach (Control c in propPagesResult.PropertyPages)
        {
          var wizardPage = ToWizardPage(c, null, propPagesResult.CallerShouldDisposePropertyPages);
          wizardPages.Add(wizardPage);
        }

        return wizardPages;
      }

      // Dictionary enthält die gemeinsamen Eigenschaftenseiten
      var commonPropPages = new Dictionary<string, List<object>>();

      // Liste enthält Zuordnung der Gruppe(index) zu den Eigenschaftenseiten (hauptsächlich geht es um Gruppe "Allgemein", die zuvorderst sein soll)
      var sortedPageCaptions = new List<string>();
      // Index 0 is held by the empty caption. Objects without property pages are grouped under it,
      // so that page sorts first.
      sortedPageCaptions.Add(string.Empty); // unsere Allgemein-Seite hat ein Index #0

      // 1. Suchen wir mal die gemeinsamen Eigenschaftenseiten
      // 2 Iterationen: erste schaut, ob es Eigenschaftenseiten gibt,
      // die bei allen Objekt vorkommt (wenn es keine gibt, dann in Iteration 2 alle Seiten als Allgemein zusammenfassen)
      for (var passIteration = 0; passIteration <= 1; passIteration++)
      {
        commonPropPages.Clear();

        for (var i = 0; i < value.Length; i++)
        {
          // Pages are created on each pass only to read the object their grid shows. When the
          // editor says the caller owns them, they are disposed straight after.
          var result = value[i].CreatePropertyPages(serviceProvider);
          if (result != null)
          {
            var pg = result.PropertyPages.ToArray();
            for (var j = 0; j < pg.Length; j++)
            {
              var pageInfo = GetPropertyGrid(pg[j]);
              if (pageInfo != null && pageInfo.SelectedObject != null)
              {
                // Captions überschreiben für Allgemein-Seite
                string pageCaption = GetPageCaption(pageInfo, j, GetDefaultCaption(pg[j]));
                // Page 0 of an object counts as its general page only when it shows a
                // GenericSurrogate or CompoundLayerSurrogateAllgemein. Other page-0 captions stay
                // as they are.
                if (mergeAllGeneralPropPages)
                {
                  if (passIteration == 1)
                    pageCaption = BriveVik.Common.Resources.TextAllgemein;
                }
                // in Liste einfügen
                commonPropPages.AddToList(pageCaption, pageInfo.SelectedObject);
                // sortiere # nächste
                if (!sortedPageCaptions.Contains(pageCaption))
                  sortedPageCaptions.Add(pageCaption);
              }
              if (result.CallerShouldDisposePropertyPages)
                pg[j].Dispose();
            }
          }
          else
          {
            // IWindowsPropertyPageEditor nicht vorhanden --> PropertyPage mit PropertyGrid als einzige Seite
            commonPropPages.AddToList(string.Empty, value[i]); // "" als Name
          }
        }

        // With PropertiesHavingNamedGroup, a caption counts only when every selected object has a
        // page under it. Example: for 3 objects, a caption with 2 entries is not common.
        bool noCommonPropPages = commonPropPages.Values.All(_s => _s.Count == 0);
        noCommonPropPages |= currentMergeMode == BriveVik.Common.PropertyGrid.MergeModes.PropertiesHavingNamedGroup && commonPropPages.Values.All(_s => _s.Count != value.Length);

        if (!noCommonPropPages)
        {
          break;
        }
      }

      wizardPages.Clear();
      // 2. Properties-Ansicht mit allen Seiten
      var pageProperties = new List<PageProperties>();
      foreach (var name in commonPropPages.Keys)
      {
        var lstObj = commonPropPages[name];
        if (lstObj.Count == 0)
          continue;
        // This is the same rule as the pass check: partial groups are dropped so a merged page
        // never shows settings that only some objects have.
        if (currentMergeMode == BriveVik.Common.PropertyGrid.MergeModes.PropertiesHavingNamedGroup && lstObj.Count != value.Length)
          continue;
        var props = new PageProperties();
        // Tag holds the caption's first-seen position and is the sort key, so the general page
        // (index 0) comes before the others.
        props.Tag = sortedPageCaptions.IndexOf(name);
        props.UseAutoCaption = false;
        props.Name = name;
        props.Caption = name;
        // A row's edit is one action for all the objects, as on the pages of one object or of several of one kind.
        props.PropertyGrid.ValueWriter = write => SurrogateHolderPropertyGrid.WriteAsOneAction(value.OfType<BriveVik.WindowlessComponents.WindowlessComponent>().ToArray(), write);
        // A single object goes into the grid directly. Several objects are wrapped in
        // MergedObjects, and a group whose merge yields no properties gets no page.
        if (lstObj.Count == 1)
          props.SelectedObject = lstObj[0];
        else
        {
          var mergedObjects = new BriveVik.Common.PropertyGrid.MergedObjects(lstObj, currentMergeMode);
          var prov = TypeDescriptor.GetProvider(typeof(BriveVik.Common.PropertyGrid.MergedObjects));
          if (mergedObjects.PropertyCount == 0)
            continue;
          props.SelectedObject = mergedObjects;
        }
        pageProperties.Add(props);
      }

      // sortieren
      pageProperties.Sort(
        (PageProperties p1, PageProperties p2) => ((int)p1.Tag).CompareTo((int)p2.Tag)
      );

      foreach (var props in pageProperties)
        wizardPages.Add(props);

      return wizardPages;
    }

    static PropertyGridInfo GetPropertyGrid(Control c)
    {
      var gridSelectedObject = c.GetPropertyGridSelectedObject();
      if (gridSelectedObject != null)
      {
        var info = new PropertyGridInfo();
        info.SelectedObject = gridSelectedObject;
        return info;
      }
      return null;
    }

    /// <summary>
    /// Für alle Seiten ist das Inputfocus gelockt
    /// </summary>
    public bool ReadOnly
    {
      get
      {
        return m_bReadOnly;
      }
      set
      {
        m_bReadOnly = value;
        ApplyReadOnly();
      }
    }

    void ApplyReadOnly()
    {
      // in Control.Enabled kann man zwar investieren, aber das Kind fängts an zu weinen, denn das Modul holt den
      // Inhalt der Controls auch im ReadOnly Modus... in Control.ReadOnly steht halt nur was drin, wenn das Control
      // es sowieso zu unterstützt
      foreach (WizardPage page in this.Pages)
      {
        // Disables each page instead of setting ReadOnly on controls, because few controls support
        // that. The module still reads control contents in read-only mode.
        page.Enabled = !this.ReadOnly;
      }
    }

    /// <summary>
    /// Gibt die Eigenschaftenseiten frei
    /// </summary>
    /// <param name="pages">Die zu entfernenden Pages</param>
    public static void ReleasePropertyPages(IEnumerable<WizardPage> pages)
    {
      // Copies the sequence first, because disposing a page can remove it from the collection
      // being enumerated.
      foreach (WizardPage page in pages.ToArray())
      {
        page.Dispose();
      }
    }

    #region IServiceProvider Members

    /// <summary>
    /// Wird beim Aufruf von IServiceContainer.GetService() ausgelöst
    /// </summary>
    public event ServiceRequiredEventHandler ServiceRequired;
    object RaiseServiceRequired(Type serviceType)
    {
      if (ServiceRequired == null)
        return null;

      var serviceArgs = new ServiceRequiredEventArgs(serviceType);
      // The last handler that sets ServiceInstance decides the result.
      ServiceRequired(this, serviceArgs);
      return serviceArgs.ServiceInstance;
    }

    object IServiceProvider.GetService(Type serviceType)
    {
      // Pages asking for IWin32Window get this dialog as their owner window. Every other service
      // goes to ServiceRequired and returns null when nobody handles it.
      if (serviceType == typeof(IWin32Window))
        return this;
      return RaiseServiceRequired(serviceType);
    }

    #endregion

    /// <summary>
    /// Freigeben von benutzten Resourcen
    /// </summary>
    /// <param name="disposing">true wenn Resscourcen freigegeben werden müssen</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    class PropertyGridInfo
    {
      public object SelectedObject
      {
        get; set;
      }
    }

    #region Vom Windows Form-Designer generierter Code        
    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode kann 
    /// nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyDialog));
        locTextCaptionMultipleObj = new BriveVik.Common.Controls.Localization.LocalizedText(components);
        locTextDescriptionMultipleObjects = new BriveVik.Common.Controls.Localization.LocalizedText(components);
        this.SuspendLayout();
        // 
        // locTextCaptionMultipleObj
        // 
        resources.ApplyResources(locTextCaptionMultipleObj, "locTextCaptionMultipleObj");
        // 
        // locTextDescriptionMultipleObjects
        // 
        resources.ApplyResources(locTextDescriptionMultipleObjects, "locTextDescriptionMultipleObjects");
        // 
        // PropertyDialog
        // 
        this.ApplyPageImage = false;
        resources.ApplyResources(this, "$this");
        this.Name = "PropertyDialog";
        this.WizardMode = WizardModes.Wizard97New;
        this.ResumeLayout(false);

    }
    private BriveVik.Common.Controls.Localization.LocalizedText locTextDescriptionMultipleObjects;
    private System.ComponentModel.IContainer components;
    private BriveVik.Common.Controls.Localization.LocalizedText locTextCaptionMultipleObj;
    object[] m_SelectedObjects;
    bool m_bReadOnly;
    #endregion
  }
}
