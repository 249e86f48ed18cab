/*
 * Produces display text for a brush in one direction only. Conversion from any source type is
 * refused. ConvertTo picks a localized label for the brush kind, and a solid brush with partial
 * alpha is shown as a percentage instead.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.SpecialBrushes;
using System;
using System.ComponentModel;

namespace BriveVik.Maps.Layout.Styles.Special
{
   /// <summary/>
   public class BrushVorlageTypeConverter : StringConverter
   {
      /// <summary/>
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
         // Returning false here, together with null from ConvertFrom, means typed text is never
         // turned back into a brush.
         return false;
      }

      /// <summary/>
      public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
      {
         return null;
      }
      /// <summary/>
      public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
      {
         if (value is SolidBrush haBrush)
         {
            if (haBrush.Color.A != 255)
            {
               // Integer division truncates. Alpha 128 gives 128*100/255 = 50, shown as
               // "Transparent (50%)", and alpha 0 gives 0%.
               return string.Format("Transparent ({0}%)", haBrush.Color.A * 100 / 255);
            }
            else
            {
               return Special_Resources.BrushTypeName_Solid;
            }
         }
         // Both hatch types share one label, and so do both gradient types. Any other value,
         // including null, falls through to the special label.
         if (value is HatchBrush haBrush1)
         {
            return Special_Resources.BrushTypeName_Hatch;
         }
         if (value is WideHatchBrush haBrush2)
         {
            return Special_Resources.BrushTypeName_Hatch;
         }
         if (value is LinearGradientBrush haBrush3)
         {
            return Special_Resources.BrushTypeName_Gradient;
         }
         if (value is RadialGradientBrush haBrush4)
         {
            return Special_Resources.BrushTypeName_Gradient;
         }
         return Special_Resources.BrushTypeName_Special;
      }
   }
}
