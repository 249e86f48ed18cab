using System.ComponentModel;

namespace BriveVik.Data.Common.Columns.Reference
{
   public class ReferenceMatchTypeConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
   {
      /// <summary>
      /// The arrays are paired by index, so Normal shows as Exakt and Numeric as Numerisch.
      /// </summary>
      public ReferenceMatchTypeConverter()
         : base
            (
               new object[] { ReferenceMatchType.Normal, ReferenceMatchType.Numeric },
               new string[] { Data.Common.Properties.Resources.Exakt, Data.Common.Properties.Resources.Numerisch }
            )
      {
      }
   }
}
