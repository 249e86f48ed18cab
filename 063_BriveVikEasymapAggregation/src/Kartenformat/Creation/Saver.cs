/*
 * Writes a standalone map file built from one aggregation structure of the current document.
 * DoSave gathers component names through GetObjectsToCopy and copies them into a new empty
 * document via a clipboard data object. It then sorts the components so base structures come
 * first, makes structures read-only, forces provider data to persist, fills in the map properties
 * and saves. GetGeocoderDependencyError is a separate check that returns a message when layers use
 * data bound to geocoded location columns. The static WriteBrowseResult flag and the global backup
 * setting change only around the save: the backup setting is restored afterwards and the flag is
 * reset to false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.IO;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Components.PointStructures;
using BriveVik.Easymap.Aggregation.Data.CalculatedData;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.GlobalSettingsClasses;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Kartenformat.Creation
{
  public static class Saver
  {
    /// <summary>
    /// Yields names only, because the clipboard helper copies by name; the same name may be
    /// produced by more than one branch.
    /// </summary>
    static IEnumerable<string> GetObjectsToCopy(SaveInformation si)
    {
      // Without dependent structures, only the map itself and its direct, non-deleted dependants
      // that pass NurStandorte are taken. Otherwise every non-deleted layer below the map is taken
      // recursively, with no NurStandorte filter.
      if (!si.IncludeDependentStructures)
      {
        // 1.) Karte
        yield return si.Struktur.Name;

        // 2.) Standorte fuer Karte
        foreach (EMAggregationStructureComponent c in
        StructuralTree.NurStandorte(
         StructuralTree.KeineGeloeschten(
          StructuralTree.GetDirectDependentLayers(
           si.Struktur, si.Document.AggregationStructureManager.Strukturen))))
        {
          yield return c.Name;
        }
      }
      else
      {
        // 1.) / 2.) Karte + Standorte fuer Karte
        foreach (EMAggregationStructureComponent c in
          StructuralTree.GetThisAndDependentLayersRecursive(
          si.Struktur, StructuralTree.KeineGeloeschten(si.Document.AggregationStructureManager.Strukturen)))
        {
          yield return c.Name;
        }
      }

      // 3.) Ueberortsebenen (Kreise, Regierungsbezirke, Landesteile)
      foreach (IGeographicStructure ancestor in
        StructuralTree.GetBaseLayersRecursive(si.Struktur))
      {
        // Base layers that are not AggregationStructure instances, and the map itself, are
        // skipped. The remaining ancestors contribute only their direct, non-deleted location
        // layers, not their own structure.
        AggregationStructure current = ancestor as AggregationStructure;

        if (current != null && current != si.Struktur)
        {
          foreach (EMAggregationStructureComponent child in
            StructuralTree.NurStandorte(
              StructuralTree.KeineGeloeschten(
                StructuralTree.GetDirectDependentLayers(
                  current, si.Document.AggregationStructureManager.Strukturen))))
          {
            yield return child.Name;
          }
        }
      }
    }

    /// <summary>
    /// Returns null when nothing is found, so callers can treat a non-null result as a blocking
    /// error text. Each offending layer adds one line, and the closing resource text is appended
    /// once at the end.
    /// </summary>
    public static string GetGeocoderDependencyError(SaveInformation si)
    {
      StringBuilder sb = new StringBuilder();
      bool error = false;

      foreach (ILTComponent cp in si.Document.AggregationStructureManager.Items)
      {
        EMAggregationStructureComponent ebene = cp as EMAggregationStructureComponent;
        if (ebene != null)
        {
          DataSourceBasedDistrictDataProvider provider = ebene.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;

          if (provider != null && provider.DataSource != null)
          {
            DataSource ds = provider.DataSource;
            // Only bindings of type StandortPosGeocodedColumnBinding that target this data source
            // by name count. The message names the source of the first such binding only.
            IDataBinding[] bindings = si.Document.DataBindingManager.FindTo(ds.Name, typeof(StandortPosGeocodedColumnBinding));

            if (bindings.Length > 0)
            {
              error = true;

              ILTComponent component = si.Document.FindNamedObject(bindings[0].BindFrom);
              
              sb.Append(
                String.Format(Kartenformat_Resources.ErrEbeneVerwendetVerknuepfteBasisdaten + "\n", ebene.Caption, component.Caption));
            }
          }
        }

        EMPointStructure point = cp as EMPointStructure;
        if (point != null)
        {
          IDataSource ds = point.DataSource;
          // Unlike the structure branch, there is no null check here: the point structure's data
          // source is cast straight to ILTComponent to get its name.
          IDataBinding[] bindings = si.Document.DataBindingManager.FindTo(((ILTComponent)ds).Name, typeof(StandortPosGeocodedColumnBinding));

          if (bindings.Length > 0)
          {
            error = true;

            ILTComponent component = si.Document.FindNamedObject(bindings[0].BindFrom);
              
            sb.Append(
               String.Format(Kartenformat_Resources.ErrEbeneVerwendetVerknuepfteBasisdaten + "\n", point.Caption, component.Caption));
          }
        }
      }
      if (error)
      {
        sb.Append(Kartenformat_Resources.ErrRefx2EnthaeltGeokodierteStandorte);
        return sb.ToString();
      }
      else
        return null;
    }

    /// <summary>
    /// Comparison delegate for the Sort in DoSave. For two structures, a base relation decides
    /// first. Otherwise GetLevel values are compared; for example, levels 2 and 3 give -1, so the
    /// level-2 structure is placed first.
    /// </summary>
    static int CompareHierarchicalComponents(ILTComponent cp1, ILTComponent cp2)
    {
      AggregationStructure ags1 = cp1 as AggregationStructure;
      AggregationStructure ags2 = cp2 as AggregationStructure;

      // Two non-structures compare equal, and a non-structure always sorts before any structure.
      if (ags1 == null && ags2 == null)
        return 0;
      else if (ags1 == null)
        return -1;
      else if (ags2 == null)
        return 1;
      else
      {
        if (StructuralTree.IsBaseOf(ags1, ags2))
          return -1;
        else if (StructuralTree.IsBaseOf(ags2, ags1))
          return 1;
        else
          return ags1.GetLevel().CompareTo(ags2.GetLevel());
      }
    }

    /// <summary>
    /// The copy lives in its own document, so the read-only and persistence changes below never
    /// touch si.Document.
    /// </summary>
    public static void DoSave(SaveInformation si)
    {
      EMDocument masterDoc = EMApplication.Current.CreateEmptyDoc(false, true);

      // Copies by round-tripping through a clipboard-format data object.
      IDataObject copiedObjects = ClipboardHelper.GetMultiComponentDataObject(si.Document, GetObjectsToCopy(si));
      ClipboardHelper.PasteComponent(masterDoc, copiedObjects);

      // Orders structures so a base structure comes before the structures that build on it, and
      // non-structure components come first; pairs with no base relation are ordered by the number
      // of their base layers.
      masterDoc.AggregationStructureManager.Items.Sort(new Comparison<ILTComponent>(CompareHierarchicalComponents));      

      // Only PointStructure instances are made read-only; other PointStructureBase kinds are left
      // unchanged.
      foreach (AggregationStructure ags in masterDoc.AggregationStructureManager.Strukturen)
        ags.ReadOnly = true;

      foreach (PointStructureBase ps in masterDoc.AggregationStructureManager.Punktstrukturen)
      {
        PointStructure cast = ps as PointStructure;
        if (cast != null)
          cast.ReadOnly = true;
      }
      
      // Propertys setzen
      bool providedDataSourcesNotAllowedToPersist = false;

      foreach (DataSource ds in masterDoc.DataManager.DataSources)
      {
        ProviderBasedDataSource pds = ds as ProviderBasedDataSource;

        if (pds != null)
        {
          // Records whether any provider-based source was set not to persist its data before it is
          // forced on. For example, with sources set to true then false, the flag becomes true and
          // stays true.
          providedDataSourcesNotAllowedToPersist |= !pds.PersistData;
          pds.PersistData = true;          
        }
      }
      masterDoc.Filename = si.Filename;

      masterDoc.Title = si.MapDescription; // default fuer MapDescription
      masterDoc.DocumentProperties.PropertyBag["MapName"] = si.MapDescription;
      masterDoc.DocumentProperties.PropertyBag["MapCategory"] = si.MapCategory;
      masterDoc.DocumentProperties.PropertyBag["MapSubCategory"] = si.MapSubCategory;
      // The flag is stored as an XML boolean string ("true" or "false") so the saved map can
      // forbid import when any provided data was originally not meant to be stored.
      masterDoc.DocumentProperties.PropertyBag["ForbidImport"] = XmlConvert.ToString(providedDataSourcesNotAllowedToPersist);

      // besonderer Modus, der sicherstellt, dass die Matrix mitgeschrieben wird
      BaseLayerHolderComponent.WriteBrowseResult = true;

      AggregationPluginState pluginState = AggregationPluginState.GetAggregationPluginState(masterDoc);
      // In planning mode, aggregation operations are deactivated in the copy before it is written.
      if ((pluginState != null) && pluginState.DocumentWideProperties.UsePlanungsmodus)
      {
        pluginState.DocumentWideProperties.DeactivateAggregationOps();
      }

      // The user's backup setting is kept in cbe so it can be restored after the save.
      CreateBackupsEnum cbe = EMApplication.Current.GlobalSettings.CreateBackups;
      EMApplication.Current.GlobalSettings.CreateBackups = CreateBackupsEnum.No;

      try
      {
        masterDoc.Save();
      }
      finally
      {
        // Runs even when Save throws. It resets the static write mode, restores the backup setting
        // and closes the temporary document.
        BaseLayerHolderComponent.WriteBrowseResult = false;
        EMApplication.Current.GlobalSettings.CreateBackups = cbe;
        EMApplication.Current.CloseDocument(masterDoc, false);
      }
    }
  }
}
