/*
 * Picks the component whose visibility an analysis legend follows. The base controller is asked
 * first, and only when it returns null does an Analysis component supply its analysis layer as the
 * master.
 */
namespace BriveVik.Maps.Analysis.LegendComponents.VisibilityControllers
{
    using BriveVik.Common.ComponentModel;
    using WindowlessComponents;
    using WindowlessComponents.Special.Predefined.Legends;
    using WindowlessComponents.Special.Predefined.Legends.VisibilityControllers;

    public class AnalysisLegendVisibilityController : LegendComponentVisibilityController
    {
        public AnalysisLegendVisibilityController() : base() { }

        /// <summary>
        /// Binds the given legend component at construction; the parameterless constructor leaves
        /// it to be set later.
        /// </summary>
        public AnalysisLegendVisibilityController(AnalysisLegendComponent blc) : base()
        {
            base.LegendComponent = blc;
        }

        protected override WindowlessComponent RetrieveVisibilityMaster(ILTComponent c)
        {
            var result = base.RetrieveVisibilityMaster(c);
            if (result != null)
            {
                return result;
            }

            if (c is Analysis an)
            {
                return an.AnalyseLayer;
            }
            return null;
        }
    }
}
