/*
 * Gives the three ScaleLabellingOptions their display texts, pairing values and resource strings
 * by position, so both arrays must keep the same order and length.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.Internal.ScaleElements;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
  {
  public class ScaleLabellingOptionsConverter : KlartextTypeConverter
    {
    public ScaleLabellingOptionsConverter ()
      : base (new object[] {ScaleLabellingOptions.Kilometer, ScaleLabellingOptions.Massstab, ScaleLabellingOptions.Unsichtbar},
        new[] {ScaleElement_Resources.ScaleHdrBreite,
          ScaleElement_Resources.ScaleHdrMassstabsangabe,
          ScaleElement_Resources.ScaleHdrKeineUeberschrift})
        {
        }
    }
  }
