using BriveVik.WindowlessComponents;

namespace BriveVik.Maps.Analysis.Layers
{
    /// <summary>
    /// Decides whether a symbol of an analysis layer is shown at the current map scale: the layer's own
    /// scale range (its custom visibility controller) applies to each of its symbols.
    /// </summary>
    public static class BoundScaleRangeController
    {
        /// <summary>
        /// False when the layer has an enabled visibility controller that hides it at the current scale;
        /// true otherwise (also without a layer).
        /// </summary>
        public static bool CanShowSymbol(int objectIndex, WindowlessComponent layer)
        {
            if (layer == null)
                return true;
            ICustomVisibilityController controller = layer.CustomVisibilityController;
            if (controller == null || !controller.Enabled)
                return true;
            return !controller.HideComponent(layer);
        }
    }
}
