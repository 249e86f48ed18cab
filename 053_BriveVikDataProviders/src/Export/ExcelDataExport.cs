using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using C1.C1Excel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Data.Common.Scripting;
using Resources = BriveVik.Data.Providers.Properties.Resources;

namespace BriveVik.Data.Providers.Export
{
	/// <summary>
	/// Writes tables into an Excel workbook: StartExport opens a new workbook, each DoExport adds
	/// one sheet (header row of column captions, then one row per data row), EndExport saves it to
	/// CurrentFilename and reports the file. Values are written as their types (numbers, dates,
	/// text), or as the formatted text of the column's converter with UseFormatedValues. The file
	/// format follows the extension (.xlsx Office Open XML, otherwise Excel 97-2003).
	/// </summary>
	public class ExcelDataExport : IDataExportProvider, IProgressReporterProperty
	{
		/// <summary>Excel 97-2003 sheets hold at most this many rows.</summary>
		public const int MaxRowsBiff8 = 65536;

		/// <summary>The workbook being written between StartExport and EndExport.</summary>
		protected C1XLBook _Workbook;

		/// <summary>The data sources written into the current workbook, one per sheet, in order.</summary>
		protected List<IDataSource> _ExportedDataSources = new List<IDataSource>();

		/// <summary>Index of a sheet that gets no auto filter (for example an overview); -1 for none.</summary>
		protected int _AutoFilterSkipIndex = -1;

		public ExcelDataExport()
		{
			UseFormatedValues = true;
			ApplyAutoFilter = true;
		}

		public ProgressReporter ProgressReporter { get; set; }

		[Browsable(false)]
		public IServiceProvider ServiceProvider { get; set; }

		public string Description
		{
			get { return Resources.ExcelDataExportDescription; }
		}

		public string Filter
		{
			get { return Resources.ExcelDataExportFilter; }
		}

		public string DefaultExtension
		{
			get { return ".xlsx"; }
		}

		public DataExportProviderFilenameType FilenameType
		{
			get { return DataExportProviderFilenameType.File; }
		}

		public string Folder { get; set; }

		public string Filename { get; set; }

		/// <summary>
		/// The file the current workbook is saved to; StartExport sets it from Folder and Filename
		/// (with the filename macros evaluated), callers may change it before EndExport.
		/// </summary>
		public string CurrentFilename { get; set; }

		public IDataExportScriptingContext ScriptingContext { get; set; }

		public bool UseFormatedValues { get; set; }

		/// <summary>Writes the rows a table's grid shows (its filtered view) where there is one.</summary>
		public bool UseFilteredView { get; set; }

		/// <summary>
		/// Whether the header rows should get Excel's auto filter. The workbook stand-in has no
		/// auto filter to set, so the flag is kept but has no effect on the file.
		/// </summary>
		public bool ApplyAutoFilter { get; set; }

		public string WarningMessage { get; set; }

		public bool HasValidResult { get; protected set; }

		public Control SettingsControl
		{
			get { return null; }
		}

		public event EventHandler<QueryFilenameEventArgs> QueryFilename;

		public event EventHandler<FileCreatedEventArgs> FileCreated;

		public bool OpenExportResult(IWin32Window wnd)
		{
			try
			{
				if (string.IsNullOrEmpty(CurrentFilename) || !File.Exists(CurrentFilename))
					return false;
				Process.Start(CurrentFilename);
				return true;
			}
			catch (Exception e)
			{
				Trace.TraceError(e.ToString());
				return false;
			}
		}

		protected virtual IDataSource GetDataSourceForLTComponent(ILTComponent dataSource)
		{
			if (UseFilteredView && dataSource is IFilteredViewSource)
				return ((IFilteredViewSource)dataSource).GetFilteredView();
			return dataSource.ToDataSource();
		}

		public virtual void StartExport()
		{
			HasValidResult = false;
			_ExportedDataSources.Clear();
			_Workbook?.Dispose();
			_Workbook = new C1XLBook();
			// A new book holds one empty sheet; the first table is written into it.
			CurrentFilename = GetOutputFilename();
		}

		private string GetOutputFilename()
		{
			string filename = Path.Combine(Folder ?? string.Empty, Filename ?? string.Empty);
			if (ScriptingContext != null)
			{
				using (var ssm = new ScriptingManager())
				{
					ssm.Parser.UseEscapeToken = false;
					ssm.Expression = filename;
					filename = ssm.Eval(ScriptingContext);
				}
			}
			if (string.IsNullOrEmpty(Path.GetExtension(filename)))
				filename += DefaultExtension;
			var ea = new QueryFilenameEventArgs();
			ea.Filename = filename;
			QueryFilename?.Invoke(this, ea);
			return ea.Filename;
		}

