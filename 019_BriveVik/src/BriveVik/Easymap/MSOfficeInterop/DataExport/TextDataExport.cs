/*
 * Writes the rows of an ILTComponent to a delimited text file. DoExport builds the target path in
 * GetOutputFilename from Folder, Filename, an optional scripting expression and the QueryFilename
 * event. It then takes a local copy from FileManager, writes it with InternalDoExport, and uploads
 * it while waiting modally. InternalDoExport writes one header line of column captions, then one
 * line per row, with each value converted by the column's type converter and Culture and quoted by
 * FormatString. StartExport and EndExport bracket a run by clearing and setting HasValidResult.
 */
using System.ComponentModel;

namespace BriveVik.Easymap.MSOfficeInterop.DataExport
{
	using System;
	using System.ComponentModel.Design;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Windows.Forms;

	using Common;
	using Common.ComponentModel;
	using Common.IO;
	using Common.IO.FileProviders;
	using Common.Interfaces;
	using Common.Strings;

	using Data.Common;
	using Data.Common.Interfaces;
	using Data.Common.Scripting;
	using Data.Providers;
	using Data.Providers.Export;

	using Drawing;
	using Easymap.Controls.GridControl;


	using UI_;

	using TypeConverter = System.ComponentModel.TypeConverter;
	using Resources = BriveVik.Easymap.MSOfficeInterop.Resources;


	public class TextDataExport : IDataExportProvider, IProgressReporterProperty, IServiceProviderSite
	{
		#region construction and initialization

		/// <summary>
		/// Defaults follow the current thread culture. The delimiter is its list separator when
		/// that is a single character, so "," gives ','; a separator of two or more characters
		/// falls back to ';'.
		/// </summary>
		public TextDataExport()
		{
			UseFormatedValues = true;

			// The first argument writes a UTF-8 byte order mark; the second makes encoding throw
			// on invalid characters instead of substituting them.
			Encoding = new UTF8Encoding(true, true);
			Culture = Thread.CurrentThread.CurrentCulture;

			Delimiter = Culture.TextInfo.ListSeparator.Length == 1 ? Culture.TextInfo.ListSeparator[0] : ';';
			TextDelimiter = '"';
			DefaultExt = ".csv";
		}

		#endregion

		#region IEasymapService Members

		public ProgressReporter ProgressReporter { get; set; }

		[Browsable(false)]
		public IServiceProvider ServiceProvider { get; set; }

		#endregion

		#region IDataExportProvider Members

		public string Description
		{
			get { return Resources.TextDescription; }
		}

		public string Filter
		{
			get { return Resources.TextFilter; }
		}

		public DataExportProviderFilenameType FilenameType
		{
			get { return DataExportProviderFilenameType.Filename; }
		}

		public string DefaultExtension
		{
			// GetOutputFilename appends the settable DefaultExt, not this fixed value.
			get { return ".csv"; }
		}

		public string Folder { get; set; }

		public string Filename { get; set; }

		public IDataExportScriptingContext ScriptingContext { get; set; }

		public bool UseFormatedValues { get; set; }

		public string WarningMessage { get; set; }

		public bool UseFilteredView { get; set; }
		public string DefaultExt { get; set; }

		public Encoding Encoding { get; set; }
		public char Delimiter { get; set; }
		public char TextDelimiter { get; set; }
		public CultureInfo Culture { get; set; }

		/// <summary>
		/// Hands Folder to the shell, not the written file. Any failure is traced and reported as
		/// false.
		/// </summary>
		public bool OpenExportResult(IWin32Window wnd)
		{
			try
			{
				Process.Start(Folder);
				return true;
			}
			catch (Exception e)
			{
				BriveVik.Common.Logging.TraceHelper.TraceError(e, true);
				return false;
			}
		}

		/// <summary>
		/// Each read creates a new settings control bound to this exporter.
		/// </summary>
		public Control SettingsControl
		{
			get
			{
				TextDataExportSettingsControl c = new TextDataExportSettingsControl();
				c.Export = this;
				return c;
			}
		}

		public void StartExport()
		{
			HasValidResult = false;
		}
		#endregion

		#region filename and filepath

		/// <summary>
		/// With folder "C:\out", extension ".csv", template "Report.txt" and suggestion "Orders",
		/// the result is "C:\out\Report - Orders.txt". A template without an extension keeps the
		/// default extension, and an empty template yields "C:\out\Orders.csv". Only the file-name
		/// part is sanitized; the extension is appended after combining.
		/// </summary>
		public static string GenerateFilename(string folder, string defaultExtension, string filenameTemplate, string suggestedFilename)
		{
			string f = suggestedFilename;
			string ext = defaultExtension;

			if (!string.IsNullOrEmpty(filenameTemplate))
			{
				string s2 = UrlPath.GetExtension(filenameTemplate);
				if (!string.IsNullOrEmpty(s2))
				{
					ext = s2;
				}

				s2 = UrlPath.GetFileNameWithoutExtension(filenameTemplate);
				if (!string.IsNullOrEmpty(s2))
				{
					f = string.Format("{0} - {1}", s2, suggestedFilename);
				}
			}

			f = FilenameHelper.ReplaceInvalidCharactersFilenameWithoutPathOnly(f, "_");
			string result = UrlPath.Combine(folder, f);
			return result + ext;
		}

