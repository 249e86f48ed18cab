/*
 * Opens the page settings dialog for the map view whose map container draws onto a given Paper.
 * The command is enabled and visible only while a Paper is set. On execution it searches the
 * document's nodes for the matching MapView and does nothing when none matches. Its image comes
 * from a XAML resource in the common resources.
 */
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special.Predefined;


namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.PaperCommands
{
	[ShowForChildsAttribute(ParentCommandModes.AllParents)]
    internal class CommandPageSetup : XamlCommand
    {
		/// <summary>
		/// The base receives the Zoomautomatik resource as its text, but the constructor body
		/// replaces Text with the page-setup string.
		/// </summary>
		public CommandPageSetup(Paper p, EMDocument document)
            : base((System.ComponentModel.IContainer)null, ControlUI_Resources.Zoomautomatik)
        {
            Name = DefaultName;
			Paper = p;
			Text = Easymap.App.MainFormCommands.MainFormCommands_Resources.FilePageSetupCommand;
			Document = document;
        }

        public Paper Paper { get; set; }
        public EMDocument Document { get; set; }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
        	base.OnUpdate(updateArgs);
			Enabled = Paper != null;
			Visible = Enabled;
        }

		/// <summary>
		/// Recomputed on every read, so each access repeats the node search; null when the document
		/// or paper is missing.
		/// </summary>
		private MapView MapView
		{
			get
			{
				if (Document == null || Paper == null)
					return null;
				// Null-conditional access skips views without a map container; if several views
				// draw onto the same paper, the first one found is used.
				return Document.NodeManager.FindByType<MapView>().Where(_mv => _mv?.MapContainer?.Zeichenflaeche == Paper).FirstOrDefault();
			}
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
			if (MapView == null)
				return;
			DocumentHelper.ShowPageSettingsDialog(Document,MapView);


        }

		public static string DefaultName = typeof(CommandPageSetup).FullName;

		protected override string GetXamlImageContent()
		{
			return Common.Resources.SeiteEinrichten;
		}
    }
}
