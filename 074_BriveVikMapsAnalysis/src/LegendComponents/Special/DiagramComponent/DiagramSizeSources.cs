using System;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent
{
#pragma warning disable 1591

	[Serializable]
	public enum DiagramSizeSources
	{
		/// <summary>
		/// The analysis determines the diagram size.
		/// </summary>
		Analysis,
		DiagramDefined,	// The size of the diagram legend description control defines the maximum diagram size
	}
}
