/*
 * Lists the selectable feature sets; Default is int.MaxValue and is marked as the enum's default
 * value.
 */
#pragma warning disable 1591

using System.ComponentModel;

namespace BriveVik.Maps.Providers.MELRANIA
{
  [DefaultValue(Default)]
  public enum FeatureSet
  {
    EM91 = 91,
    EM92 = 92,
    EM93 = 93,
    Default = int.MaxValue,
  }
}
