/*
 * Provides point-structure layer creation with an aggregation-structure physical map that is
 * opened lazily from the connection string and cached between CreatePhysicalMaps calls. Once
 * insertion is done, the maps of the inserted entries are disposed and the cache is emptied, so
 * the following request opens the file anew. Dispose closes whatever map is still held.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using BriveVik.Easymap.Aggregation.Kartenformat.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Kartenformat.Factory
{
  internal class PointStructureLogicalLayerFromPhysicalMapFactory : EMPointStructureLogicalLayerFactory, IPhysicalMapConnectionString, IDisposable
  {
    public PointStructureLogicalLayerFromPhysicalMapFactory()
    {
    }

    /// <summary>
    /// Null until the first request and again after the map has been disposed by AfterInsert or
    /// Dispose.
    /// </summary>
    private EMAggregationStructurePhysicalMap? m_createdMap = null;

    public override GeographicLayerFactory._PhysicalMaps? CreatePhysicalMaps(IServiceProvider factory)
    {
      if (m_createdMap == null)
      {
        m_createdMap = new Physical.EMAggregationStructurePhysicalMap();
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
        foreach (GeographicLayerFactory._WcEntry line in liste)
        {
          (line.PhysicalMap as IDisposable)?.Dispose();
          // Dropping the reference keeps the disposed map from being returned by the next
          // CreatePhysicalMaps.
          if (ReferenceEquals(line.PhysicalMap, m_createdMap))
            m_createdMap = null;
        }
      }
    }
    protected override bool InsertBindings => false;

    public void Dispose()
    {
      m_createdMap?.Dispose();
      m_createdMap = null;
    }
  }
}
