/*
 * Imports a dropped or pasted Excel workbook (".xls" or ".xlsx", offered as "FileNameW") as data
 * sources of the current document. ExcelClipboardFormat validates the extension and builds an
 * ExcelClipboardFormatFactory with the file name. The caller must set Document before inserting,
 * because CreateDoc reads the document's form, data manager and data sources. Each insert overload
 * runs CreateDoc, which lists the workbook's views and tables, drops those already imported or too
 * small, and adds one data source plus a table view for each one that remains.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;

using System.Windows.Forms;
using System.Drawing;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Text;
using BriveVik.Drawing.Drawing2D;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

using Clipboard = BriveVik.WindowlessComponents.Special.Special.Clipboard;

using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;

using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.ExcelDataProvider;

namespace BriveVik.Easymap.App.ClipboardFormats
{
	public class ExcelClipboardFormat : Clipboard.IClipboardFormat
	{
		/// <summary>
		/// Returns the first file name's extension in lower case, so "Data.XLSX" matches ".xlsx";
		/// returns null when the format holds no data.
		/// </summary>
		string GetExtFormDataObject(string Format, IDataObject obj)
		{
			string[] data = (string[])obj.GetData(Format);
			if (data != null)
			{
				string ext = Path.GetExtension(data[0]);
				ext = ext.ToLowerInvariant();
				return ext;
			}

			return null;
		}

		string GetFilenameFromDataObject(string Format, IDataObject obj)
		{
			string[] data = (string[])obj.GetData(Format);
			if (data != null)
			{
				return data[0];
			}

			return null;
		}

		#region IClipboardFormat Members

		public string GetFormatDescription(string Format, IDataObject obj)
		{
			string ext = GetExtFormDataObject(Format, obj);

			if (ext == ".xls" || ext == ".xlsx")
			{
				return Properties.Resources.ExcelArbeitsmappe;
			}
			return null;
		}

		public bool FormatSupported(string Format, IDataObject obj)
		{
			if (Format == "FileNameW")
			{
				string ext = GetExtFormDataObject(Format, obj);

				if (ext == ".xls" || ext == ".xlsx")
				{
					return true;
				}
			}

			return false;
		}

		public ElementFactory GetFactory(IDataObject obj, string Format)
		{
			if (!FormatSupported(Format, obj))
				return null;

			string ext = GetExtFormDataObject(Format, obj);
			// After FormatSupported has passed, this test always holds; the extension is simply
			// read again from the data object.
			if (ext == ".xls" || ext == ".xlsx")
			{
				return new ExcelClipboardFormatFactory(GetFilenameFromDataObject(Format, obj));
			}

			return null;
		}

		#endregion
	}

	public class ExcelClipboardFormatFactory : ElementFactory, IEMDocumentProperty
	{
		string m_Filename;
		EMDocument m_Document;

		public ExcelClipboardFormatFactory(string filename)
		{
			m_Filename = filename;
		}

		public EMDocument Document
		{
			get { return m_Document; }
			set { m_Document = value; }
		}

		/// <summary>
		/// Returns true only when at least one new table was added; it returns false when nothing
		/// qualified or an exception was traced.
		/// </summary>
		bool CreateDoc()
		{
			// A wait cursor is shown over the document's form for the whole import; the using
			// block also ends it on the early return and on exceptions.
			using (new WaitCursor(m_Document.Form as Form))
			{
				try
				{
					ExcelDataProvider excelDataProvider = new ExcelDataProvider();
					excelDataProvider.Filename = m_Filename;

                    System.Collections.Generic.List<string> tableNames = new System.Collections.Generic.List<string>();

                    System.Collections.Generic.List<string> objectNames = new System.Collections.Generic.List<string>();
					// View names are listed before table names, so a name that appears in both
					// lists is previewed for each but added to tableNames at most once.
					objectNames.AddRange(excelDataProvider.ViewNames);
					objectNames.AddRange(excelDataProvider.TableNames);

					foreach (string objectName in objectNames)
					{
						bool found = false;

						// A name counts as already imported when a non-deleted, provider-based
						// source with an Excel provider has the same file name and table name,
						// ignoring case.
						foreach (DataSourceBase dsb in m_Document.DataManager.DataSources)
						{
							if (dsb is ProviderBasedDataSource && !dsb.Deleted)
							{
								if (((ProviderBasedDataSource) dsb).DataProvider is ExcelDataProvider)
								{
									ExcelDataProvider dp = (ExcelDataProvider) ((ProviderBasedDataSource) dsb).DataProvider;
									if (dp.Filename.ToLowerInvariant() == m_Filename.ToLowerInvariant() && dp.TableName.ToLowerInvariant() == objectName.ToLowerInvariant())
									{
										found = true;
										break;
									}
								}
							}
						}

						if (!found)
						{
							// The single preview provider is pointed at each candidate name in
							// turn.
							excelDataProvider.TableName = objectName;
							try
							{
								DataTable objectTable = excelDataProvider.Preview;
								// Keeps only objects with more than one column and more than one
								// row. For example, a 2×2 sheet is kept, while a single-column
								// list or a header-only sheet is left out, and so is any name
								// whose preview throws.
								if (objectTable.Columns.Count > 1 && objectTable.Rows.Count > 1 && !tableNames.Contains(objectName))
								{
									tableNames.Add(objectName);
								}
							}
							catch{}
						}
					}

					// Nothing new or nothing large enough: the import fails without touching the
					// document.
					if (tableNames.Count == 0)
						return false;

					foreach (string tableName in tableNames)
					{
						EMDataSource dataSource = new EMDataSource(m_Document.DataManager);

						// Each data source gets its own provider, so its table name is independent
						// of the preview provider.
						ExcelDataProvider dp = new ExcelDataProvider();
						dp.Filename = m_Filename;
						dp.TableName = tableName;
						dataSource.DataProvider = dp;
						// Holding Ctrl alone during the drop leaves PersistData unset; any other
						// modifier state, including none, sets it.
						if (Control.ModifierKeys != Keys.Control)
							dataSource.PersistData = true;
						dataSource.AutoGenerateColumns();
						dataSource.Caption = dp.TableName;
						// The caption starts as the table name, and GetNextCaption then picks one
						// that is not yet used in the data manager.
						dataSource.Caption = LTComponentHelper.GetNextCaption(m_Document.DataManager, dataSource.Caption, false);

						m_Document.DataManager.DataSources.Add(dataSource);
						// A table view is created for the new source, found through the source's
						// Name.
						DocumentHelper.CreateTableView(m_Document, dataSource.Name);
					}
					return true;
				}
				catch (Exception e)
				{
					// Any failure is traced and CreateDoc falls through to false; sources added
					// before the failure stay in the data manager.
					Common.Logging.TraceHelper.TraceError(e, true);
				}
			}

			return false;
		}

		#region ElementFactory Members

		public override object Create(WindowlessComponentFactory factory)
		{
			return null;
		}

		public override bool CanInsertInto(WindowlessContainer ce)
		{
			// Workbooks are accepted into any container; duplicates are filtered sheet by sheet
			// inside CreateDoc instead.
			return true;
		}

		public override bool Insert(WindowlessComponent wc, WindowlessContainer ce)
		{
			return CreateDoc();
		}

		public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, BriveVik.Drawing.PointF Origin)
		{
			return CreateDoc();
		}

		public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, BriveVik.Drawing.Drawing2D.ParallelogramF Rect)
		{
			return CreateDoc();
		}

		public override bool CreateAndInsert(WindowlessContainer ce)
		{
			return CreateDoc();
		}

		public override bool CreateAndInsert(WindowlessContainer ce, BriveVik.Drawing.PointF Origin)
		{
			return CreateDoc();
		}

		public override bool CreateAndInsert(WindowlessContainer ce, BriveVik.Drawing.Drawing2D.ParallelogramF par)
		{
			return CreateDoc();
		}

		public override Type GetInnerType()
		{
			return typeof(EMDocument);
		}

		public override object InnerObject
		{
			get
			{
				return null;
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		#endregion
	}
}
