// Stand-in for ComponentOne C1Excel: the part that hands C1XLBook's load and save on to NPOI
// (copies values, number formats, fonts, colours, column widths, row heights and defined names).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace C1.C1Excel
{
	/// <summary>Fills a C1XLBook from an NPOI workbook.</summary>
	internal static class NpoiReader
	{
		/// <summary>Excel column width unit (1/256 of a character) to twips, at 7 pixels a character.</summary>
		internal const double PixelsPerCharacter = 7.0;

		public static void Read(C1XLBook book, IWorkbook wb)
		{
			book.Sheets.ClearInternal();
			book.NamedRanges.ClearInternal();

			DataFormatter formatter = new DataFormatter(CultureInfo.CurrentCulture);
			Dictionary<short, XLStyle> styles = new Dictionary<short, XLStyle>();
			Dictionary<int, Font> fonts = new Dictionary<int, Font>();

			for (int i = 0; i < wb.NumberOfSheets; i++)
			{
				ISheet s = wb.GetSheetAt(i);
				XLSheet xs = book.Sheets.Add(s.SheetName);
				int maxCol = -1;
				for (int r = s.FirstRowNum; r <= s.LastRowNum; r++)
				{
					IRow row = s.GetRow(r);
					if (row == null)
						continue;
					XLRow xr = xs.Rows[r];
					if (row.ZeroHeight)
						xr.Visible = false;
					if (row.Height != s.DefaultRowHeight)
						xr.Height = row.Height;
					foreach (ICell c in row.Cells)
					{
						string text;
						object value = ReadValue(c, formatter, out text);
						XLStyle style = c.CellStyle == null || c.CellStyle.Index == 0 ? null : GetStyle(book, wb, c.CellStyle, styles, fonts);
						if (value == null && style == null)
							continue;
						XLCell xc = xs[r, c.ColumnIndex];
						xc.SetLoaded(value, text);
						xc.Style = style;
						if (c.ColumnIndex > maxCol)
							maxCol = c.ColumnIndex;
					}
				}
				for (int c = 0; c < xs.Columns.Count; c++)
				{
					XLColumn xcol = xs.Columns[c];
					xcol.Visible = !s.IsColumnHidden(c);
					double width = s.GetColumnWidth(c);
					xcol.Width = C1XLBook.PixelsToTwips(width / 256.0 * PixelsPerCharacter);
				}
			}

			for (int i = 0; i < wb.NumberOfNames; i++)
			{
				IName n = wb.GetNameAt(i);
				if (n == null || n.IsFunctionName || n.NameName == null)
					continue;
				if (n.NameName.StartsWith("_xlnm.", StringComparison.OrdinalIgnoreCase) || n.NameName == "_FilterDatabase")
					continue;
				string formula = null;
				try
				{
					formula = n.RefersToFormula;
				}
				catch (Exception)
				{
				}
				book.NamedRanges.AddInternal(new XLNamedRange(book, n.NameName, ToRange(book, wb, formula), formula));
			}
		}

		/// <summary>The cells a name's formula refers to, when it is one area on one existing sheet.</summary>
		private static XLCellRange ToRange(C1XLBook book, IWorkbook wb, string formula)
		{
			if (string.IsNullOrEmpty(formula) || formula.IndexOf("#REF!", StringComparison.OrdinalIgnoreCase) >= 0)
				return null;
			SpreadsheetVersion version = wb is XSSFWorkbook ? SpreadsheetVersion.EXCEL2007 : SpreadsheetVersion.EXCEL97;
			try
			{
				if (!AreaReference.IsContiguous(formula))
					return null;
				AreaReference area = new AreaReference(formula, version);
				string sheetName = area.FirstCell.SheetName;
				if (string.IsNullOrEmpty(sheetName))
					return null;
				XLSheet sheet = book.Sheets[sheetName];
				if (sheet == null)
					return null;
				int r1 = area.FirstCell.Row, r2 = area.LastCell.Row;
				int c1 = area.FirstCell.Col, c2 = area.LastCell.Col;
				return new XLCellRange(sheet, Math.Min(r1, r2), Math.Max(r1, r2), Math.Min(c1, c2), Math.Max(c1, c2));
			}
			catch (Exception)
			{
				// Not a cell reference (a constant or a formula).
				return null;
			}
		}

		private static object ReadValue(ICell c, DataFormatter formatter, out string text)
		{
			CellType type = c.CellType;
			bool isFormula = type == CellType.Formula;
			if (isFormula)
				type = c.CachedFormulaResultType;
			switch (type)
			{
				case CellType.Numeric:
				{
					double d = c.NumericCellValue;
					ICellStyle cs = c.CellStyle;
					text = cs == null ? d.ToString(CultureInfo.CurrentCulture) : formatter.FormatRawCellContents(d, cs.DataFormat, cs.GetDataFormatString());
					if (DateUtil.IsCellDateFormatted(c) && DateUtil.IsValidExcelDate(d))
						return DateUtil.GetJavaDate(d);
					return d;
				}
				case CellType.String:
					text = c.StringCellValue;
					return text;
				case CellType.Boolean:
					text = c.BooleanCellValue ? "TRUE" : "FALSE";
					return c.BooleanCellValue;
				case CellType.Error:
					text = FormulaError.ForInt(c.ErrorCellValue).String;
					return text;
				default:
					text = null;
					return null;
			}
		}

		private static XLStyle GetStyle(C1XLBook book, IWorkbook wb, ICellStyle cs, Dictionary<short, XLStyle> styles, Dictionary<int, Font> fonts)
		{
			XLStyle style;
			if (styles.TryGetValue(cs.Index, out style))
				return style;
			style = new XLStyle(book);
			string format = cs.GetDataFormatString();
			style.Format = string.Equals(format, "General", StringComparison.OrdinalIgnoreCase) ? string.Empty : format;
			// Only the number format, wrapping and font are taken from the file: the font colour
			// and cell fill are not read into ForeColor and BackColor, which stay empty after a
			// load even though NpoiWriter saves them; C1Excel loads a cell's colours into its
			// style.
			style.WordWrap = cs.WrapText;
			IFont f = cs.GetFont(wb);
			if (f != null)
			{
				Font font;
				if (!fonts.TryGetValue(f.Index, out font))
				{
					FontStyle fs = FontStyle.Regular;
					if (f.IsBold)
						fs |= FontStyle.Bold;
					if (f.IsItalic)
						fs |= FontStyle.Italic;
					if (f.Underline != FontUnderlineType.None)
						fs |= FontStyle.Underline;
					if (f.IsStrikeout)
						fs |= FontStyle.Strikeout;
					float size = (float)f.FontHeightInPoints;
					font = new Font(string.IsNullOrEmpty(f.FontName) ? "Arial" : f.FontName, size > 0 ? size : 10f, fs);
					fonts.Add(f.Index, font);
				}
				style.Font = font;
			}
			styles.Add(cs.Index, style);
			return style;
		}
	}

	/// <summary>Writes a C1XLBook into a new NPOI workbook.</summary>
	internal static class NpoiWriter
	{
		private const string DefaultDateFormat = "dd.mm.yyyy hh:mm";

		public static void Write(C1XLBook book, IWorkbook wb)
		{
			Dictionary<XLStyle, ICellStyle> styles = new Dictionary<XLStyle, ICellStyle>();
			Dictionary<string, ICellStyle> dateStyles = new Dictionary<string, ICellStyle>();
			int maxRows = wb.SpreadsheetVersion.MaxRows;
			int maxCols = wb.SpreadsheetVersion.MaxColumns;

			foreach (XLSheet xs in book.Sheets)
			{
				ISheet s = wb.CreateSheet(xs.Name);
				for (int c = 0; c < xs.Columns.Count && c < maxCols; c++)
				{
					XLColumn xcol = xs.Columns[c];
					if (xcol.Width >= 0)
					{
						double chars = C1XLBook.TwipsToPixels(xcol.Width) / NpoiReader.PixelsPerCharacter;
						s.SetColumnWidth(c, (int)Math.Min(255 * 256, Math.Max(0, chars * 256)));
					}
					if (!xcol.Visible)
						s.SetColumnHidden(c, true);
				}
				// Row heights and hidden flags are written here, but XLRow.Style and
				// XLColumn.Style are neither written nor set by NpoiReader, whereas C1Excel saves
				// row and column styles with the sheet.
				for (int r = 0; r < xs.Rows.Count && r < maxRows; r++)
				{
					XLRow xr = xs.Rows[r];
					if (xr.Height >= 0 || !xr.Visible)
					{
						IRow row = s.GetRow(r) ?? s.CreateRow(r);
						if (xr.Height >= 0)
							row.Height = (short)Math.Min(short.MaxValue, xr.Height);
						if (!xr.Visible)
							row.ZeroHeight = true;
					}
				}
				foreach (XLCell xc in xs.AllCells)
				{
					if (xc.Row >= maxRows || xc.Column >= maxCols)
						throw new InvalidOperationException("The sheet '" + xs.Name + "' is too large for this file format.");
					IRow row = s.GetRow(xc.Row) ?? s.CreateRow(xc.Row);
					ICell c = row.CreateCell(xc.Column);
					ICellStyle cs = xc.Style == null ? null : GetStyle(book, wb, xc.Style, styles);
					object v = xc.Value;
					if (v is DateTime && (xc.Style == null || string.IsNullOrEmpty(xc.Style.Format)))
						cs = GetDateStyle(wb, cs, dateStyles);
					WriteValue(c, v);
					if (cs != null)
						c.CellStyle = cs;
				}
			}

			foreach (XLNamedRange nr in book.NamedRanges)
			{
				XLCellRange range = nr.CellRange;
				if (range == null || range.Sheets.Length == 0 || string.IsNullOrEmpty(nr.Name))
					continue;
				IName n = wb.CreateName();
				n.NameName = nr.Name;
				n.RefersToFormula = new CellRangeAddress(range.RowFrom, range.RowTo, range.ColumnFrom, range.ColumnTo).FormatAsString(range.Sheets[0].Name, true);
			}
		}

		private static void WriteValue(ICell c, object v)
		{
			if (v == null || v is DBNull)
				return;
			if (v is string)
			{
				c.SetCellValue((string)v);
			}
			else if (v is bool)
			{
				c.SetCellValue((bool)v);
			}
			else if (v is DateTime)
			{
				c.SetCellValue((DateTime)v);
			}
			else if (v is double || v is float || v is decimal || v is int || v is long || v is short || v is byte
				|| v is uint || v is ulong || v is ushort || v is sbyte)
			{
				c.SetCellValue(Convert.ToDouble(v, CultureInfo.InvariantCulture));
			}
			else
			{
				IFormattable f = v as IFormattable;
				c.SetCellValue(f != null ? f.ToString(null, CultureInfo.CurrentCulture) : v.ToString());
			}
		}

		private static ICellStyle GetDateStyle(IWorkbook wb, ICellStyle baseStyle, Dictionary<string, ICellStyle> dateStyles)
		{
			string key = baseStyle == null ? "-" : baseStyle.Index.ToString(CultureInfo.InvariantCulture);
			ICellStyle cs;
			if (!dateStyles.TryGetValue(key, out cs))
			{
				cs = wb.CreateCellStyle();
				if (baseStyle != null)
					cs.CloneStyleFrom(baseStyle);
				cs.DataFormat = wb.CreateDataFormat().GetFormat(DefaultDateFormat);
				dateStyles.Add(key, cs);
			}
			return cs;
		}

		private static ICellStyle GetStyle(C1XLBook book, IWorkbook wb, XLStyle style, Dictionary<XLStyle, ICellStyle> styles)
		{
			ICellStyle cs;
			if (styles.TryGetValue(style, out cs))
				return cs;
			cs = wb.CreateCellStyle();
			if (!string.IsNullOrEmpty(style.Format))
				cs.DataFormat = wb.CreateDataFormat().GetFormat(style.Format);
			cs.WrapText = style.WordWrap;
			if (style.Font != null || !style.ForeColor.IsEmpty)
			{
				// The book's DefaultFont serves only here, as the font of a style that sets a
				// colour but no font; it is neither written as the workbook's default font nor
				// taken from a loaded file, as C1Excel does.
				Font font = style.Font ?? book.DefaultFont;
				IFont f = wb.CreateFont();
				f.FontName = font.Name;
				f.FontHeightInPoints = font.SizeInPoints;
				f.IsBold = font.Bold;
				f.IsItalic = font.Italic;
				f.IsStrikeout = font.Strikeout;
				if (font.Underline)
					f.Underline = FontUnderlineType.Single;
				if (!style.ForeColor.IsEmpty)
				{
					if (f is XSSFFont)
						((XSSFFont)f).SetColor(new XSSFColor(new byte[] { style.ForeColor.R, style.ForeColor.G, style.ForeColor.B }));
					else
						f.Color = PaletteIndex(wb, style.ForeColor);
				}
				cs.SetFont(f);
			}
			if (!style.BackColor.IsEmpty)
			{
				if (cs is XSSFCellStyle)
					((XSSFCellStyle)cs).SetFillForegroundColor(new XSSFColor(new byte[] { style.BackColor.R, style.BackColor.G, style.BackColor.B }));
				else
					cs.FillForegroundColor = PaletteIndex(wb, style.BackColor);
				cs.FillPattern = FillPattern.SolidForeground;
			}
			styles.Add(style, cs);
			return cs;
		}

		/// <summary>The nearest colour of the .xls palette.</summary>
		private static short PaletteIndex(IWorkbook wb, Color color)
		{
			HSSFWorkbook hw = wb as HSSFWorkbook;
			if (hw != null)
			{
				HSSFColor found = hw.GetCustomPalette().FindSimilarColor(color.R, color.G, color.B);
				if (found != null)
					return found.Indexed;
			}
			return HSSFColor.Automatic.Index;
		}
	}
}
