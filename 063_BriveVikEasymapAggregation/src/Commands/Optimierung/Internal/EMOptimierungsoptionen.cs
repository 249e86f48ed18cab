/*
 * Holds the district optimisation settings on top of Optimierungsoptionen and moves them between
 * the registry, the document properties and the optimiser. SaveSettings writes the general values
 * to both stores. RestoreSettings reads the registry first and uses those values as fallbacks for
 * the document's own, so a document's stored settings win over the machine-wide ones. Per-mode
 * flags live under registry keys suffixed with the base Method name and are handled by
 * LoadLastModeDependentSettings and StoreLastModeDependentSettings. ExtendedMethod is the wider
 * mode selector and updates the base Method whenever it is set.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using BriveVik.Common.Collections;
using BriveVik.Common.List;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.Metrics;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal
{
	public class EMOptimierungsoptionen : Optimierungsoptionen
	{
		/// <summary>
		/// ExtendedMethod converts values 0 to 2 to Optimierungstyp by number. TopDown is 500, so
		/// Keineprodukte follows as 501, and both lie outside that range.
		/// </summary>
		public enum EMOptimierungstyp
		{
			AllesNeu,
			Ausgleichen,
			NachStandorten,
			TopDown = 500,
			/// <summary>
			/// Only compared against (PageAskDatenquelle); no page of this version sets it.
			/// </summary>
			Keineprodukte
		}

		/// <summary>
		/// Backing field for ExtendedMethod; the setter also keeps the base Method in step, so
		/// assign through the property.
		/// </summary>
		private EMOptimierungstyp m_extendedMethod;

		/// <summary>
		/// If a stored provider ID cannot be resolved, RestoreSettings falls back to this same
		/// registry default.
		/// </summary>
		public IDistanceCalculationProvider DistanceCalculationProvider { get; set; } = MetricsRegistry.DefaultDistanceCalculationProvider;


		public bool DoFarboptimierung
		{
			get; set;
		}

		public bool DoAutonaming
		{
			get; set;
		}

		public bool CreateNewStandortebenen
		{
			get; set;
		}

		public bool DoTopDownOptimierung
		{
			get; set;
		}

		public PredefinedStructureHierarchy PredefinedStructureHierarchy
		{
			get;
			set;
		}

		/// <summary>
		/// The base Method starts as AllesNeu, and ExtendedMethod starts at its default value 0,
		/// which is also AllesNeu, so the two agree.
		/// </summary>
		public EMOptimierungsoptionen()
		{
			Method = Optimierungstyp.AllesNeu;
		}

		/// <summary>
		/// The same values go to the registry and to the document. The two maximum values are
		/// written to the registry as XmlConvert strings, so they read back independently of the
		/// current culture. Column names are stored in the document only, and only when Data is
		/// set.
		/// </summary>
		public void SaveSettings(EMDocument Document)
		{
			Registry.Default.WriteValue("DistrictManager", "Opt_Kompaktheitsrelevanz", Kompaktheitsrelevanz);
			Registry.Default.WriteValue("DistrictManager", "Opt_GewichtungBeachten", StandortGewichtungBeachten);
			Registry.Default.WriteValue("DistrictManager", "Opt_ConstraintMaxDistance", XmlConvert.ToString(ConstraintMaxDistance));
			Registry.Default.WriteValue("DistrictManager", "Opt_ConstraintMaxWert", XmlConvert.ToString(ConstraintMaxWert));
			Registry.Default.WriteValue("DistrictManager", "Opt_DistanceCalculationMethod", DistanceCalculationProvider.GetID());
			Document.DocumentProperties["Opt_Kompaktheitsrelevanz", Kompaktheitsrelevanz] = Kompaktheitsrelevanz;
			Document.DocumentProperties["Opt_GewichtungBeachten", StandortGewichtungBeachten] = StandortGewichtungBeachten;
			Document.DocumentProperties["Opt_ConstraintMaxDistance", ConstraintMaxDistance] = ConstraintMaxDistance;
			Document.DocumentProperties["Opt_ConstraintMaxWert", ConstraintMaxWert] = ConstraintMaxWert;
			Document.DocumentProperties["Opt_DistanceCalculationMethod", DistanceCalculationProvider.GetID()] = DistanceCalculationProvider.GetID();

			if (Data != null)
			{
				Document.DocumentProperties["Opt_ConstraintColumnName", Data.ConstraintColumnName] = Data.ConstraintColumnName;
				Document.DocumentProperties["Opt_ValueColumnName", Data.ValueColumnName] = Data.ValueColumnName;
				Document.DocumentProperties["Opt_KeyColumnName", Data.KeyColumnName] = Data.KeyColumnName;
			}
		}

		public void RestoreSettings(EMDocument Document)
		{
			// Each registry read uses the current value as its fallback, so a missing key keeps
			// what the instance already holds.
			int nKomp = Registry.Default.ReadValue("DistrictManager", "Opt_Kompaktheitsrelevanz", Kompaktheitsrelevanz);
			bool bGew = Registry.Default.ReadValue("DistrictManager", "Opt_GewichtungBeachten", StandortGewichtungBeachten);
			float constraintMaxDistance = XmlConvert.ToSingle(Registry.Default.ReadValue("DistrictManager", "Opt_ConstraintMaxDistance", XmlConvert.ToString(ConstraintMaxDistance)));
			double constraintMaxWert = XmlConvert.ToDouble(Registry.Default.ReadValue("DistrictManager", "Opt_ConstraintMaxWert", XmlConvert.ToString(ConstraintMaxWert)));
			IDistanceCalculationProvider provider = MetricsRegistry.Instance.GetById(Registry.Default.ReadValue("DistrictManager", "Opt_DistanceCalculationMethod", MetricsRegistry.DefaultDistanceCalculationProvider.GetID())) ;
			// A null lookup result, for example for an unregistered ID, falls back to the default
			// provider.
			DistanceCalculationProvider = provider ?? MetricsRegistry.DefaultDistanceCalculationProvider;
			// The registry value read above is the second index argument and serves as the
			// fallback when the document has no entry.
			Kompaktheitsrelevanz = Document.DocumentProperties["Opt_Kompaktheitsrelevanz", nKomp];
			StandortGewichtungBeachten = Document.DocumentProperties["Opt_GewichtungBeachten", bGew];
			ConstraintMaxDistance = Document.DocumentProperties["Opt_ConstraintMaxDistance", constraintMaxDistance];
			ConstraintMaxWert = Document.DocumentProperties["Opt_ConstraintMaxWert", constraintMaxWert];
			// The provider is replaced only when the document stores an ID; otherwise the registry
			// choice from above stays in effect.
			if (Document.DocumentProperties["Opt_DistanceCalculationMethod", (string)null] != null)
			{
				provider = MetricsRegistry.Instance.GetById(Document.DocumentProperties["Opt_DistanceCalculationMethod", MetricsRegistry.DefaultDistanceCalculationProvider.GetID()]);
				DistanceCalculationProvider = provider ?? MetricsRegistry.DefaultDistanceCalculationProvider;
			}
			// Only the constraint column is restored, and only when the current table has a
			// property of that name, so a name saved against another table is ignored.
			if (Data != null && Data.DataTable != null)
			{
				string constraintColumnName = Document.DocumentProperties["Opt_ConstraintColumnName", Data.ConstraintColumnName];
				if (Data.DataTable.GetPropertyDescriptor(constraintColumnName) != null)
				{
					Data.ConstraintColumnName = constraintColumnName;
				}
			}
		}

		public void ClearNonrelevantSettings()
		{
			// For every mode except NachStandorten, both limits are set to float.MaxValue.
			if (Method != Optimierungstyp.NachStandorten)
			{
				ConstraintMaxDistance = float.MaxValue;
				ConstraintMaxWert = float.MaxValue;
			}
		}

		public void LoadLastModeDependentSettings()
		{
			// Mode-derived defaults come first and are then overridden by per-mode registry
			// values. Example: ExtendedMethod TopDown sets Method to Ausgleichen, giving
			// DoAutonaming true and both DoStandortgenerierung and CreateNewStandortebenen false
			// before the registry is read.
			DoAutonaming = (ExtendedMethod == EMOptimierungstyp.AllesNeu || ExtendedMethod == EMOptimierungstyp.TopDown);
			DoFarboptimierung = true;
			DoStandortgenerierung = (Method == Optimierungstyp.AllesNeu);
			CreateNewStandortebenen = (Method == Optimierungstyp.AllesNeu);
			// The suffix comes from Method, not ExtendedMethod, so TopDown reads and writes the
			// same keys as Ausgleichen, e.g. "Opt_Standortgenerierung_Ausgleichen".
			string optMode = Method.ToString();
			DoStandortgenerierung = Registry.Default.ReadValue("DistrictManager", "Opt_Standortgenerierung_" + optMode, DoStandortgenerierung);
			DoFarboptimierung = Registry.Default.ReadValue("DistrictManager", "Opt_Farboptimierung_" + optMode, DoFarboptimierung);
			DoAutonaming = Registry.Default.ReadValue("DistrictManager", "Opt_DoAutonaming_" + optMode, DoAutonaming);
			CreateNewStandortebenen = Registry.Default.ReadValue("DistrictManager", "Opt_CreateNewStandortebenen_" + optMode, CreateNewStandortebenen);
		}

		public void StoreLastModeDependentSettings()
		{
			// Writes the four flags under the same suffix that LoadLastModeDependentSettings
			// reads, so set Method before storing.
			string optMode = Method.ToString();
			Registry.Default.WriteValue("DistrictManager", "Opt_Standortgenerierung_" + optMode, DoStandortgenerierung);
			Registry.Default.WriteValue("DistrictManager", "Opt_DoAutonaming_" + optMode, DoAutonaming);
			Registry.Default.WriteValue("DistrictManager", "Opt_Farboptimierung_" + optMode, DoFarboptimierung);
			Registry.Default.WriteValue("DistrictManager", "Opt_CreateNewStandortebenen_" + optMode, CreateNewStandortebenen);
		}

		private IEnumerable<string> GetDistanceMatrixFilenames()
		{
			// A null link anywhere in the chain, or a structure that is not an
			// IDistanceMatrixFileProvider, yields an empty array.
			IDistanceMatrixFileProvider idmfp = DistManDoc?.GetGeo()?.GetFeinsteEbene()?.GetGeographicStructure() as IDistanceMatrixFileProvider;
			if (idmfp != null)
			{
				return idmfp.GetDistanceMatrixFileNames();
			}

			return new string[0];
		}

		protected override IDistanceCalculation CreateDistanceCalculation(IGeographicStructure rootLayer)
		{
			// Wraps the root layer in a context and lets the currently selected provider build the
			// calculation.
			var result = DistanceCalculationProvider.CreateDistanceCalculation(new DefaultDistanceCalculationContext(rootLayer));
			return result;
		}

		public bool IsDistanceCalculationAvailable(IDistanceCalculationProvider p, IGeographicStructure rootLayer)
		{
			// Blocks until the licence check completes; an unlicensed provider returns false
			// without IsAvailable ever being called.
			var licensed = EMMetricsRegistry.IsLicensedAsync(p).Result;

			if(!licensed)
			{
				return false;
			}
			var res = p.IsAvailable(new DefaultDistanceCalculationContext(rootLayer));
			return res;
		}

		public EMOptimierungstyp ExtendedMethod {
			get => m_extendedMethod;
			set
			{
				m_extendedMethod = value;
				// Example: Ausgleichen (1) sets Method to Optimierungstyp 1 and TopDown (500) sets
				// Method to Ausgleichen; Keineprodukte (501) matches neither branch and leaves
				// Method unchanged.
				if((int)m_extendedMethod <= 2)
				{
					Method = (Optimierungstyp)m_extendedMethod;
				}
				else if (m_extendedMethod == EMOptimierungstyp.TopDown)
				{
					Method = Optimierungstyp.Ausgleichen;
				}
			}
		}
	}
}
