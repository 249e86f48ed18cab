/*
 * Boolean type converter that shows the allow-duplicates flag with two resource strings as its
 * true and false texts.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.Mapbased
{
    public class AllowDuplicatesConverter
      : BoolTypeConverter
   {
      public AllowDuplicatesConverter()
         : base(MapbasedAnalysis_Resources.AllowDuplicatesConverter_True,
            MapbasedAnalysis_Resources.AllowDuplicatesConverter_False)
      {
      }
   }
}
