namespace BriveVik.Easymap.HTMLExport.Designs.ClickMap
{
    /// <summary>
    /// Interactive layer of a <see cref="ClickMap"/>: its text format is the link of each
    /// element's area.
    /// </summary>
    public class ClickMapLayerDefinition : LayerDefinition
    {
        /// <summary>
        /// Used when the definition is read back from XML; the design is set afterwards.
        /// </summary>
        public ClickMapLayerDefinition()
        {
        }

        public ClickMapLayerDefinition(ClickMap design)
            : base(design)
        {
        }
    }
}
