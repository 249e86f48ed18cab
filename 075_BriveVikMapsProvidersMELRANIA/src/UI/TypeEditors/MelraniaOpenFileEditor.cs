/*
 * Adds nothing to LTTypeEditor except a public parameterless constructor.
 */
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;

namespace BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors
{
  public class MelraniaOpenFileEditor : LTTypeEditor
  {
    public MelraniaOpenFileEditor()
    {
    }
  }
}
