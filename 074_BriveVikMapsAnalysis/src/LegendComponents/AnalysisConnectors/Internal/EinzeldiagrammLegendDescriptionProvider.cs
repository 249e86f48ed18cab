/*
 * Builds the legend description for a single diagram component from its multi-chart, with sizes
 * taken in pixels. Only the colour-variable segments feature is reported as supported. Both the
 * description type and the description come from the chart description support, using the stored
 * feature.
 */
using BriveVik.Classify;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.AnalysisLegendDescriptionSupport;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal
{
	/// <summary>
	/// Klasse zur Bestimmung der ILegendDescription für ein Diagrammobjekt
	/// </summary>
	internal class EinzeldiagrammLegendDescriptionProvider : IInternalLegendDescriptionProvider
	{
		#region Class properties

		/// <summary>
		/// Das Einzeldiagramm, nach dessen Vorgaben die IInternalLegendDescription erstellt wird.
		/// </summary>
		public BaseDiagramComponent Einzeldiagramm { get; private set; }

		public EditedFeature EditedFeature { get; private set; }

		#endregion

		#region ctor

		public EinzeldiagrammLegendDescriptionProvider(BaseDiagramComponent einzeldiagramm, EditedFeature editedFeature)
		{
			this.EditedFeature = editedFeature;
			this.Einzeldiagramm = einzeldiagramm;
		}

		#endregion

		public bool IsSupported(EditedFeature ef)
		{
			// Any other value, including combinations that contain this flag, is unsupported.
			return ef == EditedFeature.ColorVariableSegments;
		}

		#region IInternalLegendDescriptionProvider

		public DescriptionType GetLegendDescriptionType()
		{
			// A null diagram passes a null chart to the support methods.
			DescriptionType res = ChartDescriptionSupport.GetLegendDescriptionType(this.Einzeldiagramm?.MultiChart, EditedFeature);
			return res;
		}

		public ILegendDescription GetLegendDescription(LegendDescriptionRequirements requirements)
		{
			// Sizes are resolved for the diagram component in pixel units.
			SizingContext conv = SizingContextHelper.GetSizingContext(this.Einzeldiagramm, AnalysisSizeDefinitionUnits.Pixel);
			ILegendDescription res = ChartDescriptionSupport.GetDescription(this.Einzeldiagramm?.MultiChart, EditedFeature, conv);
			return res;
		}

		#endregion
	}
}
