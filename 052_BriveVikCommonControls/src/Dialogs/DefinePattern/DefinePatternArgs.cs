/*
 * Describes a square, tiled pattern as data and renders it. DefinePatternArgs holds a grid of
 * RowCount by ColumnCount cells over a background brush, and each cell may hold a DefineSymbolArgs
 * that draws an image centred in that cell. GetImage renders a bitmap of Size by Size pixels: it
 * fills the background, then draws each symbol at the centre of the cell that GetCellBounds
 * computes. Both classes write and read their XML through LTXmlWriterHelper and LTXmlReaderHelper.
 * Clone creates new symbol objects and clones their images, while brushes are assigned as they
 * are.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.Dialogs.DefinePattern
{
	/// <summary>
	/// A square pattern: a background and a grid of cells, each with an optional symbol
	/// (<see cref="SymbolArgs"/>, row by row). Stored as creation tag of the pattern image.
	/// </summary>
	public class DefinePatternArgs : IXmlSerializable, ICloneable
	{
		public DefinePatternArgs()
			: this(4, 4)
		{
		}

		public DefinePatternArgs(int rowCount, int columnCount)
		{
			// Counts below 1 become 1, so the integer division by ColumnCount in GetCellBounds
			// never divides by zero. For example, (0, 3) gives a 1 by 3 grid.
			RowCount = Math.Max(1, rowCount);
			ColumnCount = Math.Max(1, columnCount);
			// The array holds one entry per cell in row-major order, and its length is fixed by
			// the two counts.
			SymbolArgs = new DefineSymbolArgs[RowCount * ColumnCount];
			Background = new SolidBrush(Color.White);
			Size = 32;
		}

		public int RowCount { get; private set; }

		public int ColumnCount { get; private set; }

		/// <summary>
		/// Side length of the pattern in pixels.
		/// </summary>
		public int Size { get; set; }

		public Brush Background { get; set; }

		/// <summary>
		/// One entry per cell, row by row; null leaves the cell empty.
		/// </summary>
		public DefineSymbolArgs[] SymbolArgs { get; private set; }

		/// <summary>
		/// The index is row-major. With Size 32 and a 4 by 4 grid, index 6 gives row 1, column 2
		/// and cells of 8 pixels, so the bounds are (16, 8, 8, 8). Cells are fractional when Size
		/// does not divide evenly by the counts.
		/// </summary>
		public RectangleF GetCellBounds(int index)
		{
			float cellWidth = (float)Size / ColumnCount;
			float cellHeight = (float)Size / RowCount;
			int row = index / ColumnCount;
			int col = index % ColumnCount;
			return new RectangleF(col * cellWidth, row * cellHeight, cellWidth, cellHeight);
		}

		public IBitmap GetImage()
		{
			// A Size of zero or less still produces a 1 by 1 bitmap.
			int size = Math.Max(1, Size);
			IBitmap bmp = WinformsFactory.Default.CreateBitmap(size, size);
			using (IGraphics g = WinformsFactory.Default.CreateGraphics(bmp))
			{
				// The bitmap is cleared to transparent first, so a null background leaves the
				// pattern transparent.
				g.Clear(Color.Transparent);
				if (Background != null)
					g.FillRectangle(Background, new RectangleF(0, 0, size, size));
				for (int i = 0; i < SymbolArgs.Length; i++)
				{
					var symbol = SymbolArgs[i];
					if (symbol == null)
						continue;
					RectangleF cell = GetCellBounds(i);
					PointF center = new PointF(cell.X + cell.Width / 2, cell.Y + cell.Height / 2);
					symbol.Draw(g, center);
				}
			}
			return bmp;
		}

		public object Clone()
		{
			// The copy is built with the same counts, so both arrays have the same length and
			// indices copy one to one.
			var result = new DefinePatternArgs(RowCount, ColumnCount);
			result.Size = Size;
			result.Background = Background;
			for (int i = 0; i < SymbolArgs.Length; i++)
				result.SymbolArgs[i] = SymbolArgs[i] != null ? (DefineSymbolArgs)SymbolArgs[i].Clone() : null;
			return result;
		}

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			// The counts are read and clamped before the array is created, so its length matches
			// the stored grid. Missing attributes give the constructor's 4 by 4, 32-pixel
			// defaults. Size is not clamped here; GetImage clamps it when drawing.
			RowCount = Math.Max(1, helper.GetAttribute("Rows", 4));
			ColumnCount = Math.Max(1, helper.GetAttribute("Columns", 4));
			Size = helper.GetAttribute("Size", 32);
			SymbolArgs = new DefineSymbolArgs[RowCount * ColumnCount];
			// The background is assigned through a callback. The symbols are then read by the same
			// "Symbol" plus index names that WriteXml uses.
			helper.ReadDelayed("Background", (Brush br) => Background = br);
			helper.ReadElements(null);
			for (int i = 0; i < SymbolArgs.Length; i++)
				SymbolArgs[i] = helper.Read<DefineSymbolArgs>("Symbol" + i, null);
		}

		public void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("Rows", RowCount);
			helper.WriteAttributeString("Columns", ColumnCount);
			helper.WriteAttributeString("Size", Size);
			if (Background != null)
				helper.Write("Background", Background);
			// Only filled cells are written, and each is named by its index so it keeps its
			// position.
			for (int i = 0; i < SymbolArgs.Length; i++)
			{
				if (SymbolArgs[i] != null)
					helper.Write("Symbol" + i, SymbolArgs[i]);
			}
		}

		#endregion
	}

	/// <summary>
	/// The symbol of one pattern cell: image, colour (brush) and size in pixels.
	/// </summary>
	public class DefineSymbolArgs : IXmlSerializable, ICloneable
	{
		public DefineSymbolArgs()
		{
			Brush = new SolidBrush(Color.Black);
			Size = 8;
		}

		public Brush Brush { get; set; }

		public int Size { get; set; }

		public TransparentImage Image { get; set; }

		/// <summary>
		/// Only a SolidBrush supplies its colour; any other brush, or null, gives black. Draw
		/// passes this colour to the image drawing.
		/// </summary>
		public Color Color
		{
			get
			{
				var solid = Brush as SolidBrush;
				return solid != null ? solid.Color : Color.Black;
			}
		}

		public void Draw(IGraphics g, PointF center)
		{
			// The image is drawn as a Size by Size square centred on the given point, whatever the
			// size of the cell.
			var args = new TransparentImageDrawArgs(g, new SizeF(Size, Size), center, Color);
			TransparentImage.DrawImages(Image, args);
		}

		public object Clone()
		{
			var result = new DefineSymbolArgs();
			result.Brush = Brush;
			result.Size = Size;
			// The image is cloned, while the brush is assigned as it is.
			result.Image = Image != null ? (TransparentImage)Image.Clone() : null;
			return result;
		}

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			// A missing Size attribute falls back to 8, the constructor's default.
			Size = helper.GetAttribute("Size", 8);
			helper.ReadDelayed("Brush", (Brush br) => Brush = br);
			helper.ReadElements(null);
			Image = helper.Read<TransparentImage>("Image", null);
		}

		public void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("Size", Size);
			if (Brush != null)
				helper.Write("Brush", Brush);
			if (Image != null)
				helper.Write("Image", Image);
		}

		#endregion
	}
}
