/*
 * Serializable edit mode of a sample value collection: default, or labels only.
 */
using System;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues
{
	[Serializable]
	public enum SampleValueCollectionEditModes
	{
		Default = 0,
		LabelsOnly,
	}

}
