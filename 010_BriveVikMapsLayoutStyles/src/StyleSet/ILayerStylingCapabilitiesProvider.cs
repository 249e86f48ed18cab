/*
 * Single-method contract that returns a LayerStylingCapabilities object on request.
 */
namespace BriveVik.Maps.Layout.Styles.StyleSet {
    public interface ILayerStylingCapabilitiesProvider {
        LayerStylingCapabilities GetLayerStylingCapabilities();
    }
}
