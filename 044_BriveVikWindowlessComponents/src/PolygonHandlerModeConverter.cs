/*
 * Type converter that pairs the three PolygonHandlerMode values with resource texts by position:
 * Default, Touches and Contains, in that order.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.WindowlessComponents
{
 public class PolygonHandlerModeConverter: KlartextTypeConverter
 {
  public PolygonHandlerModeConverter()
   : base(new object[] { PolygonHandlerMode.Default, PolygonHandlerMode.Touches, PolygonHandlerMode.Contains }, new string[] { WindowlessComponent_Resources.ZentralpunktEnthalteneObjekte,
                                                                                                                                WindowlessComponent_Resources.BeruehrteObjekte,
                                                                                                                                WindowlessComponent_Resources.EnthalteneObjekte })
  {
  }
 }
}
