/*
 * Describes a rectangle-bound geographic structure: its element collection, its owning physical
 * layer and its key type. It also builds entity names from EntityNameArgs and exposes its spatial
 * reference.
 */
using System;
using BriveVik.Projection;
using BriveVik.Common.Interfaces.ControlBehaviour;


namespace BriveVik.Maps.Providers
{
    public interface IGeographicStructure : IRectBound
    {
        #region Interface IGeographicStructure

        ILayerElements Elements
        {
            get;
        }


        IPhysicalLayer PhysicalLayer { get; }

        Type KeyType { get; }

        string GetEntityName(EntityNameArgs args);

        SpatialReference ProjectionSettings { get; }

        #endregion
    }
}