		#endregion

		#region events

		public event EventHandler<QueryFilenameEventArgs> QueryFilename;

		public event EventHandler<FileCreatedEventArgs> FileCreated;

		private void RaiseFileCreated(string filename)
		{
			EventHandler<FileCreatedEventArgs> h = FileCreated;
			if (null != h)
				h(this, new FileCreatedEventArgs(filename));
		}

		#endregion

		#region exporter initialization

		/// <summary>
		/// Uses the filtered view only when UseFilteredView is set and the source supports it;
		/// otherwise the whole source is used.
		/// </summary>
		protected virtual IDataSource GetDataSourceForLTComponent(ILTComponent dataSource)
		{
			if (UseFilteredView && dataSource is IFilteredViewSource)
			{
				return ((IFilteredViewSource)dataSource).GetFilteredView();
			}
			else
			{
				return dataSource.ToDataSource();
			}
		}

		#endregion

		#region export procedure

		/// <summary>
		/// A window is looked up only in interactive mode, and progress only when a provider offers
		/// it; both may be null. Order matters: the local copy must exist before writing, and
		/// uploading must finish before EndUploadLocalCopy.
		/// </summary>
		public void DoExport(ILTComponent dataSource)
		{
			IWin32Window wnd = GlobalConfig.UserInteractive ? ServiceProvider?.GetService<IWin32Window>() : null;
			IProgress prog = ServiceProvider?.GetService<IProgress>();

			string filename = GetOutputFilename(dataSource);

			string s1 = UrlPath.GetDirectoryName(filename);
			FileManager.Instance.CreateDirectory(s1, wnd, prog);

			using (IProgressOperation po = prog?.BeginOperation(filename, null))
			{
				FileProviderArgs ar = new FileProviderArgs(filename, wnd.ToIWindow());
				ar.Progress = po;
				ar.DeleteLocalCopyAfterReset = true;
				FileProviderInfo inf = FileManager.Instance.StartUploadLocalCopy(ar);
				this.InternalDoExport(dataSource, inf.LocalFilename);
				FileManager.Instance.UploadLocalCopyAsync(ar).WaitModal();
				FileManager.Instance.EndUploadLocalCopy(ar);
			}
		}

		/// <summary>
		/// Returns null when the component yields no data source. When a scripting context is
		/// present, the combined path is evaluated as an expression with Tablename set to the
		/// caption. If the script used the table name, its result is kept as the file name;
		/// otherwise GenerateFilename adds the caption. QueryFilename handlers get the last word
		/// and may replace the path.
		/// </summary>
		private string GetOutputFilename(ILTComponent dataSource)
		{
			IDataSource ds = this.GetDataSourceForLTComponent(dataSource);
			if (ds == null)
			{
				return null;
			}
			string f = dataSource.Caption;

			string s1 = UrlPath.Combine(this.Folder, this.Filename);

			bool b2 = false;
			if (this.ScriptingContext != null)
			{
				this.ScriptingContext.Tablename = f;
				ScriptingManager ssm = new ScriptingManager();
				ssm.Parser.UseEscapeToken = false;
				ssm.Expression = s1;
				s1 = ssm.Eval(ScriptingContext);
				b2 = this.ScriptingContext.IsTablenameUsed;
			}

			IWin32Window wnd = GlobalConfig.UserInteractive ? ServiceProvider?.GetService<IWin32Window>() : null;
			IProgress prog = ServiceProvider?.GetService<IProgress>();

			if (!b2)
			{
				s1 = GenerateFilename(UrlPath.GetDirectoryName(s1), this.DefaultExt, UrlPath.GetFileName(s1), f);
			}

			s1 = FilenameHelper.ReplaceInvalidCharactersFullPathMustIncludeFilename(s1, "_");

			QueryFilenameEventArgs ea = new QueryFilenameEventArgs();
			ea.Filename = s1;
			this.QueryFilename?.Invoke(this, ea);
			s1 = ea.Filename;

			return s1;
		}

