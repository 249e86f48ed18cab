/*
 * Builds legend descriptions for one-dimensional charts. When labels are edited it builds a list
 * of part labels and brushes, and when geometry is edited it builds a size calculation derived
 * from the chart's reference value. GetLegendDescriptionType reports the type that GetDescription
 * produces for the same chart and feature. Any other chart kind or feature yields Invalid or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common;
using BriveVik.Charts;
using BriveVik.Drawing;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.AnalysisLegendDescriptionSupport
{
	class ChartDescriptionSupport
	{
		/// <summary>
		/// Turns the sizing model into the power exponent of the size formula, with 0.3333 standing
		/// in for a cube root. Models not listed fall back to 1, the proportional case.
		/// </summary>
		static double GetExponent(ChartSizingModel m)
		{
			switch (m)
			{
				case ChartSizingModel.Constant:
					return 0.0;
				case ChartSizingModel.Proportional:
					return 1.0;
				case ChartSizingModel.SquareRoot:
					return 0.5;
				case ChartSizingModel.CubeRoot:
						return 0.3333;
				default:
					return 1.0;
			}
		}

		/// <summary>
		/// Each chart part becomes one legend entry holding the part's label and a brush obtained
		/// through CloneTyped.
		/// </summary>
		private static BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions.LegendListEntry ToLegendListEntry(ChartPart cp)
		{
			var rv = new BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions.LegendListEntry
			{
				Display = new DisplayProperties
				{
					Brush = cp.Brush.CloneTyped()
				},
				Label = cp.Label
			};

			return rv;
		}

		public static bool IsSupported(EditedFeature ef)
		{
			return ef == EditedFeature.Label || ef == EditedFeature.Geometry;
		}

		public static DescriptionType GetLegendDescriptionType(IMultiChart chart, EditedFeature editedFeature)
		{
			BaseOneDimChart sc = chart as BaseOneDimChart;

			if (sc == null)
				return DescriptionType.Invalid;

			if (editedFeature == EditedFeature.Label)
				return SimpleLegendEntryList.DescriptionType_SimpleLegendEntryList;

			if (editedFeature == EditedFeature.Geometry)
				return SizeCalculationDescription.DescriptionType_SizeCalculationDescriptionDescription;

			return DescriptionType.Invalid;
		}

		public static ILegendDescription GetDescription(IMultiChart chart, EditedFeature editedFeature, SizingContext szCtx)
		{
			BaseOneDimChart sc = chart as BaseOneDimChart;

			if (sc == null)
				return null;

			if (editedFeature == EditedFeature.Label)
			{
				IEnumerable<LegendDescriptions.LegendListEntry> ens = sc.ChartParts.Select(ToLegendListEntry);
				var rv = new SimpleLegendEntryList(ens);
				rv.SizingContext = szCtx;
				return rv;
			}
			else if (editedFeature == EditedFeature.Geometry)
			{
				var rv = new ChartSizeCalculationDescription(sc);
				rv.DataType = typeof(double);
				rv.ComparisonMode = CmpModes.Werteklasse;
				// F is chosen so that F times ReferenceValue to the power E equals the chart size
				// f at the reference value. For example, with the square-root model, a reference
				// value of 100 and a size of 20, E is 0.5 and F is 20 / 10 = 2.
				float f = sc.GetChartSize(new double?[] { sc.ReferenceValue });
				rv.E = GetExponent(sc.SizingModel);
				rv.F = f / Math.Pow(sc.ReferenceValue, rv.E);

				// With the constant model E is 0, so F would just equal f. Instead the size is
				// stored as the ratio C with F and E set to 1: a size of 30 at a reference value
				// of 60 gives C = 0.5.
				if (sc.SizingModel == ChartSizingModel.Constant)
				{
					rv.C = f / sc.ReferenceValue;
					rv.F = 1;
					rv.E = 1;
				}

				rv.SizingContext = szCtx;
				return rv;
			}

			return null;
		}

	}

	/// <summary>
	/// Size calculation description that also keeps the chart it was derived from.
	/// </summary>
	public class ChartSizeCalculationDescription : SizeCalculationDescription
	{
		public ChartSizeCalculationDescription(IMultiChart chart)
		{
			this.Chart = chart;
		}

		public IMultiChart Chart { get; private set; }
	}
}
