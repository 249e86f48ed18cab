namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
    public partial class DiagramSizes : INonlinearGraphicScaleDependentElement
    {
        /// <summary>
        /// Size logic of the owning legend; with <see cref="NonlinearGraphicScaleSizingBehaviours.ResizeLocation"/>
        /// the box size follows it when the drawing scale changes.
        /// </summary>
        public INonlinearGraphicScaleDependentSizeLogic ObjNonlinearSizeLogic { get; set; }

        public NonlinearGraphicScaleSizingBehaviours NonlinearGraphicScaleSizingBehaviour { get; set; } = NonlinearGraphicScaleSizingBehaviours.ResizeLocation;
    }
}
