// Stand-in for ComponentOne C1Excel (C1.C1Excel.C1XLBook): a workbook of sheets, cells, styles and
// named ranges that reads and writes real .xls (BIFF8) and .xlsx (OpenXml) files through NPOI.
// Only the members the program calls are provided.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace C1.C1Excel
{
	/// <summary>File format used by <see cref="C1XLBook.Load(string, FileFormat)"/> and Save.</summary>
	public enum FileFormat
	{
		/// <summary>Excel 97-2003 binary file (.xls).</summary>
		Default = 0,
		/// <summary>Excel 97-2003 binary file (.xls).</summary>
		Biff8 = 1,
		/// <summary>Office Open XML file (.xlsx).</summary>
		OpenXml = 2
	}

	/// <summary>
	/// An Excel workbook held in memory. Load fills it from a file, Save writes it back out.
	/// </summary>
	public class C1XLBook : IDisposable
	{
		private readonly XLSheetCollection _sheets;
		private readonly XLNamedRangeCollection _namedRanges;
		private Font _defaultFont;

		public C1XLBook()
		{
			_sheets = new XLSheetCollection(this);
			_namedRanges = new XLNamedRangeCollection(this);
			_defaultFont = new Font("Arial", 10f);
			_sheets.Add();
		}

		public XLSheetCollection Sheets
		{
			get { return _sheets; }
		}

		public XLNamedRangeCollection NamedRanges
		{
			get { return _namedRanges; }
		}

		/// <summary>Font of cells without a style of their own.</summary>
		public Font DefaultFont
		{
			get { return _defaultFont; }
			set { _defaultFont = value ?? new Font("Arial", 10f); }
		}

		/// <summary>Screen pixels (96 dpi) to twips (1/1440 inch): one pixel is 15 twips.</summary>
		public static int PixelsToTwips(double pixels)
		{
			return (int)Math.Round(pixels * 15.0);
		}

		public static int TwipsToPixels(double twips)
		{
			return (int)Math.Round(twips / 15.0);
		}

		/// <summary>Removes all sheets and names and leaves one empty sheet, as a new book has.</summary>
		public void Clear()
		{
			_sheets.ClearInternal();
			_namedRanges.ClearInternal();
			_sheets.Add();
		}

		public void Load(string fileName)
		{
			Load(fileName, FormatFromFileName(fileName));
		}

		public void Load(string fileName, FileFormat format)
		{
			using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				Load(fs, format);
			}
		}

		/// <summary>
		/// Reads the whole workbook from the stream. The format is taken from the file's content
		/// (NPOI tells .xls and .xlsx apart), so a mislabelled file still loads.
		/// </summary>
		public void Load(Stream stream, FileFormat format)
		{
			IWorkbook wb = WorkbookFactory.Create(stream);
			try
			{
				NpoiReader.Read(this, wb);
			}
			finally
			{
				wb.Close();
			}
		}

		public void Save(string fileName)
		{
			Save(fileName, FormatFromFileName(fileName));
		}

		public void Save(string fileName, FileFormat format)
		{
			using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				Save(fs, format);
			}
		}

		public void Save(Stream stream, FileFormat format)
		{
			IWorkbook wb = format == FileFormat.OpenXml ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
			try
			{
				NpoiWriter.Write(this, wb);
				wb.Write(stream, true);
			}
			finally
			{
				wb.Close();
			}
		}

		private static FileFormat FormatFromFileName(string fileName)
		{
			string ext = Path.GetExtension(fileName ?? string.Empty).ToLowerInvariant();
			if (ext == ".xlsx" || ext == ".xlsm")
				return FileFormat.OpenXml;
			return FileFormat.Default;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				_sheets.ClearInternal();
				_namedRanges.ClearInternal();
			}
		}
	}

	/// <summary>The sheets of a book, in order.</summary>
	public class XLSheetCollection : IEnumerable
	{
		private readonly C1XLBook _book;
		private readonly List<XLSheet> _list = new List<XLSheet>();

		internal XLSheetCollection(C1XLBook book)
		{
			_book = book;
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public XLSheet this[int index]
		{
			get { return _list[index]; }
		}

		/// <summary>The sheet with this name (case-insensitive), or null.</summary>
		public XLSheet this[string name]
		{
			get
			{
				int i = IndexOf(name);
				return i < 0 ? null : _list[i];
			}
		}

		public XLSheet Add()
		{
			int n = _list.Count + 1;
			while (IndexOf("Sheet" + n) >= 0)
				n++;
			return Add("Sheet" + n);
		}

		public XLSheet Add(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("A sheet needs a name.", nameof(name));
			if (IndexOf(name) >= 0)
				throw new ArgumentException("A sheet named '" + name + "' already exists.", nameof(name));
			XLSheet sheet = new XLSheet(_book, name);
			_list.Add(sheet);
			return sheet;
		}

		public int IndexOf(string name)
		{
			for (int i = 0; i < _list.Count; i++)
			{
				if (string.Equals(_list[i].Name, name, StringComparison.OrdinalIgnoreCase))
					return i;
			}
			return -1;
		}

		public int IndexOf(XLSheet sheet)
		{
			return _list.IndexOf(sheet);
		}

		public void Remove(XLSheet sheet)
		{
			_list.Remove(sheet);
		}

		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

		internal void ClearInternal()
		{
			_list.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}

	/// <summary>The workbook-level defined names.</summary>
	public class XLNamedRangeCollection : IEnumerable
	{
		private readonly C1XLBook _book;
		private readonly List<XLNamedRange> _list = new List<XLNamedRange>();

		internal XLNamedRangeCollection(C1XLBook book)
		{
			_book = book;
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public XLNamedRange this[int index]
		{
			get { return _list[index]; }
		}

		public XLNamedRange this[string name]
		{
			get
			{
				foreach (XLNamedRange r in _list)
				{
					if (string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase))
						return r;
				}
				return null;
			}
		}

		public XLNamedRange Add(string name, XLCellRange cellRange)
		{
			XLNamedRange r = new XLNamedRange(_book, name, cellRange, null);
			_list.Add(r);
			return r;
		}

		internal void AddInternal(XLNamedRange range)
		{
			_list.Add(range);
		}

		public void Remove(XLNamedRange range)
		{
			_list.Remove(range);
		}

		internal void ClearInternal()
		{
			_list.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}
}
