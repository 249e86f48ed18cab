/*
 * Picks the legend description provider for a component and an edited feature, and a preparation
 * object for analyses. It also defines the chart and classified providers for map-based and
 * record-based analyses. Create tries specific analysis types first, then classified, chart and
 * single-chart components, and the first match wins. A provider that reports the feature as
 * unsupported is discarded. The chart providers give their base class column data per chart part
 * and rows of nullable doubles per object.
 */
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Conversion;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.AnalysisLegendDescriptionSupport;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors
{
	public static class LegendDescriptionProviderFactory
	{
		public static IInternalLegendDescriptionProvider Create(ILTComponent provider, EditedFeature ef)
		{
			MapBasedAnalysis mbAnalyse = provider as MapBasedAnalysis;

			RecordbasedAnalysis rbAnalyse = provider as RecordbasedAnalysis;

			IKlassifizierteAnalyseImplementationProvider wkAnalyse = provider as IKlassifizierteAnalyseImplementationProvider;

			Common.IDiagramAnalysis chAnalyse = provider as Common.IDiagramAnalysis;

			BaseDiagramComponent engChart = provider as BaseDiagramComponent;

			if (wkAnalyse != null)
			{
				// For a classified analysis the feature must match an aspect of the
				// implementation, or no provider is made. When AnalysisImplementation is null, the
				// lifted comparison null < 0 is false and the checks continue.
				if (wkAnalyse.AnalysisImplementation?.GetAspectIndexByEditedFeature(ef, EditedFeatureMatchMode.Contained) < 0) 
				{
					return null;
				}
			}

			IInternalLegendDescriptionProvider descProvider = null;
			// The Boston grid and heatmap types are tested before the general branches, so they
			// take precedence even if they also meet those branches' conditions.
			if (provider is Mapbased.BostonGridFlaechenfaerbung bgAnalyse)
			{
				descProvider = new BostonGridAnalysisLegendDescriptionProvider(bgAnalyse, ef);
			}
			else if (provider is Recordbased.Heatmapanalyse hmAnalyse)
			{
				descProvider = new HeatmapAnalysisLegendDescriptionProvider(hmAnalyse, ef);
			}
			else if (mbAnalyse != null && wkAnalyse != null)
			{
				descProvider = new MapBasedClassifiedAnalysisLegendDescriptionProvider(mbAnalyse, ef);
			}
			else if (rbAnalyse != null && wkAnalyse != null)
			{
				descProvider = new RecordBasedClassifiedAnalysisLegendDescriptionProvider(rbAnalyse, ef);
			}
			else if (mbAnalyse != null && chAnalyse != null)
			{
				descProvider = new MapBasedChartAnalysisLegendDescriptionProvider(mbAnalyse, ef);
			}
			else if (rbAnalyse != null && chAnalyse != null)
			{
				descProvider = new RecordBasedChartAnalysisLegendDescriptionProvider(rbAnalyse, ef);
			}
			else if (engChart != null)
			{
				descProvider = new EinzeldiagrammLegendDescriptionProvider(engChart, ef);
			}
			else
			{
				return null;
			}

			// An unsupported feature looks the same to the caller as having no provider.
			if (!descProvider.IsSupported(ef))
				return null;

			return descProvider;
		}

	}

	public static class LegendPreparationFactory
	{
		/// <summary>
		/// Only components that are Analysis instances get a preparation object; for any other
		/// component this returns null.
		/// </summary>
		public static ILegendDescriptionPreparation Create(ILTComponent provider)
		{
			Analysis analyse = provider as Analysis;

			if (analyse != null)
				return new AnalysisLegendDescriptionPreparation(analyse);

			return null;
		}
	}

	class MapBasedChartAnalysisLegendDescriptionProvider : ChartAnalysisLegendDescriptionProvider
	{
		public MapBasedChartAnalysisLegendDescriptionProvider(MapBasedAnalysis analyse, EditedFeature editedFeature) : base(analyse as Common.IDiagramAnalysis, editedFeature)
		{

			Analyse = analyse;
		}

		public MapBasedAnalysis Analyse { get; private set; }

		protected override System.Collections.IEnumerable GetDataForChartPart(int n)
		{
			// Chart part n reads column n + 1 of the aggregated table, so column 0 is never used
			// as part data.
			return Analyse.AggregatedTable.Columns[n + 1];
		}

		/// <summary>
		/// Each key-data element becomes a finite double, or null when conversion fails, so the
		/// array length always equals kd.Length.
		/// </summary>
		static double?[] ToDoubleArray(Mapbased.Datenschnittstellen.IKeyData kd)
		{
			double?[] a = new double?[kd.Length];

			for (int i = 0; i < kd.Length; i++)
			{
				object o = kd[i];
				double d;

				if (LTConvert.TryToFiniteDouble(o, out d))
					a[i] = d;
				else
					a[i] = null;
			}

			return a;
		}

		/// <summary>
		/// The iterator is lazy and checks BaseTable only when enumeration starts. Objects without
		/// key data are skipped, so fewer rows than ObjectCount can come back.
		/// </summary>
		protected override IEnumerable<double?[]> GetDataForChart()
		{
			int n = Analyse.ObjectCount;

			if (Analyse.BaseTable == null)
				yield break;

			for (int i = 0; i < n; i++)
			{
				Mapbased.Datenschnittstellen.IKeyData kd = Analyse.GetData(Analyse.ObjectID(i));
				if (kd == null)
					continue;

				double?[] da = ToDoubleArray(kd);

				yield return da;
			}
		}
	}

	public class MapBasedClassifiedAnalysisLegendDescriptionProvider : ClassifiedAnalysisLegendDescriptionProvider
	{
		public MapBasedClassifiedAnalysisLegendDescriptionProvider(MapBasedAnalysis analyse, EditedFeature editedFeature) : base(analyse, editedFeature) { }

	}


	class RecordBasedChartAnalysisLegendDescriptionProvider : ChartAnalysisLegendDescriptionProvider
	{
		public RecordBasedChartAnalysisLegendDescriptionProvider(RecordbasedAnalysis analyse, EditedFeature editedFeature) : base(analyse as Common.IDiagramAnalysis, editedFeature)
		{
			Analyse = analyse;
		}

		public RecordbasedAnalysis Analyse { get; private set; }

		protected override System.Collections.IEnumerable GetDataForChartPart(int n)
		{
			// Part n is looked up by name, using the nth data column name.
			return Analyse.GeoReferencableSelectedTable.Columns[Analyse.DataColumnNames[n]];
		}

		/// <summary>
		/// Yields one row per object with one slot per data column name. A missing column or an
		/// unconvertible value leaves its slot null. The guard checks DataSource, but the values
		/// are read from GeoReferencableSelectedTable.
		/// </summary>
		protected override IEnumerable<double?[]> GetDataForChart()
		{
			int n = Analyse.ObjectCount;

			if (Analyse.DataSource == null)
				yield break;

			for (int i = 0; i < n; i++)
			{
				double?[] a = new double?[Analyse.DataColumnNames.Count];

				for (int j = 0; j < Analyse.DataColumnNames.Count; j++)
				{
					try
					{
						var c = Analyse.GeoReferencableSelectedTable.Columns[Analyse.DataColumnNames[j]];

						if (c != null)
						{
							object o = c.PropertyDescriptor.GetValue(Analyse.GeoReferencableSelectedTable[i]);

							a[j] = LTConvert.ChangeTypeOrReturnNull(o, typeof(double)) as double?;
						}

					}
					catch { }

				}

				yield return a;
			}
		}
	}

	/// <summary>
	/// Adds nothing to the classified base provider beyond taking a record-based analysis; its
	/// map-based counterpart does the same for map-based analyses.
	/// </summary>
	public class RecordBasedClassifiedAnalysisLegendDescriptionProvider : ClassifiedAnalysisLegendDescriptionProvider
	{
		public RecordBasedClassifiedAnalysisLegendDescriptionProvider(RecordbasedAnalysis analyse, EditedFeature editedFeature) : base(analyse, editedFeature) { }

	}
}
