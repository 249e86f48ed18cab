/*
 * Wizard page for editing the RowStateManager's register, where each entry binds a data source
 * column to a layer identified by its key. On activation the register is cleaned up and loaded
 * into the grid, one row per entry, with the entry kept in the row's Tag. On Finish the rows are
 * written back and new complete rows are added. Entries whose rows were removed or left incomplete
 * are collected in _DeleteEntriesList and deleted at the end. RowStateManager must be set before
 * the page activates, as ShowDialog does, and holding only Shift at activation also shows hidden
 * entries and widens the layer lookup to AllLayers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.Controls.Controls;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Data.Common;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Easymap.App.DataManager.EMRowState.UI
{
  public partial class PageEditRowState : WizardPage
  {
    /// <summary>
    /// Register entries to remove on Finish. It is filled by Grid_ItemRemoved and by incomplete
    /// rows, and cleared on each activation.
    /// </summary>
    private List<RowStateManager.RegistrationEntry> _DeleteEntriesList = new List<RowStateManager.RegistrationEntry>();

    public PageEditRowState()
    {
      InitializeComponent();
      grid.AvailableLayersRequested += new EventHandler<KopplungList.AvailableLayersEventArgs>(Grid_AvailableLayersRequested);
      grid.CanShowZuordnungsstatistikChanged += new EventHandler(Grid_CanShowZuordnungsstatistikChanged);
      grid.ItemRemoved += new EventHandler<KopplungList.ItemRemovedEventArgs>(Grid_ItemRemoved);
    }

    public RowStateManager RowStateManager { get; set; }

    #region Show Dialog

    public static DialogResult ShowDialog(IWin32Window wndParent, RowStateManager rowStateManager)
    {
      using (PageEditRowState p = new PageEditRowState())
      using (WizardDialog d = new WizardDialog())
      {
        p.RowStateManager = rowStateManager;
        d.WizardMode = WizardModes.Flat;
        d.UsePageCaptionAsTitle = true;
        d.Pages.Add(p);
        d.SetHelpProvider("Dialog_Kopplung");
        return d.ShowDialog(wndParent);
      }
    }

    #endregion

    #region Content

    private IEnumerable<ILTComponent> Tables
    {
      get { return RowStateManager.Document.DataSources.Where(ds => ds is EMDataSource || ds is EMView); }
    }

    private IEnumerable<ILTComponent> Layers
    {
      // Only geographic layers that CanSelectChilds, deduplicated by key.
      get { return RowStateManager.Document.DataSources.Where(ds => ds is GeographicLayer && ((GeographicLayer)ds).CanSelectChilds).Distinct(new _eq()); }
    }
    
    private IEnumerable<ILTComponent> AllLayers
    {
      get { return GetAllLayers(RowStateManager.Document); }
    }

    internal static IEnumerable<ILTComponent> GetAllLayers(EMDocument doc)
    {
      // Like Layers, but also includes SelfDrawnAnalysisLayer items. On this page AllLayers is
      // read only when hidden entries are shown.
      return doc.DataSources.Where(ds => ds is GeographicLayer && ((GeographicLayer)ds).CanSelectChilds || ds is SelfDrawnAnalysisLayer).Distinct(new _eq());
    }

    /// <summary>
    /// Compares components by their Key() values with ==. A null key hashes to 0.
    /// </summary>
    class _eq : IEqualityComparer<ILTComponent>
    {
      public bool Equals(ILTComponent x, ILTComponent y) { return x.Key() == y.Key(); }
      public int GetHashCode(ILTComponent obj) { return obj.Key()?.GetHashCode() ?? 0; }
    }

    /// <summary>
    /// Returns the caption used to sort entries, or null when the named data source no longer
    /// exists. Null captions sort first.
    /// </summary>
    private string _TblCaption(string dsName)
    {
      ILTComponent p = RowStateManager.Document.FindNamedObject(dsName);
      if (p == null) return null;

      return p.Caption;
    }
    #endregion

    #region Wizard Steps

    private void PageEditRowState_PageActivating(object sender, EventArgs e)
    {
      // The button moves into the wizard's bottom panel while the page is active, and
      // PageDeactivating takes it back out.
      ParentWizard.PanelBottom.Controls.Add(btnZuordnungsstatistik);

      grid.TableEnumerator = Tables;
      grid.TableUIDescriptor = UIDescriptors.TableUIDescriptor.Default;

      // Clearing the delete list drops removals left over from an earlier activation.
      RowStateManager.CleanUpReg();
      _DeleteEntriesList.Clear();

      // True only when Shift is held with no other modifier, read once at activation.
      bool showHidden = ModifierKeys == Keys.Shift;

      IOrderedEnumerable<RowStateManager.RegistrationEntry> xx = RowStateManager.Register.Where(reg => !reg.Hidden | showHidden).OrderBy(reg => _TblCaption(reg.DataSourceName));

      foreach(RowStateManager.RegistrationEntry reg in xx)
      {
        KopplungList.RowValues vals = new KopplungList.RowValues();

        vals.DataSource = RowStateManager.Document.FindNamedObject(reg.DataSourceName);
        IDataSource ds = vals.DataSource.ToDataSource();
        if (ds != null)
          vals.BoundColumn = ds.Columns[reg.ColumnName];
        // If no layer in the list matches LayerKey, BoundLayer stays null, and
        // PageEditRowState_FinishPressed will then delete this entry as incomplete.
        vals.BoundLayer = (showHidden ? AllLayers : Layers).Where(l => l.Key() == reg.LayerKey).FirstOrDefault();
        vals.Tag = reg;

        this.grid.Add(vals);
      }
    }

    private void PageEditRowState_FinishPressed(object sender, CancelEventArgs e)
    {
      foreach(KopplungList.RowValues rv in grid.CurrentItems)
      {
        // A row missing its data source, column or layer is not saved. If it came from the
        // register, its entry is queued for deletion; a new row is simply dropped.
        if (rv.DataSource == null || rv.BoundColumn == null || rv.BoundLayer == null)
        {
          if (rv.Tag is RowStateManager.RegistrationEntry)
            _DeleteEntriesList.Add((RowStateManager.RegistrationEntry)rv.Tag);
          continue;
        }

        RowStateManager.RegistrationEntry regEntry = new RowStateManager.RegistrationEntry();

        // Existing entries are updated in place. New ones are added to Register first and then
        // filled below through the same reference.
        if (rv.Tag is RowStateManager.RegistrationEntry)
          regEntry = (RowStateManager.RegistrationEntry)rv.Tag;
        else
          RowStateManager.Register.Add(regEntry);

        regEntry.DataSourceName = rv.DataSource.Name;
        regEntry.DataSource = null;
        regEntry.ColumnName = rv.BoundColumn.Name;
        regEntry.LayerKey = rv.BoundLayer.Key();
      }

      // Deletions run after the update loop, so entries queued by Grid_ItemRemoved and by
      // incomplete rows are removed together before the final cleanup.
      foreach(RowStateManager.RegistrationEntry reg in _DeleteEntriesList)
        RowStateManager.Register.Remove(reg);

      RowStateManager.CleanUpReg();
    }

    private void PageEditRowState_PageDeactivating(object sender, EventArgs e)
    {
      ParentWizard.PanelBottom.Controls.Remove(btnZuordnungsstatistik);
    }
    #endregion

    #region AvailableLayers

    /// <summary>
    /// Yields geographic layers whose logical layer is an area, area text, border or point layer,
    /// excluding AnalysisGeographicLayer and dead-border layers. It then yields self-drawn analysis
    /// layers that AllowAnalysisBinding accepts for the given data source. The sequence is
    /// evaluated lazily.
    /// </summary>
    public static IEnumerable<WindowlessComponent> GetAvailableLayers(IEnumerable<ILTComponent> list, object dataSource)
    {
      foreach (var l in list.OfType<GeographicLayer>())
      {
        bool allow = l.LogicalLayer is Maps.Providers.ILogicalAreaLayer;
        allow |= l.LogicalLayer is Maps.Providers.ILogicalAreatextLayer;
        allow |= l.LogicalLayer is Maps.Providers.ILogicalBorderLayer;
        allow |= l.LogicalLayer is Maps.Providers.ILogicalPointLayer;
        allow &= !(l is AnalysisGeographicLayer);
        allow &= !(l.LogicalLayer is Maps.Providers.ILogicalDeadBorderLayer);
        if (allow)
          yield return l;
      }

      foreach (var l in list.OfType<SelfDrawnAnalysisLayer>())
      {
        if (AllowAnalysisBinding(l, dataSource))
          yield return l;
      }
    }

    public static bool AllowAnalysisBinding(SelfDrawnAnalysisLayer sl, object dataSource)
    {
      // Analysis layers not based on records are always allowed. Record-based ones are allowed
      // only when bound to the same data source object.
      RecordbasedAnalysis an = sl.Analyse as RecordbasedAnalysis;
      if (an == null) return true;

      return an.DataSource == dataSource;
    }

    private void Grid_AvailableLayersRequested(object sender, KopplungList.AvailableLayersEventArgs e)
    {
      object ds = e.DataSource;
      // With no data source, AvailableLayers is left as it was.
      if (ds == null)
        return;

      // ToList evaluates the lazy sequence now, against the document's current layers.
      e.AvailableLayers = GetAvailableLayers(this.Layers, ds).ToList();
    }
    #endregion
    
    #region Statistic

    private void Grid_CanShowZuordnungsstatistikChanged(object sender, EventArgs e)
    {
      btnZuordnungsstatistik.Enabled = grid.CanShowZuordnungsstatistik;
    }

    private void btnZuordnungsstatistik_Click(object sender, EventArgs e)
    {
      // Does nothing unless the grid currently allows the statistic.
      if (!grid.CanShowZuordnungsstatistik)
        return;
      grid.ShowZuordnungsstatistik(this);
    }
    #endregion


    private void Grid_ItemRemoved(object sender, KopplungList.ItemRemovedEventArgs e)
    {
      // Only rows loaded from the register carry an entry in Tag, so removing an unsaved row needs
      // no deletion.
      if (e.RemovedItem.Tag is RowStateManager.RegistrationEntry)
        _DeleteEntriesList.Add((RowStateManager.RegistrationEntry)e.RemovedItem.Tag);
    }
  }
}
