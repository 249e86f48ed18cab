/*
 * Builds a one-page wizard dialog whose settings page edits the given tile export document, with
 * the same caption image on dialog and page.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.App.Export.TileExport
{
	public class DlgTileExport : WizardDialog
	{
		public DlgTileExport(TileExportDocument ted)
		{
			PageTileExportSettings pageSettings = new PageTileExportSettings();
			// Assigning Document also binds the page's property grid to ted.
			pageSettings.Document = ted;
			UsePageCaptionAsTitle = true;
			this.CaptionXamlImageDefinition = TileExport_Resources.kachelexport;
			pageSettings.CaptionXamlImageDefinition = TileExport_Resources.kachelexport;

			this.Pages.Add(pageSettings);
		}
	}
}
