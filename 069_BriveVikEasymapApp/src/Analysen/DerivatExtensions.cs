/*
 * Decides whether an analysis derivative, or a whole base type, can be inserted into a document,
 * and answers Hidden, Disabled or Default. CanInsertGrundtyp asks CanInsertDerivat for each
 * derivative of the named base type. CanInsertDerivat creates a temporary instance of the
 * implementing type, checks it and disposes it. The check looks at licensing first, then at
 * whether a table can be preselected, then at geographic areas (record-based analyses) or at
 * matching layers (map-based analyses).
 */
using BriveVik.Easymap.App.Analysen;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis;
using System;
using System.Linq;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Common.Utilities;

namespace BriveVik.Easymap.App.Analysen
{
    public static class DerivatExtensions
    {
		public static DerivatAvailabilities CanInsertGrundtyp(string grundtyp, EMDocument nav)
		{
			if (string.IsNullOrEmpty(grundtyp))
				return DerivatAvailabilities.Hidden;
			var ag = Analyseninformation.Default[grundtyp];
			// Default returns at once, and Disabled ranks above Hidden: for derivatives answering
			// Hidden, Disabled and Hidden the result is Disabled.
			var tResult = DerivatAvailabilities.Hidden;
			foreach (AnalyseDerivat p in ag.Derivate)
			{
				var availInt = CanInsertDerivat(p, nav);
				if (availInt == DerivatAvailabilities.Default)
					return availInt;
				else if (availInt == DerivatAvailabilities.Disabled)
					tResult = DerivatAvailabilities.Disabled;
			}
			return tResult;
		}

		public static DerivatAvailabilities CanInsertDerivat(this AnalyseDerivat ad, EMDocument nav)
        {
			// The instance exists only to be inspected and is disposed after the check.
			Analysis a = Activator.CreateInstance(ad.ImplementingType) as Analysis;
			if (a == null)
				return DerivatAvailabilities.Hidden;
			var tResult = InternalCanInsertDerivatInstance(a, nav);
			a.Dispose();
			return tResult;
		}

		static DerivatAvailabilities InternalCanInsertDerivatInstance(Analysis a, EMDocument nav)
		{
			var cust = a as IAnalysisCustomInstertionLicense;
			// A refused license hides the derivative unless its display mode asks for it to be
			// shown disabled.
			if (cust != null && !cust.AllowCreateAnalysis(nav))
			{
				if (cust.GetAnalysisNotLicensedDisplayMode() != AnalysisNotLicensedDisplayModes.ShowDisabled)
					return DerivatAvailabilities.Hidden;
				else
					return DerivatAvailabilities.Disabled;
			}

			var siblingNavigator = AnalysisDependentObjectNavigator.GetForAnalysis(a, nav);
			// Without an initial table provider the analysis is offered only as disabled.
			if (EditorPreselectionHelper.GetInitialTableProvider(siblingNavigator, null) == null)
				return DerivatAvailabilities.Disabled;
			// The layer sequence is lazy and is enumerated only in the map-based branch.
			var gls = nav.FindTypedObject(typeof(GeographicLayer), false).Cast<GeographicLayer>();
			if (a is BriveVik.Maps.Analysis.Recordbased.RecordbasedAnalysis)
			{
				if (nav.FindTypedObject(typeof(GeographicArea), false).Count > 0)
					return DerivatAvailabilities.Default;
			}
			else if (a is MapBasedAnalysis)
			{
				MapBasedAnalysis mb = a as MapBasedAnalysis;
				if (mb != null)
				{
					foreach (var tp in mb.RequiredLayerTypes)
					{
						foreach (GeographicLayer l in gls)
						{
							// Dead-border layers never count, and the logical layer's type must
							// match one of the required layer types.
							if (l.LogicalLayer != null
								&& !(l.LogicalLayer is BriveVik.Maps.Providers.ILogicalDeadBorderLayer)
								&& l.LogicalLayer.GetType().MatchType(tp))
							{
								return DerivatAvailabilities.Default;
							}
						}
					}
				}
			}
			// Reached for other analysis kinds and when no area or matching layer was found.
			return DerivatAvailabilities.Disabled;
		}
	}
}
