/*
 * Declares a disposable map creator. AddLayer turns each logical layer into an
 * IPhysicalLayerCreator, and LayerCreators lists them. The creator also reports its format and a
 * settable export usage.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.Creation
{
    public interface IPhysicalMapCreator : IDisposable
    {
        #region Interface IPhysicalMapCreator

        IPhysicalLayerCreator AddLayer(ILogicalLayer ll);

        void AddLayersComplete();
        void Create(PhysicalMapCreationArgs e);

        IEnumerable<IPhysicalLayerCreator> LayerCreators { get; }

        ExportUsages ExportUsage { get; set; }

        IGeoDataFormat GeoDataFormat { get; }

        #endregion
    }
}
