using System;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
	/// <summary>
	/// Helper class to encapsulate the content (usually windowless components) of <see cref="Grid"/>, as well
	/// as some additional display options, such as Span and alignment.
	/// </summary>
	[DebuggerDisplay( "RowIndex={RowIndex}, ColumnIndex={ColumnIndex}, RowSpan={RowSpan}, ColSpan={ColSpan}, Content={Content}, Type={GetType()}" )]
	public class GridCell : IXmlSerializable
	{
		#region Constants

		/// <summary>The default row span.</summary>
		public const int DefaultRowSpan = 1;

		/// <summary>The default colum span.</summary>
		public const int DefaultColSpan = 1;

		/// <summary>The default horizontal alignment.</summary>
		public const GridCellAlignment DefaultHorizontalAlign = GridCellAlignment.Auto;

		/// <summary>The default vertical alignment.</summary>
		public const GridCellAlignment DefaultVerticalAlign = GridCellAlignment.Auto;

		#endregion
		#region Members

		/// <summary>The cell row.</summary>
		protected internal int m_nRow;

		/// <summary>The cell column.</summary>
		protected internal int m_nColumn;

		/// <summary>The calculated bounds</summary>
		protected internal RectangleF m_bounds = RectangleF.Empty;

		/// <summary>The cell's row span.</summary>
		private int m_nRowSpan = DefaultRowSpan;

		/// <summary>The cell's column span.</summary>
		private int m_nColSpan = DefaultColSpan;

		/// <summary>The parent grid holding this cell.</summary>
		protected internal Grid m_grid;

		/// <summary>The cell's content. Normally, this could be any <see cref="WindowlessComponent"/>.</summary>
		private WindowlessComponent m_content;

		/// <summary>Temp. storage for the content component name (used by xml deserialization).</summary>
		protected internal string m_tmpContentName;

		/// <summary>The cell's horizontal alignment (Auto means to read from <see cref="GridColumn"/>).</summary>
		private GridCellAlignment m_hAlign = GridCellAlignment.Auto;

		/// <summary>The cell's vertical alignment (Auto means to read from <see cref="GridRow"/>).</summary>
		private GridCellAlignment m_vAlign = GridCellAlignment.Auto;

		#endregion
		#region Properties

		/// <summary>The cell's row.</summary>
		public int RowIndex { get { return m_nRow; } }

		/// <summary>The cell's column.</summary>
		public int ColumnIndex { get { return m_nColumn; } }

		/// <summary>The cell's <see cref="GridRow"/>.</summary>
		public GridRow Row { get { return m_grid.Rows[m_nRow]; } }

		/// <summary>The cell's <see cref="GridColumn"/>.</summary>
		public GridColumn Column { get { return m_grid.Columns[m_nColumn]; } }

		/// <summary>The <see cref="Grid"/> the cell belongs to.</summary>
		public Grid Grid { get { return m_grid; } }

		/// <summary>Gets the calculated bounds.</summary>
		/// <returns>The calculated bounds.</returns>
		public RectangleF GetBounds()
		{
			return m_bounds;
		}

		/// <summary>The cell's content, usually a <see cref="WindowlessComponent"/>.</summary>
		public WindowlessComponent Content 
		{ 
			get 
			{
				// ReSharper disable once ConditionIsAlwaysTrueOrFalse
				if ( m_content == null && m_tmpContentName != null && Grid != null ) 
				{
					// The name is resolved lazily because the grid's children may not exist yet
					// when ReadXml runs; once found, the name is dropped so the lookup happens
					// only once.
					m_content = Grid.Childs[ m_tmpContentName ] as WindowlessComponent;
					if ( m_content != null )
						m_tmpContentName = null;
				}

				return m_content;
			}
			set
			{ 
				m_content = value; 
				// Clearing the pending name keeps a later get from overwriting an explicitly set
				// content with a lookup by the old name.
				m_tmpContentName = null;
			}

		}

		/// <summary>The number of rows to span.</summary>
		[System.ComponentModel.DefaultValue( DefaultRowSpan )]
		public int RowSpan
		{
			get { return m_nRowSpan; }
			set { m_nRowSpan = value; }
		}

		/// <summary>The number of columns to span.</summary>
		[System.ComponentModel.DefaultValue( DefaultColSpan )]
		public int ColSpan
		{
			get { return m_nColSpan; }
			set { m_nColSpan = value; }
		}

		/// <summary>The cell's horizontal alignment (Auto means to read from <see cref="GridColumn"/>).</summary>
		[System.ComponentModel.DefaultValue( DefaultHorizontalAlign )]
		public GridCellAlignment HorizontalAlign
		{
			get { return m_hAlign; }
			set { m_hAlign = value; }
		}

		/// <summary>The cell's vertical alignment (Auto means to read from <see cref="GridRow"/>).</summary>
		[System.ComponentModel.DefaultValue( DefaultVerticalAlign )]
		public GridCellAlignment VerticalAlign
		{
			get { return m_vAlign; }
			set { m_vAlign = value; }
		}

		/// <summary>Reads the effictive horizontal alignment (cell or column).</summary>
		public GridCellAlignment EffectiveHorizontalAlign
		{
			get
			{
				if ( m_hAlign != GridCellAlignment.Auto )
					return m_hAlign;

				// Auto at cell level falls back to the column; the column value may itself be
				// Auto, which PerformAlign treats like Left.
				return Column.HorizontalAlign;
			}
		}

		/// <summary>Read the effictive vertical alignment (cell or column).</summary>
		public GridCellAlignment EffectiveVerticalAlign
		{
			get
			{
				if ( m_vAlign != GridCellAlignment.Auto )
					return m_vAlign;

				return Row.VerticalAlign;
			}
		}

		/// <summary>Gets the grid column's width.</summary>
		public float Width
		{
			get
			{
				float width = 0;

				for ( int i = 0; i < ColSpan; i++ )
				{
					// A ColSpan past the last column is clipped here, as in Height.
					if ( (ColumnIndex + i) >= Grid.Columns.Count )
						break;

					width += Grid.Columns[ ColumnIndex + i ].Width;

					// Padding is added only between spanned columns, not after the last one.
					// Example: two columns of width 10 and 20 with PaddingRight 2 give 10 + 2 + 20
					// = 32.
					if ( i < (ColSpan - 1) && (ColumnIndex + i + 1) < Grid.Columns.Count )
						width += Grid.Columns[ ColumnIndex + i ].PaddingRight;
				}

				return width;
			}
		}

		/// <summary>Gets the grid column height.</summary>
		public float Height
		{
			get
			{
				float height = 0;

				for ( int i = 0; i < RowSpan; i++ )
				{
					// A RowSpan past the last row, such as GridRow.SPANALL, is clipped here
					// instead of throwing.
					if ( (RowIndex + i) >= Grid.Rows.Count )
						break;

					height += Grid.Rows[ RowIndex + i ].Height;

					// As with Width, PaddingBelow counts only between spanned rows. Example: rows
					// 5 and 7 with padding 1 give 13.
					if ( i < (RowSpan - 1) && (RowIndex + i + 1) < Grid.Rows.Count )
						height += Grid.Rows[ RowIndex + i ].PaddingBelow;
				}

				return height;
			}
		}

		#endregion
		#region Methods

		/// <summary>Aligns the component according to the alignment settings, and resizes it horizontally or vertically, if Aligns are set to Fill.</summary>
		/// <param name="fptPivotZelle">The pivot point of the cell.</param>
		public void PerformAlign( PointF fptPivotZelle )
		{
			if ( Grid == null || Content == null )
			{
				return;
			}

			ParallelogramF fptCmpLoc = Content.Location;
			PointF        fptPivotCmp = PointF.Empty;

			float fCmpWidth = Width;

			// The pivot is the centre, so moving by half the size difference pushes the component
			// flush to an edge. Example: cell width 100, component width 60, pivot 50 gives a Left
			// pivot of 50 - 20 = 30.
			float fHdiffWidth = fCmpWidth - fptCmpLoc.Bounds.Width;

			switch ( EffectiveHorizontalAlign )
			{
				// Auto is handled like Left horizontally and like top vertically.
				case GridCellAlignment.Auto:
				case GridCellAlignment.Left:
					fptPivotCmp.X = fptPivotZelle.X - fHdiffWidth / 2;
					break;
				case GridCellAlignment.Center:
				case GridCellAlignment.Fill:
					fptPivotCmp.X = fptPivotZelle.X;
					break;
				case GridCellAlignment.Right:
					fptPivotCmp.X = fptPivotZelle.X + fHdiffWidth / 2;
					break;
			}

			float fRowHeight = Height;

			float fVDiffHeight = fRowHeight - fptCmpLoc.Bounds.Height;

			switch ( EffectiveVerticalAlign )
			{
				case GridCellAlignment.Auto:
				// On the vertical axis Left means top and Right means bottom; the enum is shared
				// by both axes.
				case GridCellAlignment.Left:
					fptPivotCmp.Y = fptPivotZelle.Y - fVDiffHeight / 2;
					break;
				case GridCellAlignment.Center:
				case GridCellAlignment.Fill:
					fptPivotCmp.Y = fptPivotZelle.Y;
					break;
				case GridCellAlignment.Right:
					fptPivotCmp.Y = fptPivotZelle.Y + fVDiffHeight / 2;
					break;
			}

			// Fill keeps the centre pivot from above and only stretches the size, so the filled
			// component covers the whole cell.
			if ( EffectiveHorizontalAlign == GridCellAlignment.Fill )
				fptCmpLoc.Width = Width;

			if ( EffectiveVerticalAlign == GridCellAlignment.Fill )
				fptCmpLoc.Height = Height;

			// The pivot is set after the resize so the final size is centred on the computed
			// point.
			fptCmpLoc.Pivot = fptPivotCmp;

			// Location is assigned back as a whole because the changes are made to the value read
			// from Content.Location.
			Content.Location = fptCmpLoc;
		}

		#endregion
		#region IXmlSerializable Member
		/// <summary>Returns no schema.</summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>Reads the cell from xml.</summary>
		public void ReadXml( XmlReader reader )
		{
			LTXmlReaderHelper rdr = new LTXmlReaderHelper( reader );

			m_nRow = rdr.GetAttribute( "Row", m_nRow );
			m_nColumn = rdr.GetAttribute( "Column", m_nColumn );
			// Spans are reset to defaults rather than kept, so a missing attribute means span 1.
			m_nRowSpan = rdr.GetAttribute( "RowSpan", DefaultRowSpan );
			m_nColSpan = rdr.GetAttribute( "ColSpan", DefaultColSpan );
			// Only the name is stored; Content resolves it against Grid.Childs on first access.
			m_tmpContentName = rdr.GetAttribute( "CmpName", m_tmpContentName );
			m_hAlign = rdr.GetEnumValue<GridCellAlignment>( "HAlign", DefaultHorizontalAlign );
			m_vAlign = rdr.GetEnumValue<GridCellAlignment>( "VAlign", DefaultVerticalAlign );
			
			rdr.ReadElements( null );
		}

		/// <summary>Writes the cell to xml.</summary>
		public void WriteXml( XmlWriter writer )
		{
			LTXmlWriterHelper wtr = new LTXmlWriterHelper( writer );

			wtr.WriteAttributeString( "Row", m_nRow );
			wtr.WriteAttributeString( "Column", m_nColumn );
			wtr.WriteAttributeString( "RowSpan", m_nRowSpan, DefaultRowSpan );
			wtr.WriteAttributeString( "ColSpan", m_nColSpan, DefaultColSpan );
			// The content is saved by name only, so it has to be present and named among the
			// grid's children for the read to restore it.
			string cmpName = Content != null ? Content.Name : m_tmpContentName;
			if ( cmpName != null )
				wtr.WriteAttributeString( "CmpName", cmpName );
			wtr.WriteEnumValue<GridCellAlignment>( "HAlign", m_hAlign, DefaultHorizontalAlign );
			wtr.WriteEnumValue<GridCellAlignment>( "VAlign", m_vAlign, DefaultVerticalAlign );
			
			wtr.WriteBaseClass( null );
		}

		#endregion
	}
}
