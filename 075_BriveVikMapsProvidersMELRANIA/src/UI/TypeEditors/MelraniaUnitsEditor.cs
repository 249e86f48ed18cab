/*
 * Picture editor offering millimetres and decimetres, the same units as MelraniaUnitsConverter.
 * Each unit is paired by position with a resource caption.
 */
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors
{
  public class MelraniaUnitsEditor : GenericXamlPictureEditor
  {
    public MelraniaUnitsEditor()
      : base(new object[] { Units.Millimeter, Units.Dezimeter }, new string[] { Resources.PointInLayout, Resources.MetersOnEarth })
    { }
  }
}
