/*
 * Maps ushort keys to bool values, inheriting all behaviour from NotifyingDictionary.
 */
using BriveVik.Common.Collections;

namespace BriveVik.Maps.Providers.MELRANIA
{
  public class GrenztypVisibilityDictionary
    : NotifyingDictionary<ushort, bool>
  {
  }
}
