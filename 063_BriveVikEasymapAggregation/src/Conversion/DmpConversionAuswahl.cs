/*
 * Handles the opening of a DMP project file. The file is converted by default; when a UI is
 * allowed, a dialog lets the user choose between converting and reading the file directly. The
 * direct path loads a reader type by name at runtime and invokes its OpenFileHandler through
 * reflection.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using BriveVik.Maps.Analysis;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA;

using BriveVik.Common;
using AppHelper = BriveVik.Common.AppHelper;
using BriveVik.Data.Providers;
using BriveVik.Easymap.App;

namespace BriveVik.Easymap.Aggregation.Conversion
{
	/// <summary />
	internal class DmpConversionAuswahl
	{
		/// <summary />
		public void OpenFileHandler(object sender, FileFormatArgs e)
		{
			bool convert = true;
			if (GlobalConfig.AllowUI)
			{
				var dlg = new DlgAskDmpProjectMethod();
				dlg.Konvertieren = convert;
				// Cancelling the dialog abandons the whole open, with neither conversion nor
				// reading.
				if (dlg.ShowDialog(AppHelper.ApplicationMainWnd.MainWnd) != DialogResult.OK) return;
				convert = dlg.Konvertieren;
			}

			if (convert)
			{
				var convert_dmp = new DmpConversion();
				convert_dmp.OpenFileHandler(sender, e);
			}
			else
			{
				// The reader is resolved by its assembly-qualified name; if the type or method
				// cannot be found, the open silently does nothing.
				var typeOfDMPReader = Type.GetType("BriveVik.Easymap.DMPReader.DMPProjectReader, BriveVik.Easymap.DMPReader");
				if (typeOfDMPReader == null) return;

				var readerDMP = Activator.CreateInstance(typeOfDMPReader);
				if (readerDMP == null) return;

				var method = readerDMP.GetType().GetMethod("OpenFileHandler");
				if (method == null) return;
				try
				{
					method.Invoke(readerDMP, new[] { sender, e });
				}
				catch (TargetInvocationException t_ex)
				{
					// The reflection wrapper is unwrapped so that callers see the reader's own
					// exception.
					if (t_ex.InnerException != null) throw t_ex.InnerException;
					throw t_ex;
				}
			}
		}
	}
}
