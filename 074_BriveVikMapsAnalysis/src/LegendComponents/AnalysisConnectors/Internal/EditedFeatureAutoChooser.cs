/*
 * Picks which edited feature of a classified analysis a legend should show and keeps the current
 * feature whenever it qualifies. Components without a classified implementation keep the current
 * feature, and univariate ones get All. Otherwise features are tried against three tests of
 * falling strictness.
 */
using System;
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.Common;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal
{
	public static class EditedFeatureAutoChooser
	{
		public static EditedFeature ChooseEditedFeature(ILTComponent component, EditedFeature current)
		{
			IKlassifizierteAnalyseImplementation kai = (component as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
			if (kai != null) return ChooseEditedFeature(kai, current);

			return current;
		}

		private static bool IsDataBoundWithClasses(Klassifizierung k)
		{
			return k.IsDataBound() && HasClasses(k);
		}

		private static bool HasClasses(Klassifizierung k)
		{
			// A class-less classification counts as having classes; otherwise at least two classes
			// are needed.
			return k.Klassenlos || (k.Klassen.Count > 1);
		}

		private static EditedFeature ChooseEditedFeature(IKlassifizierteAnalyseImplementation kai, EditedFeature current)
		{
			if ((kai is IUnivariatProperty univariat) && univariat.Univariat) return EditedFeature.All;

			// A null filter accepts any classification, so an implementation with at least one
			// feature always yields a feature.
			Predicate<Klassifizierung>[] filters = new Predicate<Klassifizierung>[] { IsDataBoundWithClasses, HasClasses, null };

			foreach (Predicate<Klassifizierung> filter in filters)
			{
				// Pass 0 tests only the current feature and pass 1 tests all features in index
				// order. If the current feature has classes but is not data bound, while index 0
				// is data bound with classes, the first filter's pass 1 returns index 0.
				for (int pass = 0; pass <= 1; pass++)
				{
					for (int i = 0; i < kai.Count; i++)
					{
						EditedFeature ef = kai.GetEditedFeature(i);
						if ((pass == 0) && (ef != current)) continue;

						Klassifizierung k = kai.GetKlassifizierung(i);
						if ((filter == null) || filter(k))
						{
							return ef;
						}
					}
				}
			}

			TraceHelper.Assert(false, "Kann hier nicht hinkommen");
			return EditedFeature.None;
		}
	}
}