		public virtual void DoExport(ILTComponent dataSource)
		{
			if (_Workbook == null)
				throw new InvalidOperationException("StartExport must be called before DoExport.");
			IDataSource ds = GetDataSourceForLTComponent(dataSource);
			if (ds == null)
				return;

			XLSheet sheet = _ExportedDataSources.Count == 0 && _Workbook.Sheets.Count > 0
				? _Workbook.Sheets[0]
				: _Workbook.Sheets.Add();
			sheet.Name = GetSheetName(dataSource.Caption);
			_ExportedDataSources.Add(ds);

			var columns = ds.Columns.ColumnsForUser().ToList();
			XLStyle header = new XLStyle(_Workbook);
			header.Font = new Font(_Workbook.DefaultFont, FontStyle.Bold);
			for (int c = 0; c < columns.Count; c++)
			{
				sheet[0, c].Value = columns[c].Caption;
				sheet[0, c].Style = header;
			}

			bool biff8 = !string.Equals(Path.GetExtension(CurrentFilename), ".xlsx", StringComparison.OrdinalIgnoreCase);
			int total = ds.Count;
			int row = 1;
			foreach (object obj in ds)
			{
				if (biff8 && row >= MaxRowsBiff8)
				{
					WarningMessage = (WarningMessage ?? string.Empty) + string.Format(Resources.ExcelDataExportTooManyRows, dataSource.Caption, MaxRowsBiff8 - 1) + Environment.NewLine;
					break;
				}
				var pr = ProgressReporter;
				if (pr != null && pr.TimeElapsed)
					pr.FireProgressChanged(((float)(row - 1) / Math.Max(1, total)) * 100, null, false);

				for (int c = 0; c < columns.Count; c++)
				{
					object val = columns[c][obj];
					if (val == null || val == DBNull.Value)
						continue;
					sheet[row, c].Value = ToCellValue(columns[c], val);
				}
				row++;
			}
		}

		/// <summary>
		/// Numbers, dates and booleans are written as such unless formatted values are asked for;
		/// everything else as the column converter's text.
		/// </summary>
		protected virtual object ToCellValue(Column column, object value)
		{
			if (!UseFormatedValues && (value is IConvertible) && !(value is string))
				return value;
			if (value is DateTime || value is bool || value is string)
				return value;
			var converter = column.TypeConverter;
			if (UseFormatedValues && converter != null && converter.CanConvertTo(typeof(string)))
			{
				try
				{
					return converter.ConvertToString(null, CultureInfo.CurrentCulture, value);
				}
				catch (Exception)
				{
				}
			}
			if (value is IConvertible)
				return value;
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		/// <summary>Excel sheet names: at most 31 characters, no : \ / ? * [ ], unique.</summary>
		private string GetSheetName(string caption)
		{
			string name = string.IsNullOrEmpty(caption) ? "Tabelle" : caption;
			foreach (char ch in new[] { ':', '\\', '/', '?', '*', '[', ']' })
				name = name.Replace(ch, '_');
			if (name.Length > 31)
				name = name.Substring(0, 31);
			string unique = name;
			for (int n = 2; _Workbook.Sheets.IndexOf(unique) >= 0; n++)
			{
				string suffix = " (" + n.ToString(CultureInfo.InvariantCulture) + ")";
				unique = (name.Length + suffix.Length > 31 ? name.Substring(0, 31 - suffix.Length) : name) + suffix;
			}
			return unique;
		}

		public virtual void EndExport()
		{
			if (_Workbook == null)
				return;
			try
			{
				if (_ExportedDataSources.Count == 0)
					return;
				ProgressReporter?.FireProgressChanged(100, Resources.ExportSaving, false);
				string folder = Path.GetDirectoryName(CurrentFilename);
				if (!string.IsNullOrEmpty(folder))
					Directory.CreateDirectory(folder);
				bool xlsx = string.Equals(Path.GetExtension(CurrentFilename), ".xlsx", StringComparison.OrdinalIgnoreCase);
				_Workbook.Save(CurrentFilename, xlsx ? FileFormat.OpenXml : FileFormat.Biff8);
				HasValidResult = true;
				FileCreated?.Invoke(this, new FileCreatedEventArgs(CurrentFilename));
			}
			finally
			{
				_Workbook.Dispose();
				_Workbook = null;
			}
		}
	}
}
