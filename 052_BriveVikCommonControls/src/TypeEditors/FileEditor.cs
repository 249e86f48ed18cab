using System;
using BriveVik.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.FileDialogs;
using BriveVik.Common.IO;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// FileEditor with dynamic filter.
	/// </summary>
	public class FileEditor : LTTypeEditor
	{
		/// <summary>
		/// the filter
		/// </summary>
		protected string m_Filter;
		/// <summary>
		/// the default extension
		/// </summary>
		protected string m_DefaultExt;
		/// <summary>
		/// Ein Verzeichnis, das initial geöffnet wird. <br/>
		/// Ist dieser Wert null oder string.Empty, 
		/// so wird ggf. das Verzeichnis ermittelt, aus dem der in value enthaltene Verweis auf einen ggf. relativen Dateipfad stammt.
		/// </summary>
		protected string m_initialDirectory;
		/// <summary>
		/// true to use standard file dialog, fals for full featured file dialog
		/// </summary>
		protected bool m_UseStandardDialog = true;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="filter">Dateifilter</param>
		/// <param name="defaultext">Standarderweiterung</param>
		public FileEditor(string filter, string defaultext)
		{
			m_Filter = filter;
			m_DefaultExt = defaultext;
		}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="filter">Dateifilter</param>
		/// <param name="defaultext">Standarderweiterung</param>
		/// <param name="initialDirectory">
		/// Ein Verzeichnis, das initial geöffnet wird. <br/>
		/// Ist dieser Wert null oder string.Empty, wird ggf. das Verzeichnis ermittelt, aus dem der in value enthaltene Verweis auf einen ggf. relativen Dateipfad stammt.
		/// </param>
		public FileEditor(string filter, string defaultext, string initialDirectory)
		{
			m_Filter = filter;
			m_DefaultExt = defaultext;
			m_initialDirectory = initialDirectory;
		}
		/// <summary>
		/// constructor
		/// </summary>
		public FileEditor()
		{ }

		/// <summary>
		/// gets the edit style
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Zeigt den File-öffhen-Dialog.
		/// </summary>
		/// <param name="context">Context information about a component.</param>
		/// <param name="provider">pointer to the IWindowsFormsEditorService</param>
		/// <param name="value">original value</param>
		/// <returns>gibt den im Dialog gewählten Wert, odert NULL, wenn IWindowsFormsEditorService nicht geht.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Have to do this, but this service isn't important in this solution, 
			// so don't throw an exception if the service cannot be returned
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
			{
				return null;
			}

			OpenFileDialogArgs ofd = new OpenFileDialogArgs();
			ofd.Filter = m_Filter;
			ofd.DefaultExtension = m_DefaultExt;
			if (value is string)
			{
				ofd.Filename = (string)value;
			}

			ofd.RestoreDirectory = true;

			// A configured initial directory is used only when the current file name is not
			// rooted, so an absolute path still opens at its own folder.
			if (!String.IsNullOrEmpty(m_initialDirectory) && !UrlPath.IsPathRooted(ofd.Filename))
			{
				ofd.InitialDirectory = m_initialDirectory;
			}
			else if (!string.IsNullOrEmpty(ofd.Filename) && UrlPath.IsPathRooted(ofd.Filename))
			{
				// With no configured directory, an absolute path opens the dialog in that file's
				// folder.
				ofd.InitialDirectory = UrlPath.GetDirectoryName(ofd.Filename);
			}

			IWin32Window parent = edSvc as IWin32Window;
			ofd.Parent = parent;
			if (BriveVik.Common.Controls.FileDialogs.FileDialog.ShowOpenFileDialog(ofd, m_UseStandardDialog) == DialogResult.OK)
			{
				// The file is added to the recently-used list only after OK.
				ofd.AddSelectedFileToMru();
				return ofd.Filename;
			}
			// Cancel returns the original value, not null.
			return value;
		}

		/// <summary>
		/// false for GetPaintValueSupported
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
