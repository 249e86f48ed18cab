using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Easymap.Aggregation.Components;

using BriveVik.Common.CommandSupport;

using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.Aggregation.Commands
{
	/// <summary>
	/// Klasse zum Ausführen von Kommandos
	/// </summary>
	public class ArbitraryAggregationStructureCommandWrapper : ArbitraryStructureCommandWrapper
	{
		private List<AggregationStructure.AggregationStructureTypes> m_structureTypeFilter = new List<AggregationStructure.AggregationStructureTypes>();


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cmd">Kommando, das auszuführen ist</param>
		/// <param name="autoDisposeInnerCommand">Schalter, ob das Kommando mit entsorgt werden soll</param>
		public ArbitraryAggregationStructureCommandWrapper(AggregationStructureCommand cmd, bool autoDisposeInnerCommand)
			:
				base(cmd, autoDisposeInnerCommand)
		{ }

		/// <summary>
		/// Freigabe
		/// </summary>
		/// <param name="disposing">True, wenn Entsorgung initiiert wurde</param>
		protected override void Dispose(bool disposing)
		{
			// Marked disposed before the base dispose so the inner command's before-dispose
			// handler sees the wrapper as disposing.
			MarkDisposed();
			base.Dispose(disposing);
		}

		private void InnerCmd_BeforeDispose(object sender, System.EventArgs e)
		{
			// Asserts the inner command is only disposed while this wrapper is disposing.
			TraceHelper.Assert(IsDisposing, false);
		}

		/// <summary>
		/// Das eigentliche Kommando
		/// </summary>
		private AggregationStructureCommand InnerAggregationStructureCommand
		{
			get
			{
				return (AggregationStructureCommand) m_innerCmd;
			}
		}

		/// <summary>Originale Beschreibung (ohne Makroanwendung) .</summary>
		/// <returns></returns>
		protected override string GetOriginalDescription()
		{
			return InnerAggregationStructureCommand?.OriginalDescription;
		}

		/// <summary>
		/// Macroverarbeitung: Hier Konkretisierung von Makros der Macroersatztabelle MacroTable.
		/// </summary>
		/// <param name="d">Zeichenkette mit Makros, die ersetzt werden sollen.</param>
		/// <returns>Zeichenkette mit ersetzen Makros.</returns>
		protected override string ReplaceMacros(string d)
		{
			//Besonderheiten für Standorte
			if (NurFuerStandorte)
			{
				// Site levels get site wording; the base-level wording then names districts
				// instead of building blocks.
				d = d.Replace("[S_PLURAL]", Command_Resources.Distriktstandort_Plural);
				d = d.Replace("[S_DAT_PLURAL]", Command_Resources.Distriktstandort_DatPlural);
				d = d.Replace("[S_GEN_PLURAL]", Command_Resources.Distriktstandort_GenPlural);
				d = d.Replace("[S_SINGULAR]", Command_Resources.Distriktstandort_Singular);
				d = d.Replace("[S_BASE_DAT_PLURAL]", Command_Resources.Distrikt_DatPlural);
			}
			else
			{
				d = d.Replace("[S_PLURAL]", Command_Resources.Distrikt_Plural);
				d = d.Replace("[S_DAT_PLURAL]", Command_Resources.Distrikt_DatPlural);
				d = d.Replace("[S_GEN_PLURAL]", Command_Resources.Distrikt_GenPlural);
				d = d.Replace("[S_SINGULAR]", Command_Resources.Distrikt_Singular);
				d = d.Replace("[S_BASE_DAT_PLURAL]", Command_Resources.Bausteine_DatPlural);
			}

			// These markers read the same for sites and districts, so they are replaced after the
			// branch.
			d = d.Replace("[S_ROOT_PLURAL]", Command_Resources.Grundbaustein_Plural);
			d = d.Replace("[S_ROOT_DAT_PLURAL]", Command_Resources.Grundbaustein_DatPlural);
			d = d.Replace("[S_BASE_PLURAL]", Command_Resources.Bausteine_Plural);
			d = d.Replace("[S_DEPENDENT_PLURAL]", Command_Resources.AbhaengigeEbenen_Plural);

			return d;
		}

		/// <summary>
		/// Document
		/// </summary>
		protected override EMDocument Document
		{
			get
			{
				return InnerAggregationStructureCommand?.Document;
			}
		}


		/// <summary>
		/// Binden der Struktur
		/// </summary>
		/// <param name="ds"></param>
		protected override void ApplyStructure(IDynamicGeographicStructure ds)
		{
			// Null passes through and clears the inner command's structure; any other type is
			// rejected.
			if (ds != null && ds is EMAggregationStructureComponent == false)
				throw new ArgumentException();

			// The inner command is gone only after disposal, hence ObjectDisposedException.
			if (InnerAggregationStructureCommand == null)
				throw new ObjectDisposedException(Name);

			InnerAggregationStructureCommand.Struktur = (EMAggregationStructureComponent) ds;
		}

		
		private bool NurFuerStandorte
		{
			get
			{
				// Site wording applies only when the filter holds exactly one type, namely sites;
				// an empty filter never does.
				return StructureTypeFilter.Count == 1 && StructureTypeFilter[0] == AggregationStructure.AggregationStructureTypes.Standorte;
			}
		}

		/// <summary>
		/// Liste der evtl. nur auszuführenden Strukturtypen
		/// </summary>
		public List<AggregationStructure.AggregationStructureTypes> StructureTypeFilter
		{
			get
			{
				return m_structureTypeFilter;
			}
		}
		
		/// <summary>
		/// Zu Nutzung verwendbar ?
		/// </summary>
		/// <param name="ast">Strukur</param>
		/// <returns>True wenn ausführbar.</returns>
		protected override bool ExecutableFor(IDynamicGeographicStructure ast)
		{
			EMAggregationStructureComponent emast = ast as EMAggregationStructureComponent;
			if (emast == null)
				return false;
			
			// An empty filter admits no structure, so types must be added before any structure is
			// executable.
			if (StructureTypeFilter.Contains(emast.StructureType) == false)
				return false;

			if (InnerAggregationStructureCommand == null)
				return false;
			
			// Sets the structure on the inner command and leaves it set, then refreshes its state
			// to read visibility and enablement.
			InnerAggregationStructureCommand.Struktur = emast;
			
			m_innerCmd.Update(null);
			return m_innerCmd.Visible && m_innerCmd.Enabled;
		}
	}
}
