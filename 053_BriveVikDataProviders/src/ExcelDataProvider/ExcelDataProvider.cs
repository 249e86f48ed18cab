/*
 * Exposes one sheet or named range of an Excel workbook as tabular data. The workbook is loaded
 * lazily from a local copy obtained through FileManager. The chosen sheet or named range is
 * resolved to a cell range, a schema is inferred from header text and sampled cell values, and a
 * nested IDataReader walks the range row by row. The loaded workbook and the inferred schema are
 * cached in fields and shared by every reader, so each setter in the Settings region discards the
 * cached schema. Readers from CreateReader close the provider when they close, while preview and
 * schema-building readers leave the workbook open.
 */
using System.Threading.Tasks;
using IImage = BriveVik.Drawing.IImage;
using Resources = BriveVik.Data.Providers.Properties.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.C1Excel;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.FormatSettings;
using BriveVik.Data.Common.Winforms;
using BriveVik.Data.FormatSettings;
using BriveVik.Data.Providers.Properties;
using BriveVik.Data.Providers.UI.WinformsPropertyEditors;
using C1.C1Excel;


namespace BriveVik.Data.Providers.ExcelDataProvider
{
    [System.ComponentModel.Editor(typeof(ExcelDataProviderEditor), typeof(WinformsPropertyPageEditor))]
    public class ExcelDataProvider : LTComponent, IDataProviderUI, IIconProvider, IExternalResourceDependent, IFileBasedDataProvider, IDataProviderDumpEmptyRows, IClosableDataProvider, IServiceProviderSite
    {
        /// <summary>
        /// Built once on the first PropertyPages access and then reused, so both pages keep
        /// pointing at this provider instance.
        /// </summary>
        protected List<WizardPage> wizardPages;

        /// <summary>
        /// Loaded workbook, null until EnsureValidWorkbook succeeds and again after Close or
        /// Refresh; every sheet and range lookup assumes it was loaded first.
        /// </summary>
        private C1.C1Excel.C1XLBook _Workbook;
        /// <summary>
        /// Set once a missing file could not be redirected, so later loads skip the redirection
        /// prompt and fail straight away; only Refresh clears it.
        /// </summary>
        private bool m_InError = false;
        private string _Filename;
        private TableType _TableType;
        /// <summary>
        /// Escaped table name read from XML; while it is set, EnsureValidTable resolves the table
        /// through FindRangeLegacy instead of FindRange. The setters for Filename, TableType and
        /// TableName clear it.
        /// </summary>
        private string _ExcelTableName;
        protected string _TableName;
        private bool _UseHeaders = true;
        private int _SkipRows;
        /// <summary>
        /// Caps both the rows sampled by BuildSchema and the rows a preview reader returns.
        /// </summary>
        private const int _ScanRows = 1000;
        private CultureInfo _CultureInfo = CultureInfo.CurrentCulture;

        /// <summary>
        /// Schema cache filled by BuildSchema and returned unchanged until a setting change or
        /// Close sets it to null.
        /// </summary>
        private DataTable _CurrentSchema;
        private bool _DumpEmptyRows;
        /// <summary>
        /// Null-object default; EnsureValidWorkbook or ReadXml can swap in an IFileRedirection
        /// taken from the service provider.
        /// </summary>
        IFileRedirection _fileRedirection = new NullFileRedirection();

        /// <summary>
        /// New instances dump empty rows, but ReadXml falls back to false when the attribute is
        /// absent, so a loaded provider can differ from a fresh one.
        /// </summary>
        public ExcelDataProvider()
        {
            Caption = Resources.ExcelDataProviderCaption;
            DumpEmptyRows = true;
        }

        public virtual string Title => Resources.ExcelDataProviderCaption;
        public virtual string Description => Resources.ExcelDataProviderDescription;
        public virtual string TableTitle => Resources.ExcelDataProviderTableTitle;


        public virtual IImage GetIcon(IconProviderArgs args) => Resources.MSEXCEL.ToBitmap(args);
        public bool CanSerialize => true;
        public virtual bool CanUseProvider => true;

        public virtual List<WizardPage> PropertyPages
        {
            get
            {
                if (wizardPages == null)
                {
                    wizardPages = new List<WizardPage>();
                    ExcelDataProviderPage1 page = new ExcelDataProviderPage1();
                    page.Provider = this;
                    wizardPages.Add(page);
                    ExcelDataProviderPage2 page2 = new ExcelDataProviderPage2();
                    page2.Provider = this;
                    wizardPages.Add(page2);
                }
                return wizardPages;
            }
        }



