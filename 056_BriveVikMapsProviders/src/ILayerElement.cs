/*
 * Declares one element of a layer. It raises invalidation and property-change events and has a
 * key, an unsigned index, its logical layer and a representative point. It also has delete state
 * and partial visibility, and it carries rectangle, polygon and output bounds through its base
 * interfaces.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using System;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.EventHandlers;


namespace BriveVik.Maps.Providers
{
    public delegate void InvalidationHandler(object sender, InvalidationEventArgs e);
    public interface ILayerElement: IRectBound, IPolygonBound, IOutputBoundsSupport
    {
        #region Interface ILayerElement

        event InvalidationHandler Invalidated;
        event ComponentPropertyChangedEventHandler ComponentPropertyChanged;

        object Key { get; }

        uint Index { get; }

        ILogicalLayer Layer
        {
            get;
        }


        PointF RepresentativePoint { get; }

        bool CanDelete { get; }

        bool Deleted { get; set; }

        bool PartiallyVisible { get; }

        #endregion
    }
}
