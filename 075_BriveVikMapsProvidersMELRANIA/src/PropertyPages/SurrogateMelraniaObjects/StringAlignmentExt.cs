/*
 * Near, center and far alignment as values 0 to 2, plus Undefined as 3.
 */
#pragma warning disable 1591


using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects
{
  public enum StringAlignmentExt
  {
    Near = 0,
    Center = 1,
    Far = 2,
    Undefined = 3,
  }
}
