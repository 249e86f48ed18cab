/*
 * Supplies the histogram data for a raster analysis: the analysis' raster data aggregated for its
 * classification, or null without a raster analysis or data source.
 */
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased
{
	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedRasteranalyseHistogramm : RecordBasedClassifiedAnalysisHistogramm
	{
		protected override IEnumerable GetDaten()
		{
			Rasteranalyse rasteranalyse = m_analyse as Rasteranalyse;
			if(rasteranalyse == null || rasteranalyse.DataSource == null)
				return null;
			
			return rasteranalyse.GetRasterAggregatedDataForKlassifizierung();
		}
	}
}
