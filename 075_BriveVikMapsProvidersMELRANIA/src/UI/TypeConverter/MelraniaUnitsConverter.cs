using System.ComponentModel;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers.MELRANIA.UI.TypeConverter
{
  public class MelraniaUnitsConverter : UnitsConverter
  {
    /// <summary>
    /// Limits the offered units to millimetres and decimetres, the same two that
    /// MelraniaUnitsEditor offers.
    /// </summary>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      return new StandardValuesCollection(new object[] { Units.Millimeter, Units.Dezimeter });
    }
  }
}
