using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;


namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
    /// <summary>
    /// A BaseDiagramComponent visibilty controller
    /// </summary>
    public class DiagramComponentVisibilityController : BaseBoundLegendVisibilityController
    {
        /// <summary>
        /// Returns or sets the used BaseDiagramComponent instance 
        /// </summary>
        public BaseDiagramComponent DiagramComponent
        {
            get { return DependentComponent as BaseDiagramComponent; }
            set { DependentComponent = value; }
        }

        /// <summary>
        /// Returns the used component
        /// </summary>
        /// <returns>The master component</returns>
        protected override WindowlessComponent GetVisibilityMaster()
        {
            // The visibility master is the diagram component itself.
            return DiagramComponent;
        }
    }
}
