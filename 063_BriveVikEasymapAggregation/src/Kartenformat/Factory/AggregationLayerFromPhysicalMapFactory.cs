/*
 * Supplies the base layer factory with one aggregation-structure physical map, opened from this
 * object's connection string and reused across CreatePhysicalMaps calls. After an insertion, each
 * map handed out to the entries is disposed and the cache is cleared, so the next call reopens the
 * file. Dispose releases a map that is still cached. An aggregation layer counts as based on a
 * structure when it points to that structure.
 */
using System;
using System.Collections.Generic;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Kartenformat.Physical;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Factories;

namespace BriveVik.Easymap.Aggregation.Kartenformat.Factory
{
  internal class AggregationLayerFromPhysicalMapFactory : AggregationLayerFactory, IPhysicalMapConnectionString, IDisposable
  {
    public AggregationLayerFromPhysicalMapFactory()
    {
    }

    /// <summary>
    /// Cached open map; null before the first CreatePhysicalMaps call and after AfterInsert or
    /// Dispose has released it.
    /// </summary>
    private EMAggregationStructurePhysicalMap? m_createdMap = null;

    public override GeographicLayerFactory._PhysicalMaps? CreatePhysicalMaps(IServiceProvider factory)
    {
      if (m_createdMap == null)
      {
        m_createdMap = new EMAggregationStructurePhysicalMap();
        m_createdMap.Open(this.ConnectionString, System.Threading.CancellationToken.None);
      }
      return new GeographicLayerFactory._PhysicalMaps
      {
        DefaultProviderName = ((IPhysicalMap)m_createdMap).GetProviderName(),
        Maps = { m_createdMap }
      };
    }
    protected override void AfterInsert(List<GeographicLayerFactory._WcEntry>? liste, GeographicArea? gArea, GeographicLayerFactory.InsertInfo info)
    {
      base.AfterInsert(liste, gArea, info);

      // Each entry's physical map is disposed once insertion has finished, after the base
      // handling; the next call opens the map again.
      if (liste != null)
      {
        foreach(GeographicLayerFactory._WcEntry line in liste)
        {
          (line.PhysicalMap as IDisposable)?.Dispose();
          // Clearing the cache stops a later CreatePhysicalMaps from handing out the map that was
          // just disposed.
          if (ReferenceEquals(line.PhysicalMap, m_createdMap))
            m_createdMap = null;
        }
      }
    }

    /// <summary>
    /// True when gs2 is an aggregation layer whose Structure equals gs1; in every other case the
    /// base rule decides.
    /// </summary>
    protected override bool IsBasedOnSameStructure(IGeographicStructure gs1, IGeographicStructure gs2)
    {
      if (gs2 is AggregationBaseLayer aGs2 && gs1 == aGs2.Structure)
        return true;
      return base.IsBasedOnSameStructure(gs1, gs2);
    }
    protected override bool InsertBindings => false;

    public void Dispose()
    {
      m_createdMap?.Dispose();
      m_createdMap = null;
    }
  }
}
