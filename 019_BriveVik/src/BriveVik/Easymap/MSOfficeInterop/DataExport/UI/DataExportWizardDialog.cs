/*
 * Wizard dialog that collects export settings and a target file name through an export page and a
 * save page. On load it attaches handlers to the save page, if one is set. Activating that page
 * fills its filter, hint text, file name and open flag from Settings and the export page.
 * Finishing copies the chosen name and open flag back into Settings and keeps its folder in
 * DefaultPath. PageExport, Settings and DefaultPath should be assigned before the save page opens.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

using BriveVik;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Xml;
using BriveVik.Data.Providers.Export;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Provider;

namespace BriveVik.Easymap.MSOfficeInterop.DataExport.UI {
	public class DataExportWizardDialog : WizardDialog {
		// Constructors

		public DataExportWizardDialog() {
			UsePageCaptionAsTitle = false;
			SetHelpProvider("Export_Daten");

			Load += new EventHandler(DataExportWizardDialog_Load);

			Title = Resources.DatenExportTitle;
		}
		
		
		
		// Properties - Public

		public PageDataExport2 PageExport { get; set; }
		public FileSavePageWithOpenCheckbox PageSave { get; set; }

		public DataExportSettings Settings { get; set; }

		public string DefaultPath { get; set; }
		public string DefaultFilename { get; set; }
						
		
		// Methods - Private
		
		private void DataExportWizardDialog_Load(object sender, EventArgs e) {
			// Handlers are attached only here, so PageSave must be assigned before the dialog
			// loads.
			if (PageSave != null) {
				PageSave.PageActivating += new EventHandler(PageSave_PageActivating);
				PageSave.FinishPressed += new CancelEventHandler(PageSave_FinishPressed);
			}
		}

		private void PageSave_FinishPressed(object sender, CancelEventArgs e) {
			// Keeps a cancel already set by another handler.
			if (e.Cancel)
				return;

			// An empty name keeps the wizard open.
			if (String.IsNullOrEmpty(PageSave.Filename)) {
				e.Cancel = true;
				return;
			}

			Settings.Filename = PageSave.Filename;
			Settings.ShowResult = PageSave.OpenInBrowser;
			DefaultPath = Path.GetDirectoryName(PageSave.Filename);
		}
		private void PageSave_PageActivating(object sender, EventArgs e) {
			PageSave.Filter = PageExport.SelectedProvider.Filter;
			PageSave.HinweiseRtf = Settings.Provider.FilenameType == DataExportProviderFilenameType.Option ? Resources.RtfHinweisDateinamen : "";

			// A file name already stored in Settings takes precedence over a generated default.
			if (!String.IsNullOrEmpty(Settings.Filename))
				PageSave.Filename = Settings.Filename;
			else {
				string dateiname = FileChooseWizardPage.CreateFilename(DefaultFilename,
					Settings.Provider.DefaultExtension);

				// For example, a generated name "export.csv" with DefaultPath "C:\Data" becomes
				// "C:\Data\export.csv", while a rooted name stays unchanged.
				if (!Path.IsPathRooted(dateiname))
					dateiname = Path.Combine(DefaultPath, dateiname);

				PageSave.Filename = dateiname;
			}

			PageSave.OpenInBrowser = Settings.ShowResult;
		}
		
	}
}
