/*
 * Routes document output to the print, image export and data export processes. Print hands its
 * arguments straight to EMPrintProcess. The filename Export overload picks an image format by
 * extension and passes it to the second overload, which sizes the image from the component's
 * location when no usable height is given and then calls GrafikExportProzess.DoExportSilent.
 * ExportData wires a DataExportProcess to the document for services and progress.
 */
using BriveVik.Easymap.App.Document;
using BriveVik.Easymap.App.Export.Grafikexport;
using BriveVik.Easymap.App.Printing;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using System;
using System.Collections.Generic;
using System.IO;
namespace BriveVik.Easymap.App.Doc
{
	internal static class EMDocumentFunctionsHelper
	{
		public static void Print(EMDocument doc, string printerName, MapView mv, EMDruckbereich druckbereich, ReportComponent report)
		{
			EMPrintProcess.Print(doc, printerName, mv, druckbereich, report);
		}
		public static void Export(EMDocument doc, string filename, WindowlessComponent component, int height, int dpi)
		{
			// A null or empty name throws FileNotFoundException before any format list is built.
			if (string.IsNullOrEmpty(filename))
			{
				throw new FileNotFoundException();
			}
			// Path.GetExtension keeps the leading dot, so "Map.PNG" yields ".png"; the first
			// format whose lower-cased DefaultExtension equals it is used.
			string extension = Path.GetExtension(filename).ToLowerInvariant();
			List<BaseImageFormat> formats = GrafikExportProzess.CreateFormats(null);
			BaseImageFormat format = null;
			foreach (BaseImageFormat item in formats)
			{
				if (item.DefaultExtension.ToLowerInvariant() == extension)
				{
					format = item;
					break;
				}
			}
			if (format == null)
			{
				throw new Exception(Document_Resources.ImageformatNotSupported);
			}
			Export(doc, filename, format, component, height, dpi);
		}
		public static void Export(EMDocument doc, string filename, BaseImageFormat format, WindowlessComponent component, int height, int dpi, bool exportPaper = false)
		{
			// Fixed-resolution formats rescale the requested height to their own resolution: 600
			// px at 300 dpi with a fixed height of 96 becomes 600 × 96 / 300 = 192 px at 96 dpi.
			if (format is IFormatWithFixedResolution formatWithFixedResolution)
			{
				height = (int)(height * formatWithFixedResolution.FixedResolution.Height / (float)dpi);
				dpi = (int)formatWithFixedResolution.FixedResolution.Height;
			}
			IWindowlessHost host = component.Control;
			if (host != null)
			{
				// Layout runs first so the location measured below is current.
				host.DoPerformLayout();
			}
			EMPageExportGraphics.GetComponentAndVlipForWindowlessComponent(component, out WindowlessComponent target, out var vlip);
			if (vlip == null)
			{
				vlip = target.Location;
			}
			// A height under 20 counts as not given. Paper targets convert their height from
			// centimetres to pixels: 29.7 cm at 300 dpi gives ceil(29.7 / 2.54 × 300) = 3508.
			// Other targets use the rounded-up height, scaled by centimetres per coordinate when
			// the measured target is not the component itself.
			if (height < 20)
			{
				bool isPaper = target?.Control?.MeasurementTarget is WindowlessComponents.Special.Predefined.Paper;
				float vlipHeight = vlip.Height;
				if (target != component)
				{
					vlipHeight *= LayoutMetricHelper.GetCmPerCoord(component);
				}
				height = ((!isPaper) ? ((int)Math.Ceiling(vlipHeight)) : ((int)Math.Ceiling(vlipHeight / 2.54f * (float)dpi)));
			}
			// Width keeps the aspect ratio of the location: height 1000 with a 20 × 10 location
			// gives 2000.
			int width = (int)Math.Ceiling((float)height * (vlip.Width / vlip.Height));
			format.Size = new Drawing.Size(width, height);
			if (format is IFormatWithResolution)
			{
				((IFormatWithResolution)format).Resolution = new Drawing.Size(dpi, dpi);
			}
			GrafikExportProzess.DoExportSilent(doc, component, format, filename, exportPaper);
		}
		public static void ExportData(EMDocument doc, BriveVik.Data.Providers.Export.IDataExportProvider provider, IEnumerable<BriveVik.Data.Providers.Export.IDataSourceProvider> dataSourceProviders)
		{
			BriveVik.Data.Providers.Export.DataExportProcess dataExportProcess = new BriveVik.Data.Providers.Export.DataExportProcess();
			dataExportProcess.DataExportProvider = provider;
			dataExportProcess.DataSourceProviders = dataSourceProviders;
			dataExportProcess.ServiceProvider = doc;
			using Common.Interfaces.ProgressReporter progressReporter = new Common.Interfaces.ProgressReporter(doc.SomeProgressChanged);
			progressReporter.CancelSupported = true;
			dataExportProcess.ProgressReporter = progressReporter;
			dataExportProcess.DoExport();
		}
	}
}
