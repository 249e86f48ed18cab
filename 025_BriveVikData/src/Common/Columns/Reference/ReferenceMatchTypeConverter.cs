using System.ComponentModel;

namespace BriveVik.Data.Common.Columns.Reference
{
   public class ReferenceMatchTypeConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
   {
      /// <summary>
      /// The arrays are paired by index, so Normal shows as Exakt and Numeric as Numerisch; the
      /// choices the reference and lookup column pages offer have their German names too.
      /// </summary>
      public ReferenceMatchTypeConverter()
         : base
            (
               new object[] { ReferenceMatchType.Normal, ReferenceMatchType.Numeric, ReferenceMatchType.ExactMatch, ReferenceMatchType.StartsWith, ReferenceMatchType.Restricting, ReferenceMatchType.Expanding },
               new string[] { Data.Common.Properties.Resources.Exakt, Data.Common.Properties.Resources.Numerisch, Data.Common.Properties.Resources.Exakt, Data.Common.Properties.Resources.BeginntMit, Data.Common.Properties.Resources.Einschraenkend, Data.Common.Properties.Resources.Erweiternd }
            )
      {
      }
   }
}
