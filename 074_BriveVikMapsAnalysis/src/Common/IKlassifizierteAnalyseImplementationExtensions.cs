using System;
using System.Linq;
using System.Text;
using BriveVik.Classify;
using BriveVik.Common.Collections;
using BriveVik.Data.Aggregation;
using BriveVik.Projection;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Common.Logging;

namespace BriveVik.Maps.Analysis.Common
{
	public static class KlassifizierteAnalyseImplementationExtensions
	{
		/// <summary>
		/// Exact mode needs the same flag set. Otherwise every searched flag must be present in the
		/// found one, so the found value may have more flags.
		/// </summary>
		private static bool Matches(EditedFeature efSearched, EditedFeature efFound, EditedFeatureMatchMode matchMode)
		{
			if(matchMode == EditedFeatureMatchMode.Exact)
				return efSearched == efFound;
			if(matchMode == EditedFeatureMatchMode.EditedFeaturesMatchEvenIfNoFlagsMatch)
				return true;
			//else: ist in
			return (efFound & efSearched) == efSearched;
		}

		/// <summary>
		/// Returns the first matching aspect, so its order decides between several matches. Returns
		/// -1 for a null implementation or when nothing matches.
		/// </summary>
		public static int GetAspectIndexByEditedFeature(this IKlassifizierteAnalyseImplementation kap, EditedFeature ef, EditedFeatureMatchMode matchMode = EditedFeatureMatchMode.Contained)
		{
			if(kap == null) return -1;

			for(int i = 0; i < kap.Count; i++)
			{
				//hier muß aufgepasst werden, denn je nach Aggregationsmodus kann ja auch nur
				//eine Eigenschaft eines PolyPolygon berücksichtigt werden
				EditedFeature efFound = kap.GetEditedFeature(i);
				if(Matches(ef, efFound, matchMode))
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Null when nothing matches. A null kap gives -1 and therefore null too, because the
		/// extension call is allowed on null.
		/// </summary>
		public static Klassifizierung GetKlassifizierungByEditedFeature(this IKlassifizierteAnalyseImplementation kap, EditedFeature ef, EditedFeatureMatchMode matchMode = EditedFeatureMatchMode.Contained)
		{
			int idx = kap.GetAspectIndexByEditedFeature(ef, matchMode);

			var klsi = idx < 0 ? null : kap.GetKlassifizierung(idx);
			return klsi;
		}

		/// <summary>
		/// Gets a value indicating whether or not the implementation is Univariat.
		/// Returns null if the analysis-implementation doesnt support this information.
		/// </summary>
		public static bool? IsUnivariat(this IAnalysis a)
		{
			var aip = a as IKlassifizierteAnalyseImplementationProvider;
			var up = aip?.AnalysisImplementation as IUnivariatProperty;
			return up == null ? (bool?)null : up.Univariat;
		}

		/// <summary>
		/// The match is by containment, so a combined feature value also finds the aspect. A
		/// missing classification counts as unclassified.
		/// </summary>
		public static bool IsClassified(this Analysis a, EditedFeature ef)
		{
			var aip = a as IKlassifizierteAnalyseImplementationProvider;
			var kai = aip?.AnalysisImplementation;
			if(kai == null) return false;

			// the EditedFeature is not available anymore because the data is tightly packed
			// to safe memory.

			var efIdx = kai.GetAspectIndexByEditedFeature(ef, EditedFeatureMatchMode.Contained);
			if(efIdx < 0) return false;

			var k = kai.GetKlassifizierung(efIdx);
			return !(k?.Klassenlos ?? true);
		}
	}

	public static class KlassifizierteAnalyseImplementationHelper
	{
		/// <summary>
		/// gets the best human-readable caption for a single EditedFeatures. complex
		/// comboos summarized with "&lt;Mehr&gt;" are not supported
		/// </summary>
		public static string GetDefaultCaption(EditedFeature ef)
		{
			string cap = EditedFeatureConverter.Instance.ConvertToString(ef);
			return cap;
		}

		/// <summary>
		/// setzt alle EditedFeatures in die Zeichenkette ein
		/// ("Besiedelt, Verkehr und Freiraum". sobald '&lt;Mehr&gt;' gebraucht wird, reicht
		/// so eine Aufzählung nicht mehr aus
		/// </summary>
		public static string GetCaptionEnum(this IKlassifizierteAnalyseImplementation kap)
		{
			StringBuilder builder = new StringBuilder();
			for(int i = 0; i < kap.Count; i++)
			{
				var ef = kap.GetEditedFeature(i);
				//Kommata an der richtigen stelle einsetzen
				if(i > 0 && i != kap.Count - 1)
				{
					//mittlere Komponenten werden von Kommata getrennt
					builder.Append(", ");
				}
				else if(i > 0 && i == kap.Count - 1)
				{
					//letzte Komponente getrennt durch 'und'
					builder.Append(" " + BriveVik.Common.Resources.TextUndKlein + " ");
				}

				string caption = kap.GetCaption(ef);

				builder.Append(caption);
			}

			return builder.ToString();
		}

		/// <summary>
		/// Without edit hints the first aspect wins, or None when there are no aspects.
		/// </summary>
		public static EditedFeature GetMostImportantKlassifizierung(IKlassifizierteAnalyseImplementation kap)
		{
			var phint = kap as IKlassifizierteAnalyseImplementationEditHints;
			if(phint == null)
				return kap.Count == 0 ? EditedFeature.None : kap.GetEditedFeature(0);
			var efRes = phint.GetMostImportantKlassifizierung();
			return efRes;
		}

		#region Univariat

		/// <summary>
		/// The cast throws for an analysis that is not a provider. The result is false only when
		/// the flag cannot be changed; an unchanged value still returns true.
		/// </summary>
		public static bool SetUnivariat(this Analysis a, bool univariat)
		{
			var kai = ((IKlassifizierteAnalyseImplementationProvider)a)?.AnalysisImplementation;
			var up = kai as IUnivariatProperty;
			if(kai == null || up == null || !up.AllowModifyUnivariat)
			{
				return false;
			}
			//DO NOT THROW HERE - Univariat detection may throw nonintentionally!
			//in some cases KartogrammNotSpecificException should stay unthrown,
			//when the univariat property is set again.

			var currentUnivariat = up.Univariat;
			if(currentUnivariat == univariat) // already set, nothing to do (but return true)
				return true;

			bool newUnivariat = !currentUnivariat;

			a.BeginInit();
			up.Univariat = newUnivariat;

			// The count is read after the flag is set, because the number of classes depends on
			// it.
			int countKlasses = kai.Count;

			BeginSetDataSettings(a);
			// Trims or pads DataColumnNames to the class count. Padding repeats the first name, so
			// at least one name must already exist.
			while(a.DataColumnNames.Count > countKlasses)
				a.DataColumnNames.RemoveAt(a.DataColumnNames.Count - 1);

			var emptyCName = a.DataColumnNames[0];

			while(a.DataColumnNames.Count < countKlasses)
				a.DataColumnNames.Add(emptyCName);

			// Must run after the column names are adjusted, because it sizes the aggregation modes
			// from them.
			AdjustAggregationModes(a as MapBasedAnalysis);
			EndSetDataSettings(a);

			a.EndInit();

			return true;
		}

		private static void BeginSetDataSettings(Analysis a)
		{
			var mba = a as MapBasedAnalysis;
			mba?.BeginSetDataSettings();
		}

		private static void EndSetDataSettings(Analysis a)
		{
			var mba = a as MapBasedAnalysis;
			mba?.EndSetDataSettings();
		}

		private static void AdjustAggregationModes(MapBasedAnalysis mba)
		{
			if(mba == null) return;

			// One aggregation mode more than data columns. New entries default to Mean.
			int countClasses = mba.DataColumnNames.Count + 1;
			while(mba.AgrregationModes.Count > countClasses)
			{
				mba.AgrregationModes.RemoveAt(mba.AgrregationModes.Count - 1);
			}

			while(mba.AgrregationModes.Count < countClasses)
			{
				mba.AgrregationModes.Add(AggregationMode.Average);
			}

			TraceHelper.Assert(mba.AgrregationModes.Count == countClasses);
		}

		#endregion Univariat

		#region Aktiv / Inaktive Klassen

		public static bool ClearInaktiveKlassen(this Analysis a)
		{
			var kai = (a as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
			if(kai == null) return false;

			for(int i = 0; i < kai.Count; i++)
			{
				var kl = kai.GetKlassifizierung(i);
				KlassifizierungHelper.ClearInaktiveKlassen(kl);
			}

			return true;
		}

		/// <summary>
		/// Classification up-to-date checks are suspended while counting and always resumed, even
		/// on exceptions. Null gives 0.
		/// </summary>
		public static int InaktiveKlassenCount(this Analysis a)
		{
			if(a == null) return 0;
			a.BeginIgnoreKlassifizierungUpToDate();
			try
			{
				var kai = (a as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
				if(kai == null) return 0;

				int res = 0;

				for(int i = 0; i < kai.Count; i++)
				{
					var kl = kai.GetKlassifizierung(i);
					res += kl.InaktiveKlassenCount();
				}

				return res;
			}
			finally
			{
				a.EndIgnoreKlassifizierungUpToDate();
			}
		}

		#endregion
	}
}
