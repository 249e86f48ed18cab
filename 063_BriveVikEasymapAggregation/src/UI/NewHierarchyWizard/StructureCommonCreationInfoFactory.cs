/*
 * Prepares the shared creation settings for the new-hierarchy wizard of one document: Create fills
 * in defaults and picks the root structure, and a handler subscribed to the result gives each
 * newly created level its names and turns on internal reference and district data. The root is
 * either the one last used in the document or the candidate with the most elements, chosen from
 * geographic logical layers, aggregation structures and point structures. Document must be set
 * before CanCreate or Create, and Dispose detaches the handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.ComponentModel;

using BriveVik.Data.Common;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;

using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Physical;
using static BriveVik.Maps.Aggregation.Physical.AggregationStructure;
using BriveVik.Maps.Aggregation.Physical.PointStructures;

using BriveVik.Maps.Analysis.Layers;

using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Properties;

using BriveVik.Maps.Services;

using BriveVik.WindowlessComponents.Special.Predefined;
using AggregationStructureTypes = BriveVik.Maps.Aggregation.Physical.AggregationStructure.AggregationStructureTypes;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard
{
  /// <summary>
  /// Verwaltet StructureCommonCreationInfo und legt die Root-Ebene fest.
  /// </summary>
  internal class StructureCommonCreationInfoFactory : IDisposable
  {
    private StructureCommonCreationInfo m_scci;

    public EMDocument Document { get; set; }

    public AggregationStructureTypes StructureType { get; set; } 

    /// <summary>
    /// True only when some root candidate exists; evaluating it scans all candidates.
    /// </summary>
    public bool CanCreate
    {
      get
      {
        if (Document == null)
          throw new InvalidOperationException("Document==null");

        return PreselectedStructure != null;
      }
    }

    public StructureCommonCreationInfo Create()
    {
      if (Document == null)
        throw new InvalidOperationException("Document==null");

      StructureCommonCreationInfo scci = new StructureCommonCreationInfo();
      scci.KeyType = KeyTypes.NonHierarchical;
      scci.RootLayerType = RootLayerTypes.LogicalLayer;
      scci.RootStructure = PreselectedStructure;
      scci.StructureType = StructureType;
      // The subscribed object is kept in m_scci so Dispose can detach the handler.
      scci.StructureCreationInfoCreated += scci_StructureCreationInfoCreated;

      this.m_scci = scci;
      return this.m_scci;
    }

    void scci_StructureCreationInfoCreated(object sender, StructureCreationInfoCreatedEventArgs e)
    {
      var scci = (StructureCommonCreationInfo) sender;
      StructureCreationInfo sci = scci.GetStructureInfo(e.Index);
      // The level number adds the index of the new level to the root's base level, e.g. base level
      // 2 and index 1 name level 3.
      int hierarchieLevel = scci.GetBaseHierarchyLevel() + e.Index;
      sci.InitNames(hierarchieLevel);

      sci.UseInternalReference = true;
      sci.UseInternalDistrictData = true;
    }

    private IGeographicStructure PreselectedStructure
    {
      get
      {
        uint maxElemCount = 0;
        IGeographicStructure maxElemStructure = null;

        string rootLayerName = StructureCommonCreationInfo.GetLastRootLayerName(Document);
        foreach (IGeographicStructure s in GetAvailableRootLayers(this.Document))
        {
          if (rootLayerName != null)
          {
            // A candidate whose key matches the last used root name wins immediately; without a
            // match the scan continues by element count.
            if (s?.Key() == rootLayerName)
              return s;
          }

          uint elemcount = s.Elements.Count;
          // With >= a later candidate wins ties and even a structure with zero elements gets
          // chosen, e.g. counts 5, 8, 8 pick the second 8; the result is null only when there are
          // no candidates.
          if (elemcount >= maxElemCount)
          {
            maxElemCount = elemcount;
            maxElemStructure = s;
          }
        }

        return maxElemStructure;
      }
    }

    public static bool IsAllowedRootLayer(GeographicLayer gl)
    {
      if (gl.Deleted)
        return false;

      if (gl.LogicalLayer is ILogicalDeadBorderLayer)
        return false;

      if (gl is IAnalysisLayer)
        return false;

      // Only area, border and point logical layers qualify once deleted, dead-border and analysis
      // layers are ruled out.
      bool allowed = gl.LogicalLayer is ILogicalAreaLayer ||
                     gl.LogicalLayer is ILogicalBorderLayer ||
                     gl.LogicalLayer is ILogicalPointLayer;

      return allowed;
    }

    public static bool IsAllowedRootStructure(IGeographicStructure gs)
    {
      // Null or non-ILTComponent input fails this pattern and is rejected; only undeleted point
      // structures qualify.
      if (!(gs is ILTComponent c) || c.Deleted)
        return false;

      if (gs is PointStructureBase)
        return true;

      return false;
    }

    public static IEnumerable<IGeographicStructure> GetAvailableRootLayers(EMDocument doc)
    {
      var retval = new List<IGeographicStructure>();

      foreach (GeographicLayer gl in doc.NodeManager.FindByType<GeographicLayer>(false))
      {
        if (gl.LogicalLayer is ILogicalDeadBorderLayer)
          continue;

        if (!IsAllowedRootLayer(gl))
          continue;

        // Several geographic layers may share one logical layer, and BaseLayerComparer keeps each
        // only once; the aggregation and point structures below are added without this check.
        if (!retval.Contains(gl.LogicalLayer, BaseLayerComparer.Instance))
          retval.Add(gl.LogicalLayer);
      }

      foreach (AggregationStructure ams in doc.GetAggregationStructureManager().Strukturen.KeineStandorte().KeineGeloeschten())
      {
        retval.Add(ams);
      }

      foreach (object o in doc.GetAggregationStructureManager().Items)
      {
        IGeographicStructure gs = o as IGeographicStructure;
        if (IsAllowedRootStructure(gs))
          retval.Add(gs);
      }

      return retval;
    }

    public void Dispose()
    {
      if (this.m_scci != null)
        this.m_scci.StructureCreationInfoCreated -= scci_StructureCreationInfoCreated;

      this.m_scci = null;
    }
  }
}
