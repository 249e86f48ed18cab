/*
 * How an element relates to a mask: a clipping flag, and whether its midpoint or its shape
 * decides.
 */
namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel;

public enum ElementMaskedModes {
    UseMidpoint,
    UseShape,
    UseElementCenter = UseMidpoint
}

public interface IMaskBehaviour {
    bool ClipAtMask { get; }

    ElementMaskedModes ElementMaskedMode { get; }
}
