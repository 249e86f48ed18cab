/*
 * Shows an analysis as area coloring. It accepts only area logical layers, registers its property
 * descriptions once per type, creates no custom signature scaling controller, and sits in a fixed
 * z-order block.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Maps.Analysis.Layers
{
    public class FlaechenfarbungLayer : AnalysisGeographicLayer
    {
        static FlaechenfarbungLayer()
        {
            // The static constructor performs the registration once, before the type is first
            // used.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(FlaechenfarbungLayer));
        }

        public FlaechenfarbungLayer()
        {
        }

        public FlaechenfarbungLayer(ILogicalLayer ll) : base(ll)
        {
        }

        protected override bool CheckLayerType(ILogicalLayer ll)
        {
            // Any logical layer that is not an area layer makes the constructor that takes a
            // logical layer throw ArgumentException.
            return ll is ILogicalAreaLayer;
        }

        /// <summary>
        /// This override is empty, so no custom signature scaling controller is created for this
        /// layer.
        /// </summary>
        protected override void CreateCustomSignatureScalingController()
        {
        }

        protected override int InternalGetZOrderBlock()
        {
            // The fixed block 1100 takes the place of the base value plus one that
            // AnalysisGeographicLayer would return.
            return 1100;
        }
    }
}
