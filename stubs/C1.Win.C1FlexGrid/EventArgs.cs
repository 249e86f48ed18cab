// Stand-in for ComponentOne C1FlexGrid (C1.Win.C1FlexGrid event argument classes and delegates):
// the data the grid's events hand to the program. Only the members the program calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public delegate void RowColEventHandler(object sender, RowColEventArgs e);

	public delegate void RangeEventHandler(object sender, RangeEventArgs e);

	public delegate void BeforeMouseDownEventHandler(object sender, BeforeMouseDownEventArgs e);

	public delegate void GetErrorInfoEventHandler(object sender, GetErrorInfoEventArgs e);

	public delegate void GridErrorEventHandler(object sender, GridErrorEventArgs e);

	public delegate void ValidateEditEventHandler(object sender, ValidateEditEventArgs e);

	public delegate void SortColEventHandler(object sender, SortColEventArgs e);

	public delegate void OwnerDrawCellEventHandler(object sender, OwnerDrawCellEventArgs e);

	public delegate void DragRowColEventHandler(object sender, DragRowColEventArgs e);

	/// <summary>A cell (or a whole row or column, with -1 for the other index); Cancel stops the action.</summary>
	public class RowColEventArgs : EventArgs
	{
		public RowColEventArgs(int row, int col)
		{
			Row = row;
			Col = col;
		}

		public int Row { get; set; }

		public int Col { get; set; }

		public bool Cancel { get; set; }
	}

	/// <summary>A column (or row) dragged to another place: Col/Row is where it was, Position where it went; Cancel stops the drag.</summary>
	public class DragRowColEventArgs : RowColEventArgs
	{
		public DragRowColEventArgs(int row, int col) : this(row, col, col >= 0 ? col : row)
		{
		}

		public DragRowColEventArgs(int row, int col, int position) : base(row, col)
		{
			Position = position;
		}

		public int Position { get; set; }
	}

	/// <summary>Old and new selection of a selection change; Cancel keeps the old one.</summary>
	public class RangeEventArgs : EventArgs
	{
		public RangeEventArgs(CellRange oldRange, CellRange newRange)
		{
			OldRange = oldRange;
			NewRange = newRange;
		}

		public CellRange OldRange { get; private set; }

		public CellRange NewRange { get; private set; }

		public bool Cancel { get; set; }
	}

	/// <summary>A mouse press before the grid handles it; Cancel stops the grid's own handling.</summary>
	public class BeforeMouseDownEventArgs : EventArgs
	{
		public BeforeMouseDownEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
		{
			Button = button;
			Clicks = clicks;
			X = x;
			Y = y;
			Delta = delta;
		}

		public MouseButtons Button { get; private set; }

		public int Clicks { get; private set; }

		public int X { get; private set; }

		public int Y { get; private set; }

		public int Delta { get; private set; }

		public bool Cancel { get; set; }
	}

	/// <summary>Asks for the error text of a cell (Col &gt;= 0) or a row (Col -1).</summary>
	public class GetErrorInfoEventArgs : EventArgs
	{
		public GetErrorInfoEventArgs(int row, int col)
		{
			Row = row;
			Col = col;
		}

		public int Row { get; private set; }

		public int Col { get; private set; }

		public string ErrorText { get; set; }
	}

	/// <summary>An exception the grid caught while reading or writing data.</summary>
	public class GridErrorEventArgs : EventArgs
	{
		public GridErrorEventArgs(int row, int col, Exception exception)
		{
			Row = row;
			Col = col;
			Exception = exception;
		}

		public int Row { get; private set; }

		public int Col { get; private set; }

		public Exception Exception { get; private set; }

		/// <summary>True keeps the grid from showing the error itself.</summary>
		public bool Handled { get; set; }

		public bool Cancel { get; set; }
	}

	/// <summary>The editor's value before it is written to the cell; Cancel keeps the editor open.</summary>
	public class ValidateEditEventArgs : RowColEventArgs
	{
		public ValidateEditEventArgs(int row, int col, CheckEnum checkbox) : base(row, col)
		{
			Checkbox = checkbox;
		}

		public CheckEnum Checkbox { get; private set; }
	}

	/// <summary>A sort requested on a column header.</summary>
	public class SortColEventArgs : EventArgs
	{
		public SortColEventArgs(int col, SortFlags order)
		{
			Col = col;
			Order = order;
		}

		public int Col { get; private set; }

		public SortFlags Order { get; set; }

		public bool Cancel { get; set; }

		/// <summary>True when the handler sorted the data itself.</summary>
		public bool Handled { get; set; }
	}

	/// <summary>
	/// A cell about to be drawn. Handlers may change Style, Text and Image, draw parts themselves
	/// with DrawCell, or draw everything and set Handled.
	/// </summary>
	public class OwnerDrawCellEventArgs : EventArgs
	{
		private readonly C1FlexGridBase _grid;

		internal OwnerDrawCellEventArgs(C1FlexGridBase grid, Graphics g, int row, int col, Rectangle bounds, CellStyle style, string text, Image image)
		{
			_grid = grid;
			Graphics = g;
			Row = row;
			Col = col;
			Bounds = bounds;
			Style = style;
			Text = text;
			Image = image;
		}

		public Graphics Graphics { get; private set; }

		public int Row { get; private set; }

		public int Col { get; private set; }

		public Rectangle Bounds { get; private set; }

		public CellStyle Style { get; set; }

		public string Text { get; set; }

		public Image Image { get; set; }

		/// <summary>True when the handler drew the whole cell, so the grid draws nothing more.</summary>
		public bool Handled { get; set; }

		/// <summary>Draws the whole cell now and marks it handled.</summary>
		public void DrawCell()
		{
			DrawCell(DrawCellFlags.All);
		}

		/// <summary>Draws the given parts of the cell now with the current Style, Text and Image, and marks it handled: the handler draws the rest.</summary>
		public void DrawCell(DrawCellFlags flags)
		{
			_grid.DrawCellParts(this, flags);
			Handled = true;
		}
	}
}
