/*
 * Runs the reference-integrity check and then the property-store check of the command's structure,
 * skipping whichever is null; the command never reports itself visible.
 */
using BriveVik.Common.CommandSupport;

using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Commands
{
	internal class CommandIntegritaetschecksAusfuehren : AggregationStructureCommand
	{
		public CommandIntegritaetschecksAusfuehren(EMAggregationStructureComponent astSrc, EMDocument doc)
			: base(astSrc, doc, ToCmdName(Command_Resources.Kat_Struktur, Command_Resources.CommandIntegritaetschecksAusfuehrenDisc))
		{
		}

		protected override bool CalcVisible
		{
			get
			{
				return false;
			}
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			// Stops before either check when the base class decides to cancel for these execution
			// args.
			if (CancelExecution(commandExecuteArgs))
				return;

			if (Struktur.ReferenceIntegrity != null)
				Struktur.ReferenceIntegrity.Run();

			if (Struktur.PropertyStoreIntegrity != null)
				Struktur.PropertyStoreIntegrity.Run();
		}
	}
}
