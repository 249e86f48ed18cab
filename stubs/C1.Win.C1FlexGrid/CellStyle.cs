// Stand-in for ComponentOne C1FlexGrid (C1.Win.C1FlexGrid.CellStyle, CellBorder,
// CellStyleCollection, GridGlyphs): named cell styles that inherit unset values from a parent
// style and draw a cell's background, border and content. Only the members the program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	/// <summary>
	/// A named set of cell attributes. Attributes not set here are taken from the parent style
	/// (usually Normal), so changing Normal changes every style that does not override it.
	/// </summary>
	public class CellStyle
	{
		private readonly string _name;
		private CellStyle _parent;
		private Color? _backColor;
		private Color? _foreColor;
		private Font _font;
		private string _format;
		private TextAlignEnum? _textAlign;
		private bool? _wordWrap;
		private Type _dataType;
		private string _comboList;
		private readonly CellBorder _border;
		internal CellStyleCollection Owner;

		internal CellStyle(string name, CellStyle parent)
		{
			_name = name;
			_parent = parent;
			_border = new CellBorder(this, parent == null ? null : parent.Border);
		}

		public string Name
		{
			get { return _name; }
		}

		public CellStyle BasedOn
		{
			get { return _parent; }
			set { _parent = value; }
		}

		public Color BackColor
		{
			get { return _backColor ?? (_parent != null ? _parent.BackColor : SystemColors.Window); }
			set
			{
				_backColor = value;
				Changed();
			}
		}

		public Color ForeColor
		{
			get { return _foreColor ?? (_parent != null ? _parent.ForeColor : SystemColors.WindowText); }
			set
			{
				_foreColor = value;
				Changed();
			}
		}

		public Font Font
		{
			get { return _font ?? (_parent != null ? _parent.Font : (Owner != null && Owner.Grid != null ? Owner.Grid.Font : Control.DefaultFont)); }
			set
			{
				_font = value;
				Changed();
			}
		}

		/// <summary>.NET format string used to show values ("N2", "d"...).</summary>
		public string Format
		{
			get { return _format ?? (_parent != null ? _parent.Format : string.Empty); }
			set
			{
				_format = value;
				Changed();
			}
		}

		public TextAlignEnum TextAlign
		{
			get { return _textAlign ?? (_parent != null ? _parent.TextAlign : TextAlignEnum.GeneralCenter); }
			set
			{
				if (_textAlign == value)
					return;
				_textAlign = value;
				Changed();
			}
		}

		public bool WordWrap
		{
			get { return _wordWrap ?? (_parent != null && _parent.WordWrap); }
			set
			{
				_wordWrap = value;
				Changed();
			}
		}

		public Type DataType
		{
			get { return _dataType ?? (_parent != null ? _parent.DataType : null); }
			set { _dataType = value; }
		}

		public string ComboList
		{
			get { return _comboList ?? (_parent != null ? _parent.ComboList : null); }
			set { _comboList = value; }
		}

		public CellBorder Border
		{
			get { return _border; }
		}

		/// <summary>A new unnamed style with the same own attributes and the same parent.</summary>
		public CellStyle Clone()
		{
			CellStyle s = new CellStyle(null, _parent);
			s.Owner = Owner;
			s.MergeWith(this);
			return s;
		}

		/// <summary>Copies every attribute set on source into this style.</summary>
		public void MergeWith(CellStyle source)
		{
			if (source == null)
				return;
			if (source._backColor.HasValue)
				_backColor = source._backColor;
			if (source._foreColor.HasValue)
				_foreColor = source._foreColor;
			if (source._font != null)
				_font = source._font;
			if (source._format != null)
				_format = source._format;
			if (source._textAlign.HasValue)
				_textAlign = source._textAlign;
			if (source._wordWrap.HasValue)
				_wordWrap = source._wordWrap;
			if (source._dataType != null)
				_dataType = source._dataType;
			if (source._comboList != null)
				_comboList = source._comboList;
			_border.MergeWith(source._border);
			Changed();
		}

		/// <summary>Returns a copy of this style that has every attribute resolved. The copy belongs
		/// to no grid, so changing it while a cell is painted does not repaint the grid.</summary>
		internal CellStyle Resolve()
		{
			CellStyle s = new CellStyle(_name, null);
			s._backColor = BackColor;
			s._foreColor = ForeColor;
			s._font = Font;
			s._format = Format;
			s._textAlign = TextAlign;
			s._wordWrap = WordWrap;
			s._dataType = DataType;
			s._comboList = ComboList;
			s._border.Color = _border.Color;
			s._border.Width = _border.Width;
			s._border.Style = _border.Style;
			s._border.Direction = _border.Direction;
			return s;
		}

		internal void Changed()
		{
			if (Owner != null && Owner.Grid != null)
				Owner.Grid.Invalidate();
		}

		/// <summary>Formats a value as this style shows it.</summary>
		internal string FormatValue(object value)
		{
			// Format is passed straight to IFormattable.ToString, so named formats such as
			// "Currency" or "Yes/No" are not mapped here, as they are in C1FlexGrid; any format
			// string that throws FormatException falls back to the value's default text.
			if (value == null || value is DBNull)
				return string.Empty;
			string fmt = Format;
			IFormattable f = value as IFormattable;
			if (f != null)
			{
				try
				{
					return f.ToString(string.IsNullOrEmpty(fmt) ? null : fmt, CultureInfo.CurrentCulture);
				}
				catch (FormatException)
				{
					return f.ToString(null, CultureInfo.CurrentCulture);
				}
			}
			return value.ToString();
		}

		/// <summary>
		/// Draws a cell: the background filled with BackColor, the border lines on the right and
		/// bottom edge, and the text and image aligned by TextAlign.
		/// </summary>
		public void Render(Graphics g, Rectangle rc, string text, Image img, DrawCellFlags flags)
		{
			if (g == null || rc.Width <= 0 || rc.Height <= 0)
				return;
			if ((flags & DrawCellFlags.Background) != 0)
			{
				Color back = BackColor;
				if (back.A > 0)
				{
					using (SolidBrush b = new SolidBrush(back))
						g.FillRectangle(b, rc);
				}
			}
			if ((flags & DrawCellFlags.Border) != 0)
				_border.Draw(g, rc);
			if ((flags & DrawCellFlags.Content) != 0)
				RenderContent(g, rc, text, img);
		}

		private void RenderContent(Graphics g, Rectangle rc, string text, Image img)
		{
			Rectangle inner = Rectangle.Inflate(rc, -2, -1);
			TextAlignEnum align = TextAlign;
			if (img != null)
			{
				int iy = inner.Y + (inner.Height - img.Height) / 2;
				g.DrawImage(img, new Rectangle(inner.X, iy, img.Width, img.Height));
				inner.X += img.Width + 2;
				inner.Width -= img.Width + 2;
			}
			if (string.IsNullOrEmpty(text) || inner.Width <= 0)
				return;
			TextFormatFlags tf = TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsClipping;
			tf |= WordWrap ? TextFormatFlags.WordBreak : (TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
			switch (align)
			{
				case TextAlignEnum.CenterTop:
				case TextAlignEnum.CenterCenter:
				case TextAlignEnum.CenterBottom:
					tf |= TextFormatFlags.HorizontalCenter;
					break;
				case TextAlignEnum.RightTop:
				case TextAlignEnum.RightCenter:
				case TextAlignEnum.RightBottom:
					tf |= TextFormatFlags.Right;
					break;
			}
			switch (align)
			{
				case TextAlignEnum.LeftTop:
				case TextAlignEnum.CenterTop:
				case TextAlignEnum.RightTop:
				case TextAlignEnum.GeneralTop:
					tf |= TextFormatFlags.Top;
					break;
				case TextAlignEnum.LeftBottom:
				case TextAlignEnum.CenterBottom:
				case TextAlignEnum.RightBottom:
				case TextAlignEnum.GeneralBottom:
					tf |= TextFormatFlags.Bottom;
					break;
				default:
					tf |= TextFormatFlags.VerticalCenter;
					break;
			}
			TextRenderer.DrawText(g, text, Font, inner, ForeColor, tf);
		}

		/// <summary>Size the text needs in this style.</summary>
		internal Size Measure(Graphics g, string text, int maxWidth)
		{
			if (string.IsNullOrEmpty(text))
				return new Size(0, Font.Height);
			TextFormatFlags tf = TextFormatFlags.NoPrefix;
			if (WordWrap && maxWidth > 0)
				return TextRenderer.MeasureText(g, text, Font, new Size(maxWidth, int.MaxValue), tf | TextFormatFlags.WordBreak);
			return TextRenderer.MeasureText(g, text, Font, Size.Empty, tf | TextFormatFlags.SingleLine);
		}

		/// <summary>Horizontal alignment for the General setting: numbers right, the rest left.</summary>
		internal static TextAlignEnum ResolveGeneral(TextAlignEnum align, object value)
		{
			bool numeric = value is double || value is float || value is decimal || value is int || value is long
				|| value is short || value is byte || value is uint || value is ulong || value is ushort || value is DateTime;
			switch (align)
			{
				case TextAlignEnum.GeneralTop:
					return numeric ? TextAlignEnum.RightTop : TextAlignEnum.LeftTop;
				case TextAlignEnum.GeneralCenter:
					return numeric ? TextAlignEnum.RightCenter : TextAlignEnum.LeftCenter;
				case TextAlignEnum.GeneralBottom:
					return numeric ? TextAlignEnum.RightBottom : TextAlignEnum.LeftBottom;
				default:
					return align;
			}
		}
	}

	/// <summary>The grid lines of a style: colour, width and style of the right and bottom edge.</summary>
	public class CellBorder
	{
		private readonly CellStyle _style;
		private readonly CellBorder _parent;
		private Color? _color;
		private int? _width;
		private BorderStyleEnum? _borderStyle;
		private BorderDirEnum? _direction;

		internal CellBorder(CellStyle style, CellBorder parent)
		{
			_style = style;
			_parent = parent;
		}

		public Color Color
		{
			get { return _color ?? (_parent != null ? _parent.Color : SystemColors.ControlDark); }
			set
			{
				_color = value;
				_style.Changed();
			}
		}

		public int Width
		{
			get { return _width ?? (_parent != null ? _parent.Width : 1); }
			set
			{
				_width = value;
				_style.Changed();
			}
		}

		public BorderStyleEnum Style
		{
			get { return _borderStyle ?? (_parent != null ? _parent.Style : BorderStyleEnum.Flat); }
			set
			{
				_borderStyle = value;
				_style.Changed();
			}
		}

		public BorderDirEnum Direction
		{
			get { return _direction ?? (_parent != null ? _parent.Direction : BorderDirEnum.Both); }
			set
			{
				_direction = value;
				_style.Changed();
			}
		}

		internal void MergeWith(CellBorder source)
		{
			if (source._color.HasValue)
				_color = source._color;
			if (source._width.HasValue)
				_width = source._width;
			if (source._borderStyle.HasValue)
				_borderStyle = source._borderStyle;
			if (source._direction.HasValue)
				_direction = source._direction;
		}

		internal void Draw(Graphics g, Rectangle rc)
		{
			// Only None and Dotted change how this stub draws a border; Raised, Inset, Groove,
			// Double and the other BorderStyleEnum values all come out as plain solid lines,
			// unlike C1FlexGrid, which draws them with their own 3D or doubled look.
			if (Style == BorderStyleEnum.None || Width <= 0 || Color.A == 0)
				return;
			using (Pen pen = new Pen(Color, 1))
			{
				if (Style == BorderStyleEnum.Dotted)
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				for (int i = 0; i < Width; i++)
				{
					if (Direction != BorderDirEnum.Horizontal)
						g.DrawLine(pen, rc.Right - 1 - i, rc.Top, rc.Right - 1 - i, rc.Bottom - 1);
					if (Direction != BorderDirEnum.Vertical)
						g.DrawLine(pen, rc.Left, rc.Bottom - 1 - i, rc.Right - 1, rc.Bottom - 1 - i);
				}
			}
		}
	}

	/// <summary>The grid's styles: the built-in ones by property, custom ones by name.</summary>
	public class CellStyleCollection : IEnumerable
	{
		private readonly Dictionary<string, CellStyle> _byName = new Dictionary<string, CellStyle>(StringComparer.OrdinalIgnoreCase);
		private readonly List<CellStyle> _list = new List<CellStyle>();
		internal readonly C1FlexGridBase Grid;

		internal CellStyleCollection(C1FlexGridBase grid)
		{
			Grid = grid;
			CellStyle normal = AddInternal("Normal", null);
			normal.BackColor = SystemColors.Window;
			normal.ForeColor = SystemColors.WindowText;
			normal.Border.Color = SystemColors.ControlDark;
			CellStyle alternate = AddInternal("Alternate", normal);
			CellStyle fix = AddInternal("Fixed", normal);
			fix.BackColor = SystemColors.Control;
			fix.ForeColor = SystemColors.ControlText;
			fix.TextAlign = TextAlignEnum.LeftCenter;
			CellStyle highlight = AddInternal("Highlight", normal);
			highlight.BackColor = SystemColors.Highlight;
			highlight.ForeColor = SystemColors.HighlightText;
			AddInternal("Focus", normal);
			AddInternal("Editor", normal);
			CellStyle search = AddInternal("Search", normal);
			search.BackColor = SystemColors.Highlight;
			search.ForeColor = SystemColors.HighlightText;
			CellStyle frozen = AddInternal("Frozen", normal);
			frozen.BackColor = SystemColors.Info;
			AddInternal("NewRow", normal);
			CellStyle empty = AddInternal("EmptyArea", normal);
			empty.BackColor = SystemColors.AppWorkspace;
			empty.Border.Style = BorderStyleEnum.None;
			CellStyle selCol = AddInternal("SelectedColumnHeader", fix);
			selCol.BackColor = ControlPaint.Dark(SystemColors.Control, 0.05f);
			CellStyle selRow = AddInternal("SelectedRowHeader", fix);
			selRow.BackColor = ControlPaint.Dark(SystemColors.Control, 0.05f);
			AddInternal("GrandTotal", normal);
			AddInternal("Subtotal0", normal);
			AddInternal("FilterEditor", normal);
			AddInternal("Extraction", normal);
		}

		private CellStyle AddInternal(string name, CellStyle parent)
		{
			CellStyle s = new CellStyle(name, parent);
			s.Owner = this;
			_byName[name] = s;
			_list.Add(s);
			return s;
		}

		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>The style with this name, or null.</summary>
		public CellStyle this[string name]
		{
			get
			{
				CellStyle s;
				_byName.TryGetValue(name ?? string.Empty, out s);
				return s;
			}
		}

		public CellStyle this[CellStyleEnum style]
		{
			get { return this[style.ToString()]; }
		}

		public CellStyle this[int index]
		{
			get { return _list[index]; }
		}

		/// <summary>Adds a style based on Normal; an existing style of that name is returned as it is.</summary>
		public CellStyle Add(string name)
		{
			return Add(name, Normal);
		}

		public CellStyle Add(string name, CellStyle basedOn)
		{
			CellStyle s = this[name];
			if (s != null)
				return s;
			return AddInternal(name, basedOn ?? Normal);
		}

		public CellStyle Add(string name, CellStyleEnum basedOn)
		{
			return Add(name, this[basedOn]);
		}

		public bool Contains(string name)
		{
			return _byName.ContainsKey(name ?? string.Empty);
		}

		public void Remove(string name)
		{
			CellStyle s = this[name];
			if (s == null)
				return;
			_byName.Remove(name);
			_list.Remove(s);
		}

		public CellStyle Normal
		{
			get { return this["Normal"]; }
		}

		public CellStyle Alternate
		{
			get { return this["Alternate"]; }
		}

		public CellStyle Fixed
		{
			get { return this["Fixed"]; }
		}

		public CellStyle Highlight
		{
			get { return this["Highlight"]; }
		}

		public CellStyle Focus
		{
			get { return this["Focus"]; }
		}

		public CellStyle Editor
		{
			get { return this["Editor"]; }
		}

		public CellStyle Search
		{
			get { return this["Search"]; }
		}

		public CellStyle Frozen
		{
			get { return this["Frozen"]; }
		}

		public CellStyle NewRow
		{
			get { return this["NewRow"]; }
		}

		public CellStyle EmptyArea
		{
			get { return this["EmptyArea"]; }
		}

		public CellStyle SelectedColumnHeader
		{
			get { return this["SelectedColumnHeader"]; }
		}

		public CellStyle SelectedRowHeader
		{
			get { return this["SelectedRowHeader"]; }
		}

		public CellStyle FilterEditor
		{
			get { return this["FilterEditor"]; }
		}

		public CellStyle Extraction
		{
			get { return this["Extraction"]; }
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}

	/// <summary>The small images the grid draws: check boxes, sort arrows, tree buttons.</summary>
	public class GridGlyphs
	{
		private readonly Dictionary<GlyphEnum, Image> _custom = new Dictionary<GlyphEnum, Image>();
		private readonly Dictionary<GlyphEnum, Image> _default = new Dictionary<GlyphEnum, Image>();

		internal GridGlyphs()
		{
		}

		/// <summary>The image for the glyph; setting null restores the built-in one.</summary>
		public Image this[GlyphEnum glyph]
		{
			get
			{
				Image img;
				if (_custom.TryGetValue(glyph, out img) && img != null)
					return img;
				if (!_default.TryGetValue(glyph, out img))
				{
					img = CreateDefault(glyph);
					_default[glyph] = img;
				}
				return img;
			}
			set
			{
				if (value == null)
					_custom.Remove(glyph);
				else
					_custom[glyph] = value;
			}
		}

		private static Image CreateDefault(GlyphEnum glyph)
		{
			Bitmap bmp = new Bitmap(13, 13);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.Transparent);
				switch (glyph)
				{
					case GlyphEnum.Checked:
					case GlyphEnum.Unchecked:
					case GlyphEnum.Grayed:
						g.FillRectangle(glyph == GlyphEnum.Grayed ? SystemBrushes.Control : SystemBrushes.Window, 0, 0, 12, 12);
						g.DrawRectangle(SystemPens.ControlDarkDark, 0, 0, 12, 12);
						if (glyph != GlyphEnum.Unchecked)
						{
							using (Pen p = new Pen(glyph == GlyphEnum.Grayed ? SystemColors.GrayText : SystemColors.WindowText, 2))
								g.DrawLines(p, new Point[] { new Point(3, 6), new Point(5, 9), new Point(10, 3) });
						}
						break;
					case GlyphEnum.Collapsed:
					case GlyphEnum.Expanded:
						g.FillRectangle(SystemBrushes.Window, 2, 2, 8, 8);
						g.DrawRectangle(SystemPens.ControlDark, 2, 2, 8, 8);
						g.DrawLine(SystemPens.WindowText, 4, 6, 8, 6);
						if (glyph == GlyphEnum.Collapsed)
							g.DrawLine(SystemPens.WindowText, 6, 4, 6, 8);
						break;
					case GlyphEnum.Ascending:
						g.FillPolygon(SystemBrushes.ControlDarkDark, new Point[] { new Point(2, 9), new Point(10, 9), new Point(6, 3) });
						break;
					case GlyphEnum.Descending:
						g.FillPolygon(SystemBrushes.ControlDarkDark, new Point[] { new Point(2, 4), new Point(10, 4), new Point(6, 10) });
						break;
					case GlyphEnum.ErrorInfo:
						g.FillEllipse(Brushes.Red, 1, 1, 11, 11);
						g.DrawString("!", SystemFonts.DefaultFont, Brushes.White, 3, -1);
						break;
					default:
						g.FillPolygon(SystemBrushes.ControlDarkDark, new Point[] { new Point(4, 2), new Point(9, 6), new Point(4, 10) });
						break;
				}
			}
			return bmp;
		}
	}
}
