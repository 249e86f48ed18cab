/*
 * Base page for the per-level steps of the new-hierarchy wizard: each page is tied to one level
 * through EbenenID, reads that level's creation settings from the parent wizard, and offers shared
 * helpers for listing usable data sources, resolving bindable objects to a DataSource,
 * preselecting a table and checking key lengths. When a page's choices change, ResetFutureSettings
 * lets later pages for the same or deeper levels clear their settings through the overridable
 * ResetSettings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;

using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers;
using AssemblyGlobalProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;

using BriveVik.Common.Logging;

using BriveVik.Data.Common;

using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Factories;

using BriveVik.Easymap.Aggregation.Data;

using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;

using static BriveVik.Maps.Aggregation.Physical.AggregationStructure;

using BriveVik.Common.Collections;

using BriveVik.Common.ComponentModel;

using BriveVik.Maps.Aggregation.AggregateData;

using BriveVik.Maps.Aggregation.Physical;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages
{
  /// <summary>
  /// Wizard-Seite, die einen Aggregationsebenen-Umsetzer darstellt. Diese Basis-Klasse
  /// stellt einige dafür allgemein benötigte Funktionen und Eigenschaften bereit.
  /// </summary>
  public class NewHierarchyStrutureWizardPage : NewHierarchyWizardPage
  {
    public NewHierarchyStrutureWizardPage()
    {
      InitializeComponent();
      // The designer-applied scale mode must match DefaultAutoScaleMode, which the base page sets
      // to Inherit, before the font-based scaling is applied.
      TraceHelper.Assert(this.AutoScaleMode == this.DefaultAutoScaleMode);
      ApplyAutoScaleModeFont(typeof(NewHierarchyStrutureWizardPage));
    }

    /// <summary>
    /// Gibt an, für welche Ebene diese Seite gilt bzw. welche Ebenen-ID die vorhergehende Strukstur/Ebene hat.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int EbenenID { get; set; }

    /// <summary>
    /// Gibt an wie tief diese Seite in der Hierarchie liegt
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int HierarchieLevel
    {
      get
      {
        int count = 0;
        // Follows BaseLayer from the root while the layer is an AggregationStructure, e.g. root A
        // on aggregation B on a geographic layer gives count 2, so EbenenID 1 yields level 3; a
        // non-aggregation root gives count 0.
        for (IGeographicStructure gs = this.CreationInfo.RootStructure; gs is AggregationStructure; gs = ((AggregationStructure) gs).BaseLayer)
        {
          count++;
        }
        return this.EbenenID + count;
      }
    }

    internal StructureCreationInfo ThisStructureCreationInfo
    {
      get
      {
        // Looked up anew on each access from the wizard's shared creation info by EbenenID.
        return this.ParentWizard.CreationInfo.GetStructureInfo(this.EbenenID);
      }
    }

    protected virtual void ResetFutureSettings()
    {
      InternalResetFutureSettings();
    }

    /// <summary>
    /// Setzt alle Settings übergeordneter Seiten zurück, die später (mit größerer Ebenen-ID) kommen.
    /// </summary>
    private void InternalResetFutureSettings()
    {
      // Walks only the pages after this one in wizard order; pages that are not structure pages or
      // belong to a lower level are skipped, so earlier levels keep their choices.
      for (int wl = this.ParentWizard.GetPageIndex(this) + 1; wl < this.ParentWizard.PageCount; wl++)
      {
        if (!(this.ParentWizard.Pages[wl] is NewHierarchyStrutureWizardPage whsp) || whsp.EbenenID < this.EbenenID)
          continue;

        whsp.ResetSettings();
      }
    }

    /// <summary>
    /// No-op here; derived pages override it to clear what they store, and it is invoked from an
    /// earlier page's ResetFutureSettings.
    /// </summary>
    protected virtual void ResetSettings()
    {
      return;
    }

    /// <summary>
    /// Null if no component carries the updated structure name or it is not an
    /// AggregationStructure.
    /// </summary>
    internal AggregationStructure UpdatedStructure => Document.AggregationStructureManager.FindComponentByName(ThisStructureCreationInfo.UpdatedStructureName) as AggregationStructure;

    protected static int GetMaxValueLen(Column c)
    {
      // Length of the longest column value in its ToString form, as measured by LongestTextLen.
      return c.LongestTextLen(w => w.ToString());
    }

    private static bool IsValidDataSource(ILTComponent ds)
    {
      // Tested first so structural aggregation data sources are rejected even if they also match
      // an accepted type below.
      if (ds is IAggregationStructuralDataSource)
        return false;

      if (ds is ProviderBasedDataSource)
        return true;

      if (ds is EMView)
        return true;

      // Geographic layers count as sources only while extended editing is allowed.
      if (AssemblyGlobalProperties.AllowExtendedEditing())
      {
        if (ds is GeographicLayer)
          return true;
      }

      return false;
    }

    protected IEnumerable<ILTComponent> ValidStructualDataSources
    {
      get
      {
        foreach (ILTComponent ds in Document.DataSources)
        {
          if (!IsValidDataSource(ds))
            continue;

          yield return ds;
        }
      }
    }

    public bool AllowVerknuepfteDatenForEditableTables { get; set; }

    protected bool CheckVerknuepfteDatenErlaubt(ILTComponent c)
    {
      if (!(c is ProviderBasedDataSource pbds))
        return false;

      // Persisting provider sources pass only when AllowVerknuepfteDatenForEditableTables is set;
      // temporary sources of the wizard never pass.
      if (pbds.PersistData && !this.AllowVerknuepfteDatenForEditableTables)
        return false;

      if (this.ParentWizard.IsTemporaryDataSource(pbds))
        return false;

      return true;
    }

    /// <summary>
    /// Unwraps list sources recursively through GetList until a DataSource or an ITypedList
    /// appears; an ITypedList is wrapped in a new DataSource, and anything else, including a null
    /// list, yields null.
    /// </summary>
    internal static DataSource GetDataSource(object obj)
    {
      if (obj is DataSource source)
        return source;
      else if (obj == null)
        return null;
      else if (obj is IDataSourceSource listSource1)
        return GetDataSource(listSource1.GetList());
      else if (obj is IListSource listSource)
        return GetDataSource(listSource.GetList());
      else if (obj is ITypedList)
        return new DataSource(obj, true);
      else
        return null;
    }

    /// <summary>
    /// Prefers the first EMDataSource that is not one of the three Agg source types; otherwise
    /// falls back to the first table, or null when tables is empty.
    /// </summary>
    protected virtual object GetPreselectedTable(IEnumerable tables)
    {
      foreach (object o in tables)
      {
        if (o is AggEMDataSource || o is AggDependentDataSource || o is AggCopiedEMDataSource)
          continue;

        if (o is EMDataSource)
          return o;
      }

      return tables.Cast<object>().FirstOrDefault();
    }

    protected bool CheckKeyColumn(bool showMsg, Column c)
    {
      // A HierarchicalKeyLen of zero or less means no limit, and a missing column passes as well.
      if (this.ThisStructureCreationInfo.HierarchicalKeyLen <= 0 || c == null)
        return true;

      int keylen = GetMaxValueLen(c);
      // E.g. a limit of 4 with a longest value of 5 characters fails, while 4 or fewer passes.
      if (keylen <= this.ThisStructureCreationInfo.HierarchicalKeyLen)
        return true;

      // The format arguments supply the plural entity name, the allowed length, the column caption
      // and the found length, in that order.
      string msg = string.Format(localizedTextMsgGebietsnummernUngueltig.Value, this.ThisStructureCreationInfo.PluralEntityName, this.ThisStructureCreationInfo.HierarchicalKeyLen, c.Caption, keylen);
      // A message box is shown on failure only when showMsg is true.
      if (showMsg)
        MessageBox.Show(this, msg, localizedTextUngueltigeEinstellung.Value, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      return false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewHierarchyStrutureWizardPage));
      this.localizedTextMsgGebietsnummernUngueltig = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextUngueltigeEinstellung = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.SuspendLayout();
      // 
      // localizedTextMsgGebietsnummernUngueltig
      // 
      resources.ApplyResources(this.localizedTextMsgGebietsnummernUngueltig, "localizedTextMsgGebietsnummernUngueltig");
      // 
      // localizedTextUngueltigeEinstellung
      // 
      resources.ApplyResources(this.localizedTextUngueltigeEinstellung, "localizedTextUngueltigeEinstellung");
      // 
      // NewHierarchyStrutureWizardPage
      // 
      resources.ApplyResources(this, "$this");
      this.Name = "NewHierarchyStrutureWizardPage";
      this.ResumeLayout(false);

    }

    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextMsgGebietsnummernUngueltig;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextUngueltigeEinstellung;
    private System.ComponentModel.IContainer components = null;
  }
}
