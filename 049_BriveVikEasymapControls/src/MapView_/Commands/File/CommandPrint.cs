/*
 * Holds two commands that both attach the current drawing surface to the view's print document and
 * are enabled only while printers are installed. CommandPrint shows a print dialog and copies the
 * chosen printer and page settings back into the document and the drawing surface. It then prints,
 * unless the dialog result says otherwise. CommandShowPrintPreview shows the document in a modal
 * preview dialog.
 */
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.PrintDialogs;
using BriveVik.Common.Printing;
using BriveVik.Easymap.Controls.Printing;
using BriveVik.WindowlessComponents.Special.Mouse;

namespace BriveVik.Easymap.Controls.MapView_.Commands.File
{
	public class CommandPrint : MapViewCommand
	{
		public CommandPrint(IContainer c)
			: base(c, MapView_Command_Resources.CommandPrint_Text)
		{
		}

		

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Print;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if(CancelExecution(commandExecuteArgs)) return;
			// A using declaration disposes the dialog when OnExecute returns.
			using var dlg = new PrintDlg();
			var doc = MapView.CurrentPrintDocument;
			doc.Zeichenflaeche = MapContainer.Zeichenflaeche;
			dlg.Document = doc;
			var result = dlg.ShowDialog(commandExecuteArgs.GetParentWindow());
			// Cancel leaves the printer settings untouched, although Zeichenflaeche has already
			// been assigned to the document.
			if (result == DialogResult.Cancel) return;
			// The settings are cloned so the document keeps its own copies, separate from the
			// dialog object that is disposed when the method returns.
			doc.PrinterSettings = (PrinterSettings)dlg.PrinterSettings.Clone();
			doc.DefaultPageSettings = (PageSettings)dlg.PrinterSettings.DefaultPageSettings.Clone();
			// The page settings are also stored on the drawing surface as device-independent
			// settings in inches.
			MapContainer.Zeichenflaeche.PhysicalPageSettings =new DeviceIndependentPageSettings( doc.DefaultPageSettings, DeviceIndependentPageSettings.MeasurementUnit.inch);
			// A Yes result keeps the new settings but skips printing. Any other result except
			// Cancel goes on to print.
			if (result == DialogResult.Yes) return;
			doc.Print();
		}

		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled()) return false;
			return InstalledPrinters.HasInstalledPrinters;
		}


	}

	/// <summary>
	/// Shows the view's print document in a modal preview dialog. Unlike CommandPrint, it changes
	/// no printer settings.
	/// </summary>
	public class CommandShowPrintPreview : MapViewCommand
	{
		public CommandShowPrintPreview(IContainer c)
			: base(c, MapView_Command_Resources.CommandShowPrintPreview_Text)
		{
		}

		protected override string GetXamlImageContent()
		{
			return Common.Resources.PrintPreview;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) return;
			var doc = MapView.CurrentPrintDocument;
			doc.Zeichenflaeche = MapContainer.Zeichenflaeche;

			// The preview form is disposed once the modal dialog closes.
			using (Form f = new PrintPreviewDialog()
				{
					Document = doc,
				})
			f.ShowDialog(commandExecuteArgs.GetParentWindow());
		}

		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled()) return false;
			return InstalledPrinters.HasInstalledPrinters;
		}


	}
}
