/*
 * Creates, by type name, the aggregation module's inset auto-coupling upgrade item and runs its
 * RunUpgradeFix against the document. When a parent window exists, a message box confirms the run.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen
{
	internal class CommandInterneKopplungenNeuSetzen : Command
	{
		public CommandInterneKopplungenNeuSetzen()
			: base("Interne Kopplungen korrigieren")
		{
		}

		public EMDocument Document { get; set; }

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (Document == null)
			{
				throw new System.InvalidOperationException("Document == null");
			}

			Type t = Type.GetType("BriveVik.Easymap.Aggregation.Factories.UpgradeInsetAutokopplungen, BriveVik.Easymap.Aggregation");
			if (t == null)
			{
				return;
			}

			// The as-cast yields null when the type is not an UpgradeFixItem, and the command then
			// ends without any message.
			UpgradeFixItem ufi = Activator.CreateInstance(t) as UpgradeFixItem;
			if (ufi == null)
			{
				return;
			}

			ufi.RunUpgradeFix(executeArgs.GetParentWindow(), Document, null);

			if (executeArgs.GetParentWindow() != null)
			{
				MessageBox.Show(executeArgs.GetParentWindow(), "Interne Kopplungen wurden erneut gesetzt.");
			}
		}
	}
}
