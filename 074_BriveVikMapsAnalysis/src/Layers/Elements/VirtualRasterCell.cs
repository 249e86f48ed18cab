using System.Collections.Generic;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using RasterLocation = BriveVik.Maps.Analysis.Common.Rasterizer.RasterLocation;

namespace BriveVik.Maps.Analysis.Layers.Elements
{
    /// <summary>
    /// One cell of a raster analysis as a selectable child of its RasterLayer. The cell is
    /// identified by its raster location; its location is the cell's bounds from the rasterizer.
    /// </summary>
    [DefaultResourceClass(typeof(Elements_Resources))]
    public class VirtualRasterCell : VirtualChildComponent
    {
        protected RasterLayer m_rl;
        private RasterLocation m_location;

        public VirtualRasterCell()
        {
        }

        /// <summary>
        /// Connects the cell to its layer and inserts it as child at the cell's bounds.
        /// </summary>
        public void Init(RasterLayer rl, RasterLocation location)
        {
            m_rl = rl;
            m_location = location;
            Name = string.Format("{0}.{1}", rl?.Name, location);

            SuspendChangedEvent();
            try
            {
                var rasterizer = Rasterizer;
                RectangleF frt = rasterizer != null ? rasterizer.GetCellBounds(location) : RectangleF.Empty;

                m_rl.BeginInit();
                int idx = new List<ILTComponent>(m_rl.Childs).BinarySearch(this, IdentifyableVirtualChildIndexComparer.Instance);
                if (idx < 0)
                    idx = ~idx;
                m_rl.InsertChild(idx, this, new ParallelogramF(frt));
                m_rl.EndInit();

                Caption = string.Format("{0} ({1})", Elements_Resources.Rasterzelle, location);
            }
            finally
            {
                ResumeChangedEvent();
            }
        }

        public RasterLocation RasterLocation
        {
            get { return m_location; }
        }

        public RasteranalyseImplementation RasteranalyseImplementation
        {
            get { return m_rl?.Rasteranalyse?.RasteranalyseImplementation; }
        }

        public Rasterizer Rasterizer
        {
            get { return RasteranalyseImplementation?.Rasterizer; }
        }

        protected override object GetVirtualChildKey()
        {
            return m_location;
        }

        /// <summary>
        /// A size change of the cell (not a mere move) is handed on as a change of the raster grid.
        /// </summary>
        protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
        {
            base.OnResize(sizeOld, sizeNew);
            if (sizeOld != null && sizeNew != null && !Initializing && sizeOld.Bounds.Size != sizeNew.Bounds.Size)
                OnSpecialResize(sizeNew);
        }

        protected virtual void OnSpecialResize(ParallelogramF sizeNew)
        {
        }

        protected override int GetVirtualChildIndex()
        {
            if (m_rl == null)
                return -1;
            return m_rl.KeyToIndex(m_location);
        }

        public override bool CanDelete
        {
            get
            {
                return false;
            }
        }
    }
}
