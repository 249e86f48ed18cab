/*
 * Exports the command's aggregation structure to a map file. A single-page wizard collects the
 * file name, caption, category, subcategory and whether dependent structures go along. These
 * values are bundled into a SaveInformation, which Saver first checks for geocoder dependencies
 * and only then writes with DoSave. PageSaveKartenformat.LastDirectory is static state shared with
 * the import command: here it prefills the file name, and it is updated only after the dependency
 * check passes, so a rejected export leaves the remembered folder unchanged.
 */
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Kartenformat;
using BriveVik.Easymap.Aggregation.Kartenformat.Creation;
using BriveVik.Easymap.Aggregation.UI.Dialogs.Kartenformat;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Commands {
	/// <summary>
	/// Speichert die Gebietsorganisation (auf Wunsch mit den abhängigen Ebenen) als Kartengrundlage (*.refx2).
	/// </summary>
	[Category("Struktur")]
	[HideInMainMenu]
	public class CommandExportieren : AggregationStructureCommand {

		public CommandExportieren(EMAggregationStructureComponent astSrc, EMDocument doc) : base(astSrc, doc, Command_Resources.CommandExportierenDesc) {
		}

		protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs) {
			if (CancelExecution(commandExecuteArgs))
				return;

			var page = new PageSaveKartenformat();
			// A structure without a caption gets the default caption from the resources.
			page.MapCaption = Struktur.Caption ?? Kartenformat_Resources.DefRefx2MapCaption;
			page.MapCategory = Kartenformat_Resources.DefRefx2Category;
			// Without a remembered folder, the page's file name is left as the page set it. With
			// folder X, caption null and name "Gebiete", the result is X\Gebiete.refx2.
			if (!string.IsNullOrEmpty(PageSaveKartenformat.LastDirectory))
				page.Filename = Path.Combine(PageSaveKartenformat.LastDirectory, (Struktur.Caption ?? Struktur.Name) + ".refx2");

			var wizard = new WizardDialog();
			wizard.WizardMode = WizardModes.SinglePage;
			wizard.Title = SolidCaption;
			wizard.Pages.Add(page);
			if (wizard.ShowDialog(commandExecuteArgs.GetParentWindow()) != DialogResult.OK)
				return;

			var si = new SaveInformation {
				Document = Document,
				Struktur = Struktur,
				Filename = page.Filename,
				MapDescription = page.MapCaption,
				MapCategory = page.MapCategory,
				MapSubCategory = page.MapSubCategory,
				IncludeDependentStructures = page.IncludeDependentStructures
			};

			// Standorte, deren Lage aus einem Geocoder stammt, lassen sich nicht mitspeichern.
			string error = Saver.GetGeocoderDependencyError(si);
			// A non-null message means the export is blocked: the user sees a warning and nothing
			// is written.
			if (error != null) {
				MessageBox.Show(commandExecuteArgs.GetParentWindow(), error, SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			PageSaveKartenformat.LastDirectory = Path.GetDirectoryName(si.Filename);
			Saver.DoSave(si);
			// DoSave is called without await, so the save work is done before this line. The await
			// only completes the async method.
			await Task.CompletedTask;
		}
	}
}
