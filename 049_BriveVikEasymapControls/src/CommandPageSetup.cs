/*
 * Implements the page-setup command for the map view. It fills DlgPageSetup with the printer
 * settings of the current print document, cloned physical and logical page settings of the drawing
 * surface, and its overlap value. After the dialog it passes the edited values to
 * Zeichenflaeche.SetPageParameters inside an undo container.
 */
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Printing;
using BriveVik.Easymap.Controls.Dialogs.PageSetup;
using Resources = BriveVik.Easymap.Controls.Properties.Resources;

namespace BriveVik.
	Easymap.
	Controls.
	MapView_.
	Commands {
    public class CommandPageSetup: MapViewCommand {
		/// <summary>
		/// Assigned as this command's Name in the constructor.
		/// </summary>
		public static string CommandName = "MapView.CommandPageSetup";

        public CommandPageSetup(IContainer c) : base(c, MapView_Command_Resources.CommandPageSetup_Text) {
			this.Name = CommandName;
			this.InitializeComponent();
		}

        protected override string GetXamlImageContent() {
            return Resources.SeiteEinrichten;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        #region component designer generated code
        private IContainer components;

		private void InitializeComponent() {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CommandPageSetup));
            this.localizedTextSeiteEinrichten = new LocalizedText(this.components);
            resources.ApplyResources(this.localizedTextSeiteEinrichten, "localizedTextSeiteEinrichten");
		}
		#endregion

        private LocalizedText localizedTextSeiteEinrichten;

        /// <summary>
        /// Null when the map view has no current print document; OnExecute then leaves the dialog's
        /// printer settings untouched.
        /// </summary>
        public PrinterSettings PrinterSettings {
            get {
                if (this.MapView.CurrentPrintDocument != null)
                    return this.MapView.CurrentPrintDocument.PrinterSettings;

                return null;
            }
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs) {
            if (this.CancelExecution(commandExecuteArgs))
                return;

            using (var dlg = new DlgPageSetup()) {

            if (this.PrinterSettings != null)
                dlg.PhysicalPrinterSettings = this.PrinterSettings;

            // The dialog receives the results of Clone() rather than the surface's own setting
            // objects; the surface changes only through SetPageParameters below.
            dlg.PhysicalPageSettings = (DeviceIndependentPageSettings)(object)this.MapContainer.Zeichenflaeche.PhysicalPageSettings.Clone();
            dlg.LogicalPageSettings = (DeviceIndependentPageSettings)(object)this.MapContainer.Zeichenflaeche.LogicalPageSettings.Clone();
            dlg.Overlapping = this.MapContainer.Zeichenflaeche.Overlap;

            // Only Cancel aborts, so any other dialog result, not just OK, applies the dialog's
            // values.
            if (dlg.ShowDialog(commandExecuteArgs.GetParentWindow()) == DialogResult.Cancel)
                return;

            // Without an undo manager the change is still applied, only not grouped in an undo
            // container.
            if (this.UndoManager != null)
                this.UndoManager.BeginContainer(this.localizedTextSeiteEinrichten, null);

            try {
                // Also passes the dialog's choice of whether existing elements are adapted to the
                // new page size.
                this.MapContainer.Zeichenflaeche.SetPageParameters(
                    dlg.LogicalPageSettings,
                    dlg.PhysicalPageSettings,
                    dlg.Overlapping,
                    dlg.AdaptElementsToNewSize);
            } finally {
                // The finally block closes the undo container even if SetPageParameters throws.
                if (this.UndoManager != null)
                    this.UndoManager.EndContainer();
            }
            }
        }
    }
}
