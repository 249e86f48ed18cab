/*
 * Map layer for analyses bound to border logical layers: CheckLayerType admits only
 * ILogicalBorderLayer instances. The static constructor registers the type once with the
 * property-grid type description provider before first use. The layer sorts into z-order block
 * 2100, and UsesMelraniaCompatiblePenScaling always returns true.
 */
using BriveVik.Common.Geometry;
using BriveVik.Common.Serialization;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.Layers
{
    public class LinienfaerbungLayer : AnalysisGeographicLayer
    {
        static LinienfaerbungLayer()
        {
            BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(LinienfaerbungLayer));
        }

        public LinienfaerbungLayer() : base()
        {
        }

        public LinienfaerbungLayer(ILogicalLayer ll)
            : base(ll)
        {
        }

        protected override bool CheckLayerType(ILogicalLayer ll)
        {
            return (ll is ILogicalBorderLayer);
        }

        public bool UsesMelraniaCompatiblePenScaling
        {
            get { return true; }
        }

        protected override int InternalGetZOrderBlock()
        {
            return 2100;
        }

    }
}