        /// <summary>
        /// Loads the workbook only when none is cached. The file is downloaded to a local copy, and
        /// the modal wait blocks this call until the download finishes. If the copy does not exist
        /// and no earlier attempt failed, the file redirection service may change _Filename by
        /// reference, and the download is retried once. A file that is still missing raises
        /// FileNotFoundException. Load failures are rethrown as a plain Exception carrying the same
        /// message with the original as inner exception.
        /// </summary>
        private void EnsureValidWorkbook()
        {
            if (_Workbook != null)
            {
                return;
            }
            System.Diagnostics.Trace.TraceInformation("ExcelDataProvider: Loading workbook '" + Filename + "'");

            IWin32Window window = ServiceProvider.GetService<IWin32Window>();
            IProgress p = ServiceProvider.GetService<IProgress>();

            using (var progress = p?.BeginOperation(Filename))
            {
                FileProviderInfo infos = FileManager.Instance.DownloadLocalCopyAsync(new FileProviderArgs(Filename, window.ToIWindow()) { Progress = progress }).WaitModal().Result;
                var retry = false;
                if (!m_InError)
                {
                    if (infos.Exists != true)
                    {
                        m_InError = true;
                        // The redirection service is looked up only once, while the field still
                        // holds the null object, and only when a service provider is available.
                        if (_fileRedirection is NullFileRedirection && ServiceProvider != null)
                        {
                            _fileRedirection = ServiceProvider.GetService<IFileRedirection>(_fileRedirection);
                        }
                        // Updates _Filename through ref, bypassing the Filename setter, so the
                        // table name, table type and schema survive a redirected path.
                        if (_fileRedirection.FoundFileOrRedirected(ref _Filename, Resources.ExcelDataProviderDefaultExtension, Resources.ExcelDataProviderFileDialogFilter))
                        {
                            // Redirection succeeded, so clear the error state and download again
                            // from the possibly new path.
                            m_InError = false;
                            retry = true;
                        }
                    }
                }
                if (retry)
                {
                    infos = FileManager.Instance.DownloadLocalCopyAsync(new FileProviderArgs(Filename, window.ToIWindow()) { Progress = progress }).WaitModal().Result;
                }
                if (infos.Exists != true)
                {
                    throw new FileNotFoundException(string.Format(Resources.File0NotFound, Filename), Filename);
                }

                try
                {
                    C1XLBook workbook = BriveVik.C1Excel.C1Excel.CreateC1XLBook();
                    // Only a ".xls" extension, compared in lower case, selects FileFormat.Default;
                    // ".xlsx" and every other extension load as OpenXml.
                    C1.C1Excel.FileFormat fileFormat = FileFormat.OpenXml;
                    string ext = Path.GetExtension(Filename.ToLowerInvariant());
                    switch (ext)
                    {
                        case ".xls":
                            fileFormat = FileFormat.Default;
                            break;
                        default:
                            fileFormat = FileFormat.OpenXml;
                            break;
                    }
                    workbook.Load(infos.LocalFilename, fileFormat);
                    _Workbook = workbook;
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message, ex);
                }
            }
            Trace.TraceInformation("ExcelDataProvider: Finished loading workbook '" + Filename + "'");
        }

        /// <summary>
        /// Makes sure the workbook is loaded, then resolves the configured sheet or named range. A
        /// stored escaped name takes the legacy lookup, which may rewrite _TableName and
        /// _TableType; otherwise the plain name is matched for the current TableType. A range that
        /// cannot be resolved becomes a FileNotFoundException naming _TableName.
        /// </summary>
        private XLCellRange EnsureValidTable()
        {
            EnsureValidWorkbook();

            XLCellRange range = null;
            if (!string.IsNullOrEmpty(_ExcelTableName))
            {
                range = FindRangeLegacy();
            }
            else
            {
                range = FindRange(_TableName);
            }
            if (range == null)
            {
                throw new FileNotFoundException("Tabelle/Bereich '" + _TableName + "' wurde nicht gefunden");
            }
            return range;
        }

        /// <summary>
        /// culture Info für die Interpretation der Zahlendarstellung
        /// </summary>
        public CultureInfo CultureInfo
        {
            get => _CultureInfo; set => _CultureInfo = value;
        }

        public event EventHandler SettingsChanged;
        protected void RaiseSettingsChanged()
        {
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }
        #region Settings

