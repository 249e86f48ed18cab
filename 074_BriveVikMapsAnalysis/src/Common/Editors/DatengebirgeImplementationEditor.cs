/*
 * Classification editor for the Datengebirge stub that appends the radius, unit and weighting rows
 * to the reference-quantity page, limits result types to four numeric types and hides the
 * sigma-class distribution.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;

using BriveVik.Classify;
using BriveVik.Common.Controls;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl;

namespace BriveVik.Maps.Analysis.Common.Editors
{
	internal class DatengebirgeImplementationEditor : FlaechenfaerbungImplementationEditor
	{
		public DatengebirgeImplementationEditor(DatengebirgeImplementationStub fi) : base(fi)
		{}

		private DatengebirgeImplementationStub DatengebirgeImplementationStub
		{
			get { return KlassifizierteAnalyseImplementation as DatengebirgeImplementationStub; }
		}

		/// <summary>
		/// The surrogate rows are only added for the reference-quantity feature, but every page
		/// gets the numeric result types and the distribution filter, which the assert expects not
		/// to be set yet.
		/// </summary>
		protected override PageKlassifizierung CreatePageKlassifizierung(EditedFeature ef)
		{
			PageKlassifizierung pkl = null;

			pkl = base.CreatePageKlassifizierung(ef);
			if (ef == EditedFeature.KlassifizierungBezugsgroesse)
			{
				DatengebirgeAdditionalPropertiesSurrogates surrogate =
					new DatengebirgeAdditionalPropertiesSurrogates(DatengebirgeImplementationStub, pkl);
				surrogate.AppendAdditionalProperties();
			}
			pkl.ForcedResultTypes = new Type[] { typeof(double), typeof(int), typeof(short), typeof(float) };
			BriveVik.Common.Logging.TraceHelper.Assert(pkl.EditCtrl.FilterVerteilungen == null);
			pkl.EditCtrl.FilterVerteilungen = AllowVerteilung;
			return pkl;
		}

		/// <summary>
		/// Only SigmaKlassen is rejected; all other generation modes stay selectable.
		/// </summary>
		private static bool AllowVerteilung(GenModes gm)
		{
			if (gm == GenModes.SigmaKlassen)
			{
				return false;
			}
			return true;
		}

	}
}
