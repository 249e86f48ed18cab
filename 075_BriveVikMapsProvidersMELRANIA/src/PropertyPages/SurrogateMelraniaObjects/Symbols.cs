/*
 * Defines the drawing styles for text (solid, shadowed or halo) and for symbols (solid or
 * shadowed).
 */
#pragma warning disable 1591

using System.Drawing.Design;
using System.Windows.Forms;

using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Physical;

namespace BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects
{
  public enum MelraniaTextStyle
  {
    Solid,
    Shadowed,
    Halo
  }
  public enum MelraniaSymbolStyle
  {
    Solid,
    Shadowed
  }
}
