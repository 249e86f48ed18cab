/*
 * Editor for the pair analysis Graphanalyse. It initializes from the analysis's aggregated table
 * rather than the base table, counts data columns from index 3 (after the pair key and both region
 * columns), and shows a labelling explanation for lines.
 */
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers;
using System.Windows.Forms;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Data;
using BriveVik.Common.Graphics.BitmapHelper;
using BriveVik.Common.Graphics;

namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	internal class GraphanalyseEditor : ClassifiedAnalysisEditor
	{
		public GraphanalyseEditor(Graphanalyse sa):base(sa)
		{
			object analyseLayer = m_analysis.AnalyseLayer;


			this.FirstDataColumnIndex = 3;
		}

		protected override BriveVik.Data.Common.IDataSource TableForInitialization
		{
			get
			{
				return ((Graphanalyse)m_analysis).AggregatedTable;
			}
		}

		protected override string GetLabellingErlaeuterung()
		{
			return BriveVik.Maps.Analysis.Mapbased.Editors.MapbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Linien;
		}

	}
}
