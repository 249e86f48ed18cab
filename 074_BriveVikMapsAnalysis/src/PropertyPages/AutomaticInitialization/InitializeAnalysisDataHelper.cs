using System.Collections.Generic;
using System.Linq;

using BriveVik.Classify;
using BriveVik.Data.Common;
using BriveVik.Data.Enumerators;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.CustomTags.Settings;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization
{
	/// <summary>
	/// Fills a new analysis with data: the given columns (or a preselected one) become the data
	/// columns of the classifications that edit the preferred feature, and those classifications
	/// are generated from the data. An analysis without classifications (diagram analysis) gets
	/// the columns as its data columns.
	/// </summary>
	public class InitializeAnalysisDataHelper
	{
		private readonly Analysis m_analysis;

		public InitializeAnalysisDataHelper(Analysis analyse)
		{
			m_analysis = analyse;
			AnzahlKlassen = DefaugarlaRio.Instance.AnzahlWerteklassen;
			PreferredEditedFeature = DefaugarlaRio.Instance.ApplyDataFilter;
			PreferredGenMode = DefaugarlaRio.Instance.PreferredGenMode;
		}

		public int AnzahlKlassen { get; set; }

		/// <summary>Only classifications editing this feature get data; None means all.</summary>
		public EditedFeature PreferredEditedFeature { get; set; }

		public GenModes PreferredGenMode { get; set; }

		/// <summary>The columns to use, in the order of the classifications; null picks one.</summary>
		public IEnumerable<string> ColumnNames { get; set; }

		/// <summary>A classification that already has classes keeps its generation mode.</summary>
		public bool KeepGenModeIfNonEmpt { get; set; }

		/// <summary>The table the data columns are taken from.</summary>
		private IDataSource GetSourceTable()
		{
			if (m_analysis is RecordbasedAnalysis rba)
				return rba.GeoReferencableSelectedTable;
			if (m_analysis is MapBasedAnalysis mba)
				return mba.BaseTable;
			return null;
		}

		private TypedData GetData(IDataSource table, string columnName)
		{
			Column col = table?.Columns[columnName];
			if (col == null)
				return null;
			return new TypedData(col, col.DataType);
		}

		public void InitializeWithData()
		{
			if (m_analysis == null)
				return;

			IDataSource table = GetSourceTable();
			List<string> names = (ColumnNames ?? Enumerable.Empty<string>()).Where(n => n != null).ToList();

			var impl = (m_analysis as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
			if (impl == null)
			{
				if (names.Count == 0 && table != null)
				{
					string initial = EditorPreselectionHelper.GetInitialDataColumn(table);
					if (initial != null)
						names.Add(initial);
				}
				if (names.Count == 0)
					return;
				m_analysis.DataColumnNames.Clear();
				m_analysis.DataColumnNames.AddRange(names);
				return;
			}

			// Value (the isoline analysis's values) is the classification the analysis holds most important, its range.
			EditedFeature preferred = PreferredEditedFeature == EditedFeature.Value ? KlassifizierteAnalyseImplementationHelper.GetMostImportantKlassifizierung(impl) : PreferredEditedFeature;
			int next = 0;
			for (int i = 0; i < impl.Count; i++)
			{
				EditedFeature ef = impl.GetEditedFeature(i);
				if (preferred != EditedFeature.None && (ef & preferred) == 0)
					continue;

				string col = next < names.Count ? names[next++] : null;
				if (col == null && i < m_analysis.DataColumnNames.Count)
					col = m_analysis.DataColumnNames[i];
				if (col == null && table != null)
					col = EditorPreselectionHelper.GetInitialDataColumn(table);
				if (col == null)
					continue;

				while (m_analysis.DataColumnNames.Count <= i)
					m_analysis.DataColumnNames.AddRange(new string[] { null });
				m_analysis.DataColumnNames[i] = col;

				Klassifizierung kl = impl.GetKlassifizierung(i);
				if (kl == null)
					continue;
				// With its data column the classification is data bound, as the analysis editor marks it.
				KlassifizierungHelper.SetDataBound(kl, true, impl.TagType, ef);

				GenModes gm = PreferredGenMode;
				if (KeepGenModeIfNonEmpt && kl.Count > 0 && kl.LastGenMode != GenModes.Unbestimmt)
					gm = kl.LastGenMode;

				var generator = new KlassifizierungGenerationHelper();
				generator.AnzahlKlassen = AnzahlKlassen;
				generator.Data = GetData(table, col);
				// The classification takes its column's type first, as a classification page does (as text "9" lies above "55").
				if (generator.Data != null)
					kl.DataType = generator.Data.Type;
				generator.EditedFeature = ef;
				generator.PreferredGenMode = gm;
				generator.GenerateKlassifizierung(kl);
			}
		}
	}
}
