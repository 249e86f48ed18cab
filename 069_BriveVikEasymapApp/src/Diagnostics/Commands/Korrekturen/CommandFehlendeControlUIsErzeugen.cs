/*
 * Finds nodes in the document that have no control UI bound to their name. For each of them that
 * is an undeleted GridControl, it creates a GridControlUI, binds it, inserts it and registers it
 * with the control UI manager. Other missing UIs are only collected. A notice box appears before
 * any UI is created.
 */
using System.Collections.Generic;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen
{
	internal class CommandFehlendeControlUIsErzeugen : Command
	{
		public CommandFehlendeControlUIsErzeugen() : base("Fehlende Control-UI-Objekte erzeugen")
		{
		}

		public EMDocument Document { get; set; }

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			base.OnExecute(executeArgs);

			List<ILTComponent> fehlendeUIs = new List<ILTComponent>();
			foreach (ILTComponent c in Document.NodeManager.Items)
			{
				// Matching is by the node's Name; a node with no UI bound under that name counts
				// as missing.
				IControlUI ui = Document.ControlUIManager.FindByBoundControl(c.Name);
				if (ui == null)
				{
					fehlendeUIs.Add(c);
				}
			}

			System.Windows.Forms.MessageBox.Show("Hinweis: Zur Zeit werden nur für GridControls fehlende ControlUIs erzeugt. Das Verhalten kann aber für beliebige Objekte nachgerüstet werden.");

			foreach (ILTComponent i in fehlendeUIs)
			{
				if (i.Deleted == true)
				{
					continue;
				}
				// Nodes of other types stay without a UI.
				GridControl gc = i as GridControl;
				if (gc == null)
				{
					continue;
				}
				GridControlUI gcui = new GridControlUI();
				// Document is assigned before Bind and InsertUI. The UI is added to the manager
				// only after it has been inserted.
				gcui.Document = Document;
				gcui.Bind(gc);
				gcui.InsertUI();
				Document.ControlUIManager.Items.Add(gcui);
			}
		}
	}
}
