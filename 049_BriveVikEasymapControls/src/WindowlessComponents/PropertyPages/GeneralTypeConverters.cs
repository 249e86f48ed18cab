/*
 * Property-grid converters that turn fixed enum values into localized display texts. One covers
 * the three CustomVisibility states used on the compound layer page, and one covers two raster
 * image drawing modes. Each passes parallel arrays of values and resource texts, so entries must
 * stay in the same order.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
  public class CustomVisibilityConverter : KlartextTypeConverter
  {
    public CustomVisibilityConverter()
      : base(new object[] { CustomVisibility.NotVisible, CustomVisibility.AlwaysVisible, CustomVisibility.ScaleDependent },
        new string[] { PropertyPages_Resources.CustomVisibility_NotVisible, PropertyPages_Resources.CustomVisibility_AlwaysVisible, PropertyPages_Resources.CustomVisibility_ScaleDependent })
    { }
  }

  public class EMDrawReferencedImageModeConverter : KlartextTypeConverter
  {
    public EMDrawReferencedImageModeConverter()
      : base(new object[] { RasterLayer.DrawReferencedImageModes.ThreePointAffine, RasterLayer.DrawReferencedImageModes.FourPointWarp },
        new string[] { PropertyPages_Resources.DrawReferencedImageModes_ThreePointAffine, PropertyPages_Resources.DrawReferencedImageModes_FourPointWarp })
    { }
  }


}