        /// <summary>
        /// Changing the file clears both table names and calls Refresh, which disposes the cached
        /// workbook and schema, so the next access reloads from the new path. Assigning the same
        /// value does nothing.
        /// </summary>
        public string Filename
        {
            get => _Filename; set
            {
                string oldValue = _Filename;
                _Filename = value;
                if (oldValue != _Filename)
                {
                    _TableName = null;
                    _ExcelTableName = null;
                    Refresh();
                    RaiseSettingsChanged();
                }
            }
        }
        /// <summary>
        /// A new table type invalidates the escaped name and the schema, because the same name can
        /// refer to a sheet or to a named range depending on the type.
        /// </summary>
        public TableType TableType
        {
            get => _TableType;
            set
            {
                TableType oldValue = _TableType;
                _TableType = value;
                if (oldValue != value)
                {
                    _ExcelTableName = null;
                    _CurrentSchema = null;
                    RaiseSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Compared with != so that only a real change clears the escaped name and the schema and
        /// raises SettingsChanged.
        /// </summary>
        public virtual string TableName
        {
            get => _TableName;
            set
            {
                string oldValue = _TableName;
                _TableName = value;
                if (oldValue != _TableName)
                {
                    _ExcelTableName = null;
                    _CurrentSchema = null;
                    RaiseSettingsChanged();
                }
            }
        }
        /// <summary>
        /// Header use changes both the column names and which row is the first data row, so the
        /// cached schema is dropped.
        /// </summary>
        public bool UseHeaders
        {
            get => _UseHeaders;
            set
            {
                bool oldValue = _UseHeaders;
                _UseHeaders = value;
                if (oldValue != value)
                {
                    _CurrentSchema = null;
                    RaiseSettingsChanged();
                }
            }
        }
        /// <summary>
        /// Skipped rows shift the header and data start, so the cached schema is dropped.
        /// </summary>
        public int SkipRows
        {
            get => _SkipRows;
            set
            {
                int oldValue = _SkipRows;
                _SkipRows = value;
                if (oldValue != value)
                {
                    _CurrentSchema = null;
                    RaiseSettingsChanged();
                }
            }
        }
        #endregion

        /// <summary>
        /// Loads the workbook if needed and returns every sheet name, sorted with the default
        /// string comparer.
        /// </summary>
        public string[] TableNames
        {
            get
            {
                EnsureValidWorkbook();
                List<string> names = new List<string>();
                foreach (XLSheet sheet in _Workbook.Sheets.Cast<XLSheet>())
                {
                    names.Add(sheet.Name);
                }
                names.Sort();
                return names.ToArray();
            }
        }
        /// <summary>
        /// Lists only named ranges that are neither empty nor name-only, the same filter FindRange
        /// and FindRangeLegacy apply, so every listed name can be resolved.
        /// </summary>
        public string[] ViewNames
        {
            get
            {
                EnsureValidWorkbook();
                List<string> names = new List<string>();
                foreach (XLNamedRange range in _Workbook.NamedRanges.Cast<XLNamedRange>())
                {
                    // https://forums.componentone.com/private/t/19043/microsoft-excel-error-in-xlsx-file-created-with---netexcel
                    // why we don't pick named ranges with an empty range. the XLNamedRange object doesn't check for errors and the msexcel spec doesn't allow
                    // this. as a result the formula gets parsed incorrectly resulting at some cases in wrong data either when loading the file the first time
                    // or reloading it.
                    if (!(range.IsEmpty || range.IsNameOnly))
                    {
                        names.Add(range.Name);
                    }
                }
                names.Sort();
                return names.ToArray();
            }
        }

        /// <summary>
        /// Clears the error flag and the redirection status for the current file, then drops the
        /// workbook so the next access downloads and loads it again.
        /// </summary>
        public void Refresh()
        {
            m_InError = false;
            _fileRedirection.ResetFileStatus(Filename);
            Close();
        }
        /// <summary>
        /// The disposed workbook is set to null so EnsureValidWorkbook reloads it. The schema is
        /// cleared as well, because it was inferred from that workbook.
        /// </summary>
        public void Close()
        {
            _Workbook?.Dispose();
            _Workbook = null;
            _CurrentSchema = null;
        }

        /// <summary>
        /// Builds the schema from the whole range before trimming it, then limits RowTo to at most
        /// RowFrom + 1000. For example, RowFrom 0 and RowTo 5000 become RowTo 1000. The reader is
        /// created with close false, so the workbook stays loaded after the preview.
        /// </summary>
        public IDataReader CreatePreviewReader()
        {
            XLCellRange range = EnsureValidTable();
            DataTable schema = BuildSchema(range);
            range.RowTo = range.RowFrom + _ScanRows < range.RowTo ? range.RowFrom + _ScanRows : range.RowTo;
            return new ExcelDataReader(this, range, schema, UseHeaders, SkipRows, close: false);
        }

        /// <summary>
        /// Reads the full range; because close is true, closing this reader calls Close on the
        /// provider and releases the workbook and the schema.
        /// </summary>
        public IDataReader CreateReader()
        {
            XLCellRange range = EnsureValidTable();
            DataTable schema = BuildSchema(range);
            return new ExcelDataReader(this, range, schema, UseHeaders, SkipRows, close: true);
        }


        /// <summary>
        /// Matches the name case-insensitively (invariant culture) against sheets when TableType is
        /// Table, or against usable named ranges when it is Range. A sheet yields a range from row
        /// and column 0 across all of the sheet's rows and columns. Returns null when nothing
        /// matches.
        /// </summary>
        private XLCellRange FindRange(string tableName)
        {
            if (TableType == TableType.Table)
            {
                foreach (XLSheet sheet in _Workbook.Sheets.Cast<XLSheet>())
                {
                    if (string.Equals(sheet.Name, tableName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return new XLCellRange(sheet, 0, sheet.Rows.Count - 1, 0, (sheet.Columns.Count - 1));
                    }
                }
            }
            if (TableType == TableType.Range)
            {
                foreach (XLNamedRange range in _Workbook.NamedRanges.Cast<XLNamedRange>())
                {
                    if (!(range.IsEmpty || range.IsNameOnly))
                    {
                        if (string.Equals(range.Name, tableName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Refers to range -> either single or multiaddressed which is not supported atm
                            return range.CellRange;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the escaped name: names ending in "$" or "$'" are compared with escaped sheet
        /// names, anything else with escaped named-range names. A match rewrites _TableName and
        /// _TableType to the real name and kind. _ExcelTableName itself stays set, so later calls
        /// take this path again.
        /// </summary>
        private XLCellRange FindRangeLegacy()
        {
            string tableName = _ExcelTableName;

            // try to resolve table (sheet) name
            if (!IsRangeLegacy(tableName))
            {
                foreach (XLSheet sheet in _Workbook.Sheets.Cast<XLSheet>())
                {
                    string name = EscapeTableNameLegacy(sheet.Name);
                    if (string.Equals(name, tableName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        _TableName = sheet.Name;
                        _TableType = TableType.Table;
                        return new XLCellRange(sheet, 0, sheet.Rows.Count - 1, 0, (sheet.Columns.Count - 1));
                    }
                }
                // escaped sheet name not found so try the stored table name as sheet name
                if (!string.IsNullOrEmpty(_TableName))
                {
                    TableType oldTableType = _TableType;
                    _TableType = TableType.Table;
                    var range = FindRange(_TableName);
                    if (range != null)
                    {
                        _TableType = TableType.Table;
                        return range;
                    }
                    _TableType = oldTableType;
                }
            }
            else
            {
                //try to resolve named range
                foreach (XLNamedRange range in _Workbook.NamedRanges.Cast<XLNamedRange>())
                {
                    if (!(range.IsEmpty || range.IsNameOnly))
                    {
                        string rangeName = EscapeRangeNameLegacy(range.Name);
                        if (string.Equals(rangeName, tableName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            _TableName = range.Name;
                            _TableType = TableType.Range;
                            return range.CellRange;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Escapes a sheet name. Each single quote is doubled, each dot becomes '#', and '$' is
        /// appended. Names containing '_', '-' or a space are also wrapped in single quotes. For
        /// example, "Data" becomes "Data$" and "My Sheet.1" becomes "'My Sheet#1$'".
        /// </summary>
        private string EscapeTableNameLegacy(string name)
        {
            bool specialChar = false;
            if (name.Contains("_") || name.Contains("-") || name.Contains(" "))
            {
                specialChar = true;
            }
            //escape ", ??? (http://stackoverflow.com/questions/10388003/how-to-rename-excel-sheet-using-ssis)
            // DOT(.) ist problematisch wegen ISAM Provider und decimal, Können wir im Namen bleiben, wenns im braces ist?
            // Bsp: [Tabelle.1$]
            name = name.Replace("'", "''");
            name = name.Replace('.', '#');
            name += "$";
            if (specialChar)
            {
                name = "'" + name + "'";
            }
            return name;
        }


        /// <summary>
        /// Applies the same escaping as EscapeTableNameLegacy without the trailing '$'; for
        /// example, "Sales_2" becomes "'Sales_2'" and "Total.A" becomes "Total#A".
        /// </summary>
        private string EscapeRangeNameLegacy(string name)
        {
            bool specialChar = false;
            if (name.Contains("_") || name.Contains("-") || name.Contains(" "))
            {
                specialChar = true;
            }
            //escape ", ??? (http://stackoverflow.com/questions/10388003/how-to-rename-excel-sheet-using-ssis)
            // DOT(.) ist problematisch wegen ISAM Provider und decimal, Können wir im Namen bleiben, wenns im braces ist?
            // Bsp: [Tabelle.1$]
            name = name.Replace("'", "''");
            name = name.Replace('.', '#');
            if (specialChar)
            {
                name = "'" + name + "'";
            }
            return name;
        }

        /// <summary>
        /// A trailing "$", or "$'" for a quoted name, marks a sheet name as produced by
        /// EscapeTableNameLegacy; every other name is treated as a named range.
        /// </summary>
        private bool IsRangeLegacy(string name)
        {
            if (name.EndsWith("$") || name.EndsWith("$'"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Infers the schema once and caches it until a setting changes. A reader without a schema
        /// and without header handling exposes every column of the range. With UseHeaders the first
        /// row after SkipRows supplies column names. Up to 1000 following rows fix each column's
        /// type and number format. Trailing columns with neither a header nor any value are
        /// dropped.
        /// </summary>
        protected virtual DataTable BuildSchema(XLCellRange range)
        {
            if (_CurrentSchema != null)
            {
                return _CurrentSchema;
            }

            using (ExcelDataReader sr = new ExcelDataReader(this, range, null, close: false, skipRows: SkipRows, useColumnHeaders: false))
            {
                // With headers expected but no row at all, an empty table with no columns is
                // cached and returned.
                if (UseHeaders && !sr.Read())
                {
                    return _CurrentSchema = new DataTable(TableName);
                }
                Dictionary<string, int> headers = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);

                // Tracks per column whether it has header text or at least one non-null value; the
                // trimming loop at the end relies on it.
                bool[] validHeader = new bool[sr.FieldCount];
                List<DataColumn> columns = new List<DataColumn>();
                for (int i = 0; i < sr.FieldCount; i++)
                {
                    string head = null;
                    if (UseHeaders)
                    {
                        head = sr.GetValue(i).ToString();
                        head = head?.Replace('\n', '_');
                        validHeader[i] = true;
                    }
                    // Columns without header text, or all columns when UseHeaders is false, get
                    // positional names such as "F1" for index 0.
                    if (!UseHeaders || string.IsNullOrWhiteSpace(head))
                    {
                        head = $"F{i + 1}";
                        validHeader[i] = false;
                    }

                    // Repeated names get a counter suffix. With headers "Name", "Name", the first
                    // column keeps "Name" and the second becomes "Name1". If a column named
                    // "Name1" already exists, the while loop moves on to "Name2".
                    int count = 0;
                    if (headers.TryGetValue(head, out count))
                    {
                        headers[head] = ++count;
                    }
                    else
                    {
                        headers[head] = count;
                    }
                    string newName = head + (count > 0 ? $"{count}" : "");
                    while (columns.Where((DataColumn c) => c.ColumnName == newName).FirstOrDefault() != null)
                    {
                        newName = head + (++count > 0 ? $"{count}" : "");
                    }
                    columns.Add(new DataColumn(newName));
                }

                int j = 0;
                Type[] types = new Type[columns.Count];
                string[] formats = new string[columns.Count];
                // Samples at most 1000 data rows. When the 501st row is read (j == 500) and more
                // than 500 positions remain, the reader jumps to RowCount - 500, so the rest of
                // the sample comes from the tail. For example, with RowCount 10000 the reads for j
                // 500 to 999 cover positions 9500 to 9999.
                for (; j < _ScanRows && sr.Read(); j++)
                {
                    if (j == 500)
                    {
                        if (sr.RowCount - 500 > sr.Position)
                        {
                            sr.Position = sr.RowCount - 500;
                        }
                    }
                    for (int i = 0; i < sr.FieldCount; i++)
                    {
                        try
                        {
                            Type type = types[i];
                            object value = sr.GetValue(i);
                            Type valueType = value.GetType();
                            // Empty cells come back as DBNull and neither set a type nor count as
                            // content.
                            if (valueType == typeof(DBNull))
                            {
                                continue;
                            }
                            validHeader[i] = true;
                            // The first non-null value fixes the type, and any later value of
                            // another type turns the column into string. For example, double then
                            // DateTime gives string; once a column is string it stays string.
                            if (type == null)
                            {
                                types[i] = valueType;
                            }
                            else if (type != typeof(string) && type != valueType)
                            {
                                type = types[i] = typeof(string);
                            }

                            // The format is taken from the first non-null cell in the column that
                            // has one; later cell styles are not consulted.
                            if (formats[i] == null)
                            {
                                var style = sr.GetStyle(i);
                                formats[i] = style?.Format;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                for (int i = 0; i < columns.Count; i++)
                {
                    Type type = types[i];
                    // Columns that never held a value in the sample default to string.
                    if (type == null)
                        type = typeof(string);
                    DataColumn column = columns[i];
                    column.DataType = type;
                    string format = formats[i];
                    if (!string.IsNullOrEmpty(format))
                    {
                        column.ExtendedProperties["calculatedDigits"] = -2;
                        // The "@" format marks text in Excel, so the column becomes string
                        // whatever type the values suggested.
                        if (format == "@")
                        {
                            column.DataType = typeof(string);
                        }
                        else
                        {
                            // Date columns get a date format setting only when the format string
                            // parses without error and a default setting exists for DateTime that
                            // ExcelFormat accepts.
                            if (column.DataType == typeof(DateTime))
                            {
                                var result = ExcelFormatStringConverter.Instance.ParseDate(format);
                                if (!result.HasError)
                                {
                                    var formatSetting = FormatSettingsProvider.Current.GetDefaultFormatSetting(column.DataType);
                                    if (formatSetting != null)
                                    {
                                        if (ExcelFormat.InitializeFormatSetting(formatSetting, result))
                                        {
                                            FormatSettingsProvider.Current.ToDataColumn(column, formatSetting);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                var result = ExcelFormatStringConverter.Instance.Parse(format);
                                if (!result.HasError)
                                {
                                    IFormatSetting formatSetting = null;
                                    // A whole-number format with Vorkommastellen > 1, no decimal
                                    // places, and no percent, currency or scientific notation uses
                                    // the KeyFormatSetting default. Every other numeric format
                                    // uses the default for the column's own type.
                                    if (result.Vorkommastellen > 1 && result.NachkommastellenMin == 0 && result.NachkommastellenMax == 0 && !result.Prozent && !result.Currency && !result.Wissenschaftlich)
                                    {
                                        formatSetting = FormatSettingsProvider.Current.GetDefaultFormatSetting(typeof(KeyFormatSetting));
                                    }
                                    else
                                    {
                                        formatSetting = FormatSettingsProvider.Current.GetDefaultFormatSetting(column.DataType);
                                    }
                                    if (formatSetting != null)
                                    {
                                        if (ExcelFormat.InitializeFormatSetting(formatSetting, result))
                                        {
                                            FormatSettingsProvider.Current.ToDataColumn(column, formatSetting);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Removes columns from the right end while they have no header and no sampled
                // value, stopping at the first valid one. With five columns where only 4 and 5 are
                // empty, three remain; empty columns in the middle are kept.
                for (int i = validHeader.Length - 1; i >= 0; i--)
                {
                    if (validHeader[i])
                    {
                        break;
                    }
                    columns.RemoveAt(i);
                }
                DataTable schema = new DataTable(TableName);
                schema.Columns.AddRange(columns.ToArray());

                _CurrentSchema = schema;

                return schema;
            }
        }

        /// <summary>
        /// Fills a clone of the preview reader's schema through ProviderAdapter, so at most the
        /// first 1000 data rows appear and the workbook stays loaded.
        /// </summary>
        public DataTable Preview
        {
            get
            {
                ExcelDataReader reader = (ExcelDataReader)CreatePreviewReader();
                DataTable template = reader.Schema?.Clone();
                if (template == null)
                {
                    // Schema ist null -> wenn null referenz auf breakpoint setzen, damits beim nächsten mal zum breakpoint kommt
                    throw new InvalidOperationException("201905021829: Kein Schema vorhanden");
                }
                DataTable table = template;
                ProviderAdapter adapter = new ProviderAdapter(this);
                adapter.FillTable(table, table, reader);
                return table;
            }
        }

        /// <summary>
        /// Reports failure as false after tracing the exception, rather than throwing.
        /// </summary>
        public bool CanRetrieveData
        {
            get
            {
                try
                {
                    TryRetrieveData();
                    return true;
                }
                catch (Exception ex)
                {
                    ex.TraceError(true);
                }
                return false;
            }
        }
        /// <summary>
        /// Loads and resolves the table when needed, then returns the cached schema or infers a new
        /// one.
        /// </summary>
        public DataTable Schema
        {
            get
            {
                XLCellRange range = EnsureValidTable();
                DataTable schema = BuildSchema(range);
                return schema;
            }
        }
        /// <summary>
        /// Loads every row into a clone of the schema through a reader created with close true, so
        /// closing that reader closes the provider.
        /// </summary>
        public DataTable Table
        {
            get
            {
                ExcelDataReader reader = (ExcelDataReader)CreateReader();
                DataTable template = reader.Schema?.Clone();
                if (template == null)
                {
                    // Schema ist null -> wenn null referenz auf breakpoint setzen, damits beim nächsten mal zum breakpoint kommt
                    throw new InvalidOperationException("201905021829: Kein Schema vorhanden");
                }
                DataTable table = template;

                table.Load(reader);
                return table;
            }
        }

        /// <summary>
        /// Without a table name only the workbook is loaded; otherwise the named sheet or range
        /// must resolve too. Any failure propagates as an exception.
        /// </summary>
        public void TryRetrieveData()
        {
            if (string.IsNullOrEmpty(_TableName))
            {
                EnsureValidWorkbook();
            }
            else
            {
                EnsureValidTable();
            }
        }

        /// <summary>
        /// In Excel Provider nix zu tun - Provider arbeitet immer offline
        /// </summary>
        /// <returns></returns>
        public bool Prepare()
        {
            return true;
        }

        /// <summary>
        /// Assigns the backing fields directly, so no SettingsChanged event is raised and no cached
        /// workbook or schema is cleared. The filename is resolved against a RelativePath service
        /// when one is available. Services from the XML helper replace the redirection and the
        /// service provider only when the helper supplies them.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            _Filename = helper.GetAttribute("Filename");
            RelativePath relativePath = helper.GetService<RelativePath>();
            if (relativePath != null)
            {
                _Filename = relativePath.ResolveFilename(_Filename);
            }
            _UseHeaders = helper.GetAttribute("UseHeaders", true);
            _TableName = helper.GetAttribute("TableName");
            _SkipRows = helper.GetAttribute("SkipRows", _SkipRows);
            _DumpEmptyRows = helper.GetAttribute("DumpEmptyRows", false);
            _TableType = (TableType)helper.GetAttribute("TableType", (Enum)_TableType);
            _ExcelTableName = helper.GetAttribute("ExcelTableName");

            helper.ReadElements(null);

            _fileRedirection = helper.GetService<IFileRedirection>(_fileRedirection);
            ServiceProvider = helper.GetService<IServiceProvider>(ServiceProvider);
        }

        /// <summary>
        /// Filename is written as held, without relative-path conversion. ExcelTableName is written
        /// only while it is still set, so a name cleared by a setter is not saved.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("Filename", Filename);
            helper.WriteAttributeString("UseHeaders", UseHeaders);
            helper.WriteAttributeString("TableName", _TableName);
            helper.WriteAttributeString("SkipRows", _SkipRows);
            helper.WriteAttributeString("DumpEmptyRows", _DumpEmptyRows);
            helper.WriteAttributeString("TableType", (Enum)TableType);
            if (!string.IsNullOrEmpty(_ExcelTableName))
            {
                helper.WriteAttributeString("ExcelTableName", _ExcelTableName);
            }

            helper.WriteBaseClass(base.WriteXml);
        }

        /// <summary>
        /// Reports the workbook file as the only external resource, and nothing when no filename is
        /// set.
        /// </summary>
        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            if (!string.IsNullOrEmpty(Filename))
            {
                yield return new ExternalFileResource(Filename);
            }
        }

        public bool DumpEmptyRows { get => _DumpEmptyRows; internal set => _DumpEmptyRows = value; }
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// Close runs first so the workbook is disposed before the base component is torn down and
        /// the service references are dropped.
        /// </summary>
        public override void Dispose()
        {
            Close();
            base.Dispose();
            ServiceProvider = null;
            _fileRedirection = null;
        }

        /// <summary>
        /// Forward-only reader over a cell range whose current row is RowFrom + skip count +
        /// _Current. When the schema is null it exposes every column of the range. Values come
        /// straight from the cells; text and error cells return their displayed text and empty
        /// cells return DBNull.
        /// </summary>
        private class ExcelDataReader : IDataReader
        {


            private ExcelDataProvider _Provider;
            private XLCellRange _Range;
            private XLSheet _Sheet;
            private DataTable _Schema;
            private int _Current;
            private int _SkipRows;
            private bool _Close;

            /// <summary>
            /// When headers are used, one more row is skipped so the first Read lands on the first
            /// data row. For example, RowFrom 0, skipRows 2 and headers give _SkipRows 3, so the
            /// first row read is row 3.
            /// </summary>
            public ExcelDataReader(ExcelDataProvider provider, XLCellRange range, DataTable schema, bool useColumnHeaders, int skipRows, bool close)
            {
                _Provider = provider;
                _Range = range;
                _Schema = schema;
                // Only the first sheet of the range is read.
                _Sheet = range.Sheets.FirstOrDefault();
                _Current = -1;
                _SkipRows = skipRows;
                _Close = close;
                if (useColumnHeaders)
                {
                    _SkipRows++;
                }
            }

            /// <summary>
            /// Settable so BuildSchema can jump ahead during sampling; the next Read moves one row
            /// beyond the assigned value.
            /// </summary>
            internal int Position { get => _Current; set => _Current = value; }
            /// <summary>
            /// Counts the rows from the first data row to RowTo excluding the first data row
            /// itself; Read still succeeds while _Current is at most this value.
            /// </summary>
            internal int RowCount => _Range.RowTo - (_Range.RowFrom + _SkipRows);
            public DataTable Schema => _Schema;

            /// <summary>
            /// Poor mans safe XLCell get
            /// </summary>
            /// <param name="i"></param>
            /// <returns></returns>
            /// <exception cref="InvalidOperationException"></exception>
            /// <exception cref="ArgumentOutOfRangeException"></exception>
            private XLCell GetCell(int i)
            {
                // Calls after Close fail here, because Close clears the sheet and the range.
                if (_Sheet == null || _Range == null)
                {
                    throw new InvalidOperationException();
                }
                int row = _Range.RowFrom + _SkipRows + _Current;
                int col = _Range.ColumnFrom + i;
                // Only the upper column bound is checked against the range; the row is not
                // checked, so callers must read cells only after a successful Read.
                if (i < 0 || col > _Range.ColumnTo)
                {
                    throw new ArgumentOutOfRangeException();
                }
                XLCell cell = _Sheet.GetCell(row, col);
                return cell;
            }

            public object this[int i]
            {
                get
                {
                    var cell = GetCell(i);
                    var value = cell?.Value;
                    // Error cells and text cells return cell.Text, and missing values become
                    // DBNull.Value, as ADO.NET consumers expect.
                    if (value is Exception)
                    {
                        return cell.Text;
                    }
                    if (value is string)
                    {
                        // Values are not parsed to typed values - use cell.Text for previewing
                        return cell.Text;
                    }
                    if (value == null)
                    {
                        return DBNull.Value;
                    }
                    return value;
                }
            }

            /// <summary>
            /// Used by BuildSchema to pick up the cell's number format; null when the cell is
            /// absent.
            /// </summary>
            public XLStyle GetStyle(int i)
            {
                var cell = GetCell(i);
                return cell?.Style;
            }
            public object this[string name] => this[GetOrdinal(name)];

            /// <summary>
            /// Advances the reader to the next record in Excel
            /// </summary>
            /// <returns></returns>
            public bool Read()
            {
                _Current++;
                return _Range.RowFrom + _SkipRows + _Current <= _Range.RowTo;
            }
            /// <summary>
            /// Drops all references; when this reader was created with close true, it also closes
            /// the provider, disposing the workbook and clearing the cached schema.
            /// </summary>
            public void Close()
            {
                _Range = null;
                _Schema = null;
                _Sheet = null;
                if (_Close)
                {
                    _Provider?.Close();
                }
                _Provider = null;
            }

            public void Dispose()
            {
                Close();
            }

            public int Depth => 0;

            public bool IsClosed => _Range == null;

            public int RecordsAffected => _Range.RowCount;
            /// <summary>
            /// Before a schema exists, as while BuildSchema runs, this is the range's column count.
            /// Afterwards it is the schema's column count, which can be smaller after trailing
            /// empty columns were trimmed.
            /// </summary>
            public int FieldCount
            {
                get
                {
                    if (_Schema == null)
                    {
                        return _Range.ColumnCount;
                    }
                    return _Schema.Columns.Count;
                }
            }
            /// <summary>
            /// Each typed getter converts the raw cell value with Convert, so a DBNull or
            /// incompatible value raises the conversion's exception.
            /// </summary>
            public bool GetBoolean(int i)
            {
                return Convert.ToBoolean(GetValue(i));
            }

            public byte GetByte(int i)
            {
                return Convert.ToByte(GetValue(i));
            }

            public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
            {
                throw new NotSupportedException();
            }

            public char GetChar(int i)
            {
                return Convert.ToChar(GetValue(i));
            }

            public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
            {
                throw new NotSupportedException();
            }

            public IDataReader GetData(int i)
            {
                throw new NotSupportedException();
            }

            public string GetDataTypeName(int i)
            {
                return GetFieldType(i)?.Name;
            }

            public DateTime GetDateTime(int i)
            {
                return Convert.ToDateTime(GetValue(i));
            }

            public decimal GetDecimal(int i)
            {
                return Convert.ToDecimal(GetValue(i));
            }

            public double GetDouble(int i)
            {
                return Convert.ToDouble(GetValue(i));
            }


            public Type GetFieldType(int i)
            {
                return _Schema.Columns[i]?.DataType;
            }

            public float GetFloat(int i)
            {
                return Convert.ToSingle(GetValue(i));
            }

            /// <summary>
            /// Casts instead of converting, so only a value that already is a Guid succeeds.
            /// </summary>
            public Guid GetGuid(int i)
            {
                return (Guid)GetValue(i);
            }

            public short GetInt16(int i)
            {
                return Convert.ToInt16(GetValue(i));
            }

            public int GetInt32(int i)
            {
                return Convert.ToInt32(GetValue(i));
            }

            public long GetInt64(int i)
            {
                return Convert.ToInt64(GetValue(i));
            }

            public string GetName(int i)
            {
                DataColumn column = _Schema.Columns[i];
                if (column == null)
                {
                    return string.Empty;
                }
                return column.ColumnName;
            }

            public int GetOrdinal(string name)
            {
                return _Schema.Columns[name]?.Ordinal ?? -1;
            }

            public DataTable GetSchemaTable()
            {
                DataTable schema = new DataTable("Schema");
                schema.Columns.Add("ColumnName", typeof(string));
                schema.Columns.Add("ColumnOrdinal", typeof(int));
                schema.Columns.Add("DataType", typeof(Type));

                foreach (DataColumn column in _Schema.Columns.Cast<DataColumn>())
                {
                    DataRow row = schema.NewRow();
                    row["ColumnName"] = column.ColumnName;
                    row["ColumnOrdinal"] = column.Ordinal;
                    row["DataType"] = column.DataType;
                    schema.Rows.Add(row);
                }
                return schema;
            }

            public string GetString(int i)
            {
                return Convert.ToString(GetValue(i));
            }

            public object GetValue(int i)
            {
                return this[i];
            }

            /// <summary>
            /// Fills exactly values.Length entries from index 0 and returns that length.
            /// </summary>
            public int GetValues(object[] values)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = GetValue(i);
                }
                return values.Length;
            }

            public bool IsDBNull(int i)
            {
                return this[i] == DBNull.Value;
            }

            /// <summary>
            /// A range holds one result set, so there is never a next one.
            /// </summary>
            public bool NextResult()
            {
                return false;
            }
        }







    }

}
