/*
 * Runs the aggregation module's bulk rebinding for the current document. It finds a type by its
 * assembly-qualified name at runtime and calls that type's public static ExecuteForAll with the
 * document, showing a wait indicator while the call runs.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen
{
	internal class CommandAggregatBindungenErneutSetzen : Command
	{
		public CommandAggregatBindungenErneutSetzen()
			: base("Bindungen der Gebietsorganisation entfernen und neu erzeugen")
		{
		}

		public EMDocument Document { get; set; }

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (Document == null)
			{
				throw new System.InvalidOperationException("Document == null");
			}

			// Type.GetType returns null when the type cannot be found, and the command then ends
			// without any message; a missing ExecuteForAll is handled the same way.
			Type t = Type.GetType("BriveVik.Easymap.Aggregation.Commands.CommandAggregatBindungenErneutSetzen, BriveVik.Easymap.Aggregation");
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
