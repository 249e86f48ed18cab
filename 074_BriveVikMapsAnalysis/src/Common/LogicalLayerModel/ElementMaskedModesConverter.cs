/*
 * Pairs the two ElementMaskedModes values with their localized resource texts by position and
 * passes both arrays to the KlartextTypeConverter base.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel
{
  public class ElementMaskedModesConverter : KlartextTypeConverter
  {
    public ElementMaskedModesConverter()
      : base(new object[] {ElementMaskedModes.UseMidpoint, ElementMaskedModes.UseShape},
             new[] {
               LogicalLayerModel_Resources.ElementMaskedModes_UseMidpoint,
               LogicalLayerModel_Resources.ElementMaskedModes_UseShape})
    {
    }
  }

}
