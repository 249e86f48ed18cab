/*
 * Type converter for TitleControlVisibilityEnum: None, TextOnly, LogoOnly and TextAndLogo go with
 * their resource texts, in the same order, to the KlartextTypeConverter base.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
  internal class TitleControlVisibilityEnumTypeConverter : KlartextTypeConverter
  {
    public TitleControlVisibilityEnumTypeConverter()
        : base(new object[] { TitleControlVisibilityEnum.None, TitleControlVisibilityEnum.TextOnly, TitleControlVisibilityEnum.LogoOnly, TitleControlVisibilityEnum.TextAndLogo },
              new string[] { Resources.TitleControlVisibilityNone, Resources.TitleControlVisibilityTextOnly, Resources.TitleControlVisibilityLogoOnly, Resources.TitleControlVisibilityTextAndLogo })
    {
    }
  }
}
