/*
 * Shows TriState values as text: the base converter pairs False and True with the no and yes
 * resource texts, while Tri becomes its own text in parentheses.
 */
using BriveVik.Common;

using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Data.Common.Columns.RowState
{
   public class TriStateConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
   {
      public TriStateConverter()
         : base(
            new object[] { TriState.False, TriState.True },
            new string[] { BriveVik.Common.Resources.TextNein, BriveVik.Common.Resources.TextJa }
         )
      {
      }
      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         // Only a Tri value being converted to string is handled here; any other value or target
         // type falls through to the base pairing.
         if (destinationType == typeof(string))
            if (value is TriState)
               if ((TriState)value == TriState.Tri)
                  return "(" + BriveVik.Common.Resources.TextUnterschiedlich + ")";
         return base.ConvertTo(context, culture, value, destinationType);
      }
   }
}
