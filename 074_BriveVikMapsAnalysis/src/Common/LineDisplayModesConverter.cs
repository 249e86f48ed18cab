/*
 * Converts LineDisplayModes.Line and Route to and from the texts "Linie" and "Route", pairing them
 * by position.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.Common
{
  public class LineDisplayModesConverter : KlartextTypeConverter
  {
    public LineDisplayModesConverter()
      : base(new object[]{LineDisplayModes.Line, LineDisplayModes.Route}, 
             new[]{"Linie", "Route"})
    {}
  }
}
