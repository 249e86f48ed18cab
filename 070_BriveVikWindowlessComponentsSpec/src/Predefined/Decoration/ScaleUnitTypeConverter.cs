/*
 * Two converters pair the four ScaleUnit values by position with display strings: full names for
 * the ScaleUnit property, and abbreviations, shared through Instance, for the unit text in the
 * segment labels. Miles and Yards use the same resources in both.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
  {
  using Properties;

  public class ScaleUnitTypeConverter : KlartextTypeConverter
    {
    public ScaleUnitTypeConverter ()
      : base (new object[] {ScaleUnit.Kilometer, ScaleUnit.Meter, ScaleUnit.Meilen, ScaleUnit.Yards},
        new[] {Resources.Kilometer, Resources.Meter, Resources.Miles, Resources.Yards})
        {
        }
    }

  public class ScaleUnitAbbrevTypeConverter : KlartextTypeConverter
    {
    public ScaleUnitAbbrevTypeConverter()
      : base(new object[] { ScaleUnit.Kilometer, ScaleUnit.Meter, ScaleUnit.Meilen, ScaleUnit.Yards },
        new[] { Resources.Km, Resources.M, Resources.Miles, Resources.Yards })
      {
      }

    public static ScaleUnitAbbrevTypeConverter Instance = new ScaleUnitAbbrevTypeConverter();
    }
  }
