/*
 * Implements the layer-element and bounds interfaces around nothing but the rectangle in
 * ParentPlacement. Centre, output bounds and polygon shape are all derived from that rectangle,
 * visibility is fixed to true and deletion to false, and neither event is raised here.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.EventHandlers;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
    internal class DummyElementForErrorLog : ILayerElement, IRectBound, IPolygonBound, IOutputBoundsSupport
    {
        public DummyElementForErrorLog(RectangleF bounds)
        {
            ParentPlacement = bounds;
        }

        /// <summary>
        /// Builds a square of side fSize centred on mitte; for example mitte (10, 10) and fSize 4
        /// give the rectangle at (8, 8) with size 4 x 4.
        /// </summary>
        public DummyElementForErrorLog(PointF mitte, float fSize)
        {
            ParentPlacement = new RectangleF(mitte.X - fSize / 2, mitte.Y - fSize / 2, fSize, fSize);
        }

        public event InvalidationHandler? Invalidated;
        public event ComponentPropertyChangedEventHandler? ComponentPropertyChanged;

        #region ILayerElement Members

        public object Key { get; set; }

        public uint Index { get; set; }

        public ILogicalLayer Layer { get; set; }

        public PointF RepresentativePoint => ParentPlacement.GetCenter();

        public RectangleF GetOutputBounds(OutputBoundsArgs args) => ParentPlacement;

        public bool CanDelete => false;

        public bool Deleted { get; set; }

        #endregion ILayerElement Members

        #region IRectarea Members

        public bool PartiallyVisible => true;

        public PolyPolygonF Shape => new PolyPolygonF(ParentPlacement);

        public RectangleF ParentPlacement { get; set; }

        #endregion IRectarea Members
    }
}
