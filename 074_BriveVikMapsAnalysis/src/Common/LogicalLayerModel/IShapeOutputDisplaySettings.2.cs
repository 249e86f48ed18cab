/*
 * A border pen and a fill brush for drawing a shape.
 */
namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel;

public interface IShapeOutputDisplaySettings {
    Drawing.Pen Border { get; }
    Drawing.Brush Fill { get; }
}
