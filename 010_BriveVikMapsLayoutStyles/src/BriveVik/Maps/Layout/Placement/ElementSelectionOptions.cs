/*
 * Holds a single float option, MinDistance, which defaults to zero.
 */
namespace BriveVik.Maps.Layout.Placement {
    public class ElementSelectionOptions {
        public float MinDistance { get; set; }
    }
}
