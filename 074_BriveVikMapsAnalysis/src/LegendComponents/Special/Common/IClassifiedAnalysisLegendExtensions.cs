/*
 * Looks up the classification that drives a legend's edited feature among the aspects of a
 * classified analysis, or finds that aspect's index. A null provider or implementation yields null
 * or -1.
 */
using BriveVik.Maps.Analysis.Common;
using System.Drawing.Design;
using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Common
{
	public static class IClassifiedAnalysisLegendExtensions
	{
		public static Klassifizierung GetKlassifizierung(this IClassifiedAnalysisLegend cal)
		{
			if (cal == null)
				return null;
			return GetKlassifizierung(cal.EditedFeature, cal.Analyse as IKlassifizierteAnalyseImplementationProvider);
		}

		public static Klassifizierung GetKlassifizierung(EditedFeature ef, IKlassifizierteAnalyseImplementationProvider kaip)
		{
			if (kaip?.AnalysisImplementation == null)
				return null;

			for (int index = 0; index < kaip.AnalysisImplementation.Count; index++)
			{
				// An aspect matches when its flags contain every bit of ef, and the first such
				// index wins. If ef has no bits set, then x & 0 == 0 makes index 0 match.
				if ((kaip.AnalysisImplementation.GetEditedFeature(index) & ef) == ef)
					return kaip.AnalysisImplementation.GetKlassifizierung(index);
			}
			return null;
		}

		public static int GetAspectIndexByEditedFeature(EditedFeature ef, IKlassifizierteAnalyseImplementationProvider kaip)
		{
			if (kaip?.AnalysisImplementation == null)
				return -1;

			return kaip.AnalysisImplementation.GetAspectIndexByEditedFeature(ef, EditedFeatureMatchMode.Contained);
		}
	}
}
