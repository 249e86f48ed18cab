/*
 * Extends AnalysisPaintArgs with the index of the object being painted and the drawing aspects to
 * apply; both can be reset only inside this assembly.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Layers;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel
{
  public class VirtualGeoElementPaintArgs : AnalysisPaintArgs
  {
    public VirtualGeoElementPaintArgs(int objectIndex, IGraphics g, DrawObjectAspects drawAspects) : 
      base(g)
    {
      ObjectIndex = objectIndex;
      DrawAspects = drawAspects;
    }

    public int ObjectIndex { get; internal set; }
    public DrawObjectAspects DrawAspects { get; internal set; }
  }
}
