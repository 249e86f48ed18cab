/*
 * Numbered feature levels; Default is int.MaxValue and is the declared default.
 */
using System.ComponentModel;

namespace BriveVik.Maps.Providers.SHP
{
	[DefaultValue(FeatureSet.Default)]
	public enum FeatureSet
	{
		EM91 = 91,
		EM92 = 92,
		Default = int.MaxValue
	}
}
