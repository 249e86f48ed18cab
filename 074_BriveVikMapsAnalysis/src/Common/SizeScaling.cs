/*
 * Multiplies the size settings of an analysis by a factor. It scales the reference size of a
 * one-dimensional chart behind a diagram analysis, and every classification whose edited feature
 * is size or width.
 */
namespace BriveVik.Maps.Analysis.Common
{
	public static class SizeScaling
	{
		private static void ScaleDiagrammAnalysisSizes(IDiagramAnalysis da, float fScale)
		{
			if (da == null)
				return;
			BriveVik.Charts.BaseOneDimChart bc = da.Chart as BriveVik.Charts.BaseOneDimChart;

			if (bc != null)
			{
				bc.ReferenceSize *= fScale;
			}


		}

		private static void ScaleKlassifizierungen(IKlassifizierteAnalyseImplementationProvider cap, float fScale)
		{
			if (cap == null)
				return;
			IKlassifizierteAnalyseImplementation iap = cap.AnalysisImplementation;

			if (iap == null)
				return;

			for(int i = 0; i< iap.Count; i++)
			{
				BriveVik.Classify.Klassifizierung k = iap.GetKlassifizierung(i);
				if (k == null)
					continue;
				if (iap.GetEditedFeature(i) == BriveVik.Classify.EditedFeature.Size ||
					iap.GetEditedFeature(i) == BriveVik.Classify.EditedFeature.Width)
				{
					BriveVik.Classify.KlassifizierungHelper.ScaleSizes(k, fScale);
				}
			}
		}

		public static void ScaleAnalysisSizes(IAnalysis a, float fScale)
		{
			// A factor of exactly 1 would leave every size unchanged, so both passes are skipped.
			if (fScale == 1)
				return;

			// Each helper returns at once when the analysis does not implement its interface, so
			// an analysis may get both scalings, one, or neither.
			ScaleDiagrammAnalysisSizes(a as IDiagramAnalysis, fScale);
			ScaleKlassifizierungen(a as IKlassifizierteAnalyseImplementationProvider, fScale);
		}
	}
}
