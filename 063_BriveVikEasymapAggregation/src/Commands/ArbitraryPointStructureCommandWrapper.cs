using System;

using BriveVik.Common.Logging;
using BriveVik.Common.CommandSupport;

using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Commands.PointStructures;

using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Commands
{
	/// <summary>
	/// Klasse zum Ausführen von Kommandos
	/// </summary>
	public class ArbitraryPointStructureCommandWrapper : ArbitraryStructureCommandWrapper
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cmd">Kommando, das auszuführen ist</param>
		/// <param name="autoDisposeInnerCommand">Schalter, ob das Kommando mit entsorgt werden soll</param>
		public ArbitraryPointStructureCommandWrapper(PointStructureCommand cmd, bool autoDisposeInnerCommand)
			: base(cmd, autoDisposeInnerCommand)
		{ }

		/// <summary>
		/// Das eigentliche Kommando
		/// </summary>
		private PointStructureCommand InnerPointStructureCommand
		{
			get
			{
				return (PointStructureCommand) m_innerCmd;
			}
		}

		/// <summary>Originale Beschreibung (ohne Makroanwendung) .</summary>
		/// <returns></returns>
		protected override string GetOriginalDescription()
		{
			return InnerPointStructureCommand?.OriginalDescription;
		}

		/// <summary>
		/// Macroverarbeitung: Hier Konkretisierung von Makros der Macroersatztabelle MacroTable.
		/// </summary>
		/// <param name="d">Zeichenkette mit Makros, die ersetzt werden sollen.</param>
		/// <returns>Zeichenkette mit ersetzen Makros.</returns>
		protected override string ReplaceMacros(string d)
		{

			// Point structures use one fixed wording; markers not listed here stay in the text
			// unchanged.
			d = d.Replace("[S_PLURAL]", Command_Resources.Punkt_Plural);
			d = d.Replace("[S_DAT_PLURAL]", Command_Resources.Punkt_DatPlural);
			d = d.Replace("[S_GEN_PLURAL]", Command_Resources.Punkt_GenPlural);
			d = d.Replace("[S_SINGULAR]", Command_Resources.Punkt_Singular);

			return d;
		}

		/// <summary>
		/// Document
		/// </summary>
		protected override EMDocument Document
		{
			get
			{
				return InnerPointStructureCommand?.Document;
			}
		}


		/// <summary>
		/// Binden der Struktur
		/// </summary>
		/// <param name="ds"></param>
		protected override void ApplyStructure(IDynamicGeographicStructure ds)
		{
			// Null passes through and clears the inner command's structure; other non-point types
			// are rejected.
			if (ds != null && ds is PointStructure == false)
				throw new ArgumentException();

			// The inner command is gone only after disposal, hence ObjectDisposedException.
			if (InnerPointStructureCommand == null)
				throw new ObjectDisposedException(Name);

			InnerPointStructureCommand.Struktur = (PointStructure) ds;
		}

		/// <summary>
		/// Zu Nutzung verwendbar ?
		/// </summary>
		/// <param name="ast">Strukur</param>
		/// <returns>True wenn ausführbar.</returns>
		protected override bool ExecutableFor(IDynamicGeographicStructure ast)
		{
			PointStructure emast = ast as PointStructure;
			if (emast == null)
				return false;
			
			if (InnerPointStructureCommand == null)
				return false;
			
			// Leaves the tested structure set on the inner command; the refreshed state decides
			// whether it is offered.
			InnerPointStructureCommand.Struktur = emast;
			
			m_innerCmd.Update(null);
			return m_innerCmd.Visible && m_innerCmd.Enabled;
		}
	}
}
