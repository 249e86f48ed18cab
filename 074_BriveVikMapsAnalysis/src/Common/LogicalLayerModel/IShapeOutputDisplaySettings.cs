/*
 * Declares a border pen and fill brush for shape output, with a plain internal property-holder
 * implementation.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel
{
  public interface IShapeOutputDisplaySettings
  {
    Pen Border { get; set; }
    Brush Fill { get; set; }
  }

  internal class ShapeOutputDisplaySettings : IShapeOutputDisplaySettings
  {
    public Pen Border { get; set; }
    public Brush Fill { get; set; }
  }
}
