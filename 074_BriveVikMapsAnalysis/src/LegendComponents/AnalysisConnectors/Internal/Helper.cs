/*
 * Static helpers shared by the analysis legend connectors. They transform or rescale a
 * classification, derive an alternate classification for classification descriptions, attach
 * preferred legend settings for each analysis kind and choose size units. The
 * classification-producing methods change the object returned by CloneTyped, not the argument, and
 * return the input itself when nothing applies.
 */
using System.IO;
using BriveVik.Common;
using BriveVik.Classify;
using BriveVik.Classify.Helper;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using GarlaRio = BriveVik.Common.GarlaRio;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal
{
	static class Helper
	{
		/// <summary>
		/// Returns k unchanged unless the analysis implementation offers a custom value-class
		/// transformation. In that case each class of the CloneTyped result passes through
		/// DoCustomTransform. Because of the check order, a null k returns null on every path.
		/// </summary>
		public static Klassifizierung TransformKlassifizierung(IAnalysis analyse, Klassifizierung k)
		{
			IKlassifizierteAnalyseImplementationProvider prov = analyse as IKlassifizierteAnalyseImplementationProvider;

			if (prov == null)
				return k;

			IWerteklasseCustomTransformation wkt = prov.AnalysisImplementation as IWerteklasseCustomTransformation;

			if (wkt == null)
				return k;

			if (k == null)
				return null;

			Klassifizierung kNew = k.CloneTyped();

			for (int i = 0; i < kNew.Count; i++)
				wkt.DoCustomTransform(kNew[i]);

			return kNew;
		}


		/// <summary>
		/// Yields 1 when the analysis, its layer or the layer's scaling controller is missing;
		/// otherwise it returns whatever the controller reports for that layer.
		/// </summary>
		public static float GetScaleToRealOutputSizeFactor(Analysis a)
		{
			var wc = a?.AnalyseLayer;

			if (wc?.CustomSignatureScalingController == null)
				return 1.0f;;

			float scaleToRealOutputSize = wc.CustomSignatureScalingController.GetSignatureScaleAdaption(wc);

			return scaleToRealOutputSize;
		}

		public static Klassifizierung ScaleToRealOutputSizes(Analysis a, Klassifizierung k)
		{
			float scaleToRealOutputSize = GetScaleToRealOutputSizeFactor(a);

			// An exact factor of 1 returns the same instance, so callers get a separate object
			// only when sizes actually change.
			if (scaleToRealOutputSize == 1.0f)
				return k;

			Klassifizierung kNew = k.CloneTyped();
			kNew.ScaleSizes(scaleToRealOutputSize);

			return kNew;
		}

		/// <summary>
		/// Applies only to classification descriptions, with three cases tried in order:
		/// single-value mode converts directly, reference-interval mode converts by intervals, and
		/// a classification that is not data-bound comes back data-bound for all properties. Null
		/// means no alternate is needed.
		/// </summary>
		public static Klassifizierung GetAlternateKlassifizierung(Klassifizierung k, System.Collections.IEnumerable daten, DescriptionType type)
		{
			if (k == null) 
				return null;

			if (
				type == ClassificationDescription.DescriptionType_ClassificationDescription &&
			    k.KlassenlosMode == KlassenlosModes.Einzelwerte
			    ) 
			{
				return ConvertKlassifizierung.DirectKlassifizierungToWkKlassifizierung(k, daten, 250);
			}

			if (
				type == ClassificationDescription.DescriptionType_ClassificationDescription &&
			    k.KlassenlosMode == KlassenlosModes.EWGreferenziert
			    ) 
			{
				return ConvertKlassifizierung.IntervallKlassifizierungToWkKlassifizierung(k, daten, null); 
			}

			if (
				type == ClassificationDescription.DescriptionType_ClassificationDescription &&
			    !KlassifizierungHelper.IsDataBound(k)
			    ) 
			{
				Klassifizierung nk = k.CloneTyped();
				KlassifizierungHelper.SetDataBound(nk, true, null, EditedFeature.AlleEigenschaften);
				return nk;
			}

			return null;
		}

		/// <summary>
		/// The conditions are independent, so an analysis matching more than one block has every
		/// matching setting applied, in order.
		/// </summary>
		public static void AppendExtendedProperties(IAnalysis analyse, ILegendDescription ld)
		{
			if (analyse is BriveVik.Maps.Analysis.Mapbased.TextuelleSymbolanalyse ||
				analyse is BriveVik.Maps.Analysis.Recordbased.TextuelleSymbolanalyse)
			{
				ld.SetSupportedUniformAspectDisplayModes(UniformAspectDisplayModes.AlwaysUseLegendSettings);
				ld.SetPreferredRectElementAppearance(RectElementAppearance.Text);
			}

			if (analyse is BriveVik.Maps.Analysis.Mapbased.MultiFlaechenfarbung ||
				analyse is BriveVik.Maps.Analysis.Mapbased.Linienfaerbung ||
				analyse is BriveVik.Maps.Analysis.Recordbased.Graphanalyse)
			{
				ld.SetPreferredRectElementAppearance(RectElementAppearance.BrushAndPen);
			}

			if (analyse is BriveVik.Maps.Analysis.Recordbased.Heatmapanalyse)
			{
				ld.SetPreferredSortOrder(SortOrder.Descending);
			}

			if (analyse is BriveVik.Maps.Analysis.Recordbased.BaseRecordbasedShapeOutputAnalysis)
			{

				ld.SetPreferredClassLabel(WellKnownMacroParts.Umkreisradius.ToMacro());
				// The preferred image is set only when the file exists under the symbol path.
				string p = Path.Combine(GarlaRio.CommonPaths.SymbolPath, "legenden\\umkreis.emf");
				if (File.Exists(p))
					ld.SetPreferredImage(p);
			}
		}

		/// <summary>
		/// Area colouring uses pixels, record-based shape output uses map meters, and every other
		/// analysis uses layout centimetres.
		/// </summary>
		public static AnalysisSizeDefinitionUnits GetSizeDefinitionUnit(IAnalysis analyse)
		{
			if (analyse is Mapbased.Flaechenfaerbung) 
				return AnalysisSizeDefinitionUnits.Pixel;

			if (analyse is Recordbased.BaseRecordbasedShapeOutputAnalysis) 
				return AnalysisSizeDefinitionUnits.MapMeter;

			// Last resort
			return AnalysisSizeDefinitionUnits.LayoutCentimeter;
		}

		/// <summary>
		/// Re-initialisation is requested whenever the description type changes.
		/// </summary>
		public static bool ShouldInitBuilderAfterDescriptionChange(DescriptionType typeOld, DescriptionType typeNew)
		{
			if (typeOld == typeNew) 
				return false;

			return true;
		}
	}
}
