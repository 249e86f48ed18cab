/*
 * Runs the aggregation module's integrity checks for the current document. It finds the type by
 * its assembly-qualified name at runtime and calls its public static ExecuteForAll with the
 * document, showing a wait indicator while the call runs.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen
{
	internal class CommandIntegritaetschecksAusfuehren : Command
	{
		public CommandIntegritaetschecksAusfuehren()
			: base("Integritätschecks der Gebietsorganisation ausführen")
		{
		}

		public EMDocument Document { get; set; }

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (Document == null)
			{
				throw new System.InvalidOperationException("Document == null");
			}
			// If the type or the method cannot be found, the command ends without any message.
			Type t = Type.GetType("BriveVik.Easymap.Aggregation.Commands.CommandIntegritaetschecksAusfuehren, BriveVik.Easymap.Aggregation");
			if (t == null)
			{
				return;
			}

			MethodInfo mi = t.GetMethod("ExecuteForAll", BindingFlags.Static | BindingFlags.Public);
			if (mi == null)
			{
				return;
			}

			using (new PleaseWait(Document.Form))
			{
				mi.Invoke(null, new object[] { Document });
			}
		}
	}
}