		/// <summary>
		/// Resolves the data source a second time, independently of GetOutputFilename. An
		/// IOException is turned into warning text; other exceptions reach the caller.
		/// </summary>
		private void InternalDoExport(ILTComponent dataSource, string filename)
		{
			IDataSource ds = this.GetDataSourceForLTComponent(dataSource);
			if (ds == null)
			{
				return;
			}

			if (string.IsNullOrEmpty(filename))
			{
				throw new ArgumentNullException("143019062012: Filename");
			}
			FilenameHelper.ThrowIfPathTooLong(filename);

			try
			{
				using (StreamWriter sw = new StreamWriter(filename, false, Encoding))
				{
					// Spaltennamen schreiben
					bool b = true;
					foreach (BriveVik.Data.Common.Column col in ds.Columns.ColumnsForUser())
					{
						if (!b)
						{
							sw.Write(Delimiter);
						}
						sw.Write(FormatString(Delimiter, TextDelimiter, col.Caption));
						b = false;
					}
					sw.Write(Environment.NewLine);

					int positionx = 0;
					// With zero rows the loop body never runs, so the percentage never divides by
					// zero.
					int progress = ds.Count;

					// One context is reused: Instance changes per row and PropertyDescriptor per
					// column, so converters see the current cell.
					GridControlTypeDescriptorContext context = new GridControlTypeDescriptorContext(null, null);
					foreach (object obj in ds)
					{

						ProgressReporter pr = this.ProgressReporter;
						if (pr != null)
						{
							if (pr.TimeElapsed)
							{
								// The percentage uses the count of rows already finished. With
								// 200 rows, after 50 rows it reports (50 / 200) * 100 =
								// 25.
								pr.FireProgressChanged(((float)positionx / (float)progress) * 100,
									null, false);
							}
						}

						context.Instance = obj;

						b = true;
						foreach (var col in ds.Columns.ColumnsForUser())
						{

							// The delimiter is written before the null check, so a missing value
							// still leaves an empty field; the cells A, null, C become "A,,C".
							if (!b)
							{
								sw.Write(Delimiter);
							}
							b = false;

							object val;

							val = col[obj];
							if (val == null || val == DBNull.Value)
							{
								continue;
							}

							context.PropertyDescriptor = col.PropertyDescriptor;
							// ExportAsText forces Display mode. With formatted values, the
							// converter runs for None or Display; without them, it runs only for
							// Display. Values from any other mode go raw to Convert.ToString.
							var alwaysConvertMode = col.TypeConverter.ConvertAllways();
							if (col.ExportAsText())
							{
								alwaysConvertMode = BriveVik.Common.TypeConverter.ConvertAlwaysMode.Display;
							}
							if (UseFormatedValues)
							{
								// münzformat gefunden (Northwind_MDB, Tabelle Auftrag, Feld Transportkosten)
								if (col.TypeConverter != null && (alwaysConvertMode == BriveVik.Common.TypeConverter.ConvertAlwaysMode.None || alwaysConvertMode == BriveVik.Common.TypeConverter.ConvertAlwaysMode.Display))
								{
									val = col.TypeConverter.ConvertToString(context, this.Culture, val);
								}
							}
							else
							{
								if (col.TypeConverter != null && alwaysConvertMode == BriveVik.Common.TypeConverter.ConvertAlwaysMode.Display)
								{
									val = col.TypeConverter.ConvertToString(context, this.Culture, val);
								}
							}

							// Culture decides number and date text for values the converter did
							// not turn into strings.
							string text = Convert.ToString(val, Culture);
							text = FormatString(Delimiter, TextDelimiter, text);
							sw.Write(text);
						}
						sw.Write(Environment.NewLine);
						positionx++;
					}

				}

				// This runs after the using block, so handlers see the file once the writer
				// is closed.
				RaiseFileCreated(filename);
			}
			catch (IOException)
			{
				// Messages accumulate across exports, one line per failed file; a null message is
				// first set to empty so the append starts clean.
				if (string.IsNullOrEmpty(this.WarningMessage))
				{
					this.WarningMessage = "";
				}
				this.WarningMessage += string.Format(Resources.ErrCreatingFile + Environment.NewLine, filename);
			}
		}

		/// <summary>
		/// Quotes text containing a line break, the delimiter or the text delimiter, and doubles
		/// any embedded text delimiter. With ',' and '"', the text say "hi", ok becomes "say
		/// ""hi"", ok". A char.MinValue text delimiter disables quoting entirely, and null or empty
		/// text returns unchanged.
		/// </summary>
		public static string FormatString(char delimiter, char textDelimiter, string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}

			bool b = false;

			if (text.Contains('\n') || text.Contains('\r'))
			{
				b = true;
			}

			if (text.Contains(delimiter))
			{
				b = true;
			}

			if (textDelimiter != char.MinValue && text.Contains(textDelimiter))
			{
				text = text.Replace(textDelimiter.ToString(), textDelimiter.ToString() + textDelimiter.ToString());
				b = true;
			}

			if (textDelimiter != char.MinValue & b)
			{
				text = string.Format("{0}{1}{2}", textDelimiter, text, textDelimiter);
			}

			return text;
		}
		#endregion

		#region protected variables

		/// <summary>
		/// StartExport sets this false and EndExport sets it true; DoExport changes neither.
		/// </summary>
		public bool HasValidResult { get; protected set; }

		public void EndExport()
		{
			HasValidResult = true;
		}

		#endregion
	}
}
