/*
 * Offers zoom levels 0 to 21 as suggested but non-exclusive values in a property grid. Each is
 * shown as the level, a tab and an approximate map scale, and such text is parsed back by its
 * first token.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster {
  public class ZoomlevelConverter : Int32Converter {
    #region Overrides of TypeConverter

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
      var a = new int[22];
      for (var i = 0; i < 22; i++)
        a[i] = i;

      return new StandardValuesCollection(a);
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
      return false;
    }

    /// <summary>
    /// The world's on-screen width in metres at zoom z is 2^z × pixel width / dpi × 0.0254, and the
    /// scale is 40,000 km divided by that width. For example, z=0 at 96 dpi and 255 px gives about
    /// 1:592,900,000 before MathEx.Glaetten is applied.
    /// </summary>
    private static float MercZoomLevelToScale(float z, float dpi, int tilePixelWidth) {
      float m = (float) (Math.Pow(2, z)*tilePixelWidth/dpi*0.0254);
      return 40000*1000/m;
    }

    private static float MercZoomLevelToScale(float z) {
      return MercZoomLevelToScale(z, 96, 255);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
      if (value != null) {
        var z = (int) value;
        return z + "\t(" +
               Raster_Resources.etwa + " 1:" +
               System.MathEx.Glaetten(MercZoomLevelToScale(z), 3).ToString("#,0") + ")";
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Text containing a space or tab is cut to its first part, so a displayed "5\t(...)" converts
    /// back to 5.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
      if (value is string) {
        var parts = ((string) value).Split(' ', '\t');
        if (parts.Length > 1)
          return base.ConvertFrom(context, culture, parts[0]);
      }

      return base.ConvertFrom(context, culture, value);
    }

    #endregion
  }
}
