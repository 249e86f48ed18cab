using System;

namespace BriveVik.Easymap.App.LegendElements
{
	/// <summary>
	/// One entry of a legend factory's table: an analysis type and the legend type made for it.
	/// An entry without a legend type blocks the analysis type; RequiresUnivariat limits the
	/// entry to analyses of one variable.
	/// </summary>
	public class AllowedLegentToAnalysisBinding
	{
		public Type tAnalysis;
		public Type tLegend;
		public Boolean RequiresUnivariat;
	}
}
