using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
	/// <summary>
	/// Helper class to represent a grid column in a <see cref="Grid"/>.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay( "Width={Width}, Visible={Visible}, HorizontalAlign={HorizontalAlign}, Type={GetType()}" )]
	public class GridColumn : IXmlSerializable
	{
		#region Constants

		/// <summary>Dumme Konstante</summary>
		public const int SPANALL = int.MaxValue;

		#endregion
		#region Members

		/// <summary>The index.</summary>
		protected internal int   m_nIndex;

		/// <summary>The parent grid.</summary>
		protected internal Grid  m_grid;

		/// <summary>The preferred automatic width.</summary>
		private float m_fPreferredWidth = 1;

		/// <summary>The minimum automatic width.</summary>
		private float m_fMinimumWidth = 1;

		/// <summary>The padding to right (this is added to the PreferredWidth).</summary>
		private float m_fPaddingRight;

		/// <summary>The actual width as calculated by the grid.</summary>
		protected internal float m_fWidth;

		/// <summary>The effective visibility.</summary>
		private bool m_bVisible = true;

		/// <summary>The horizontal alignment.</summary>
		private GridCellAlignment m_hAlign;

		#endregion
		#region Properties

		/// <summary>The column index.</summary>
		public int Index { get { return m_nIndex; } }

		/// <summary>The parent grid.</summary>
		public Grid Grid { get { return m_grid; } }

		/// <summary>The preferred automatic width.</summary>
		public float PreferredWidth 
		{ 
			get { return m_fPreferredWidth; }
			set { m_fPreferredWidth = value; }
		}

		/// <summary>The minimum automatic width.</summary>
		public float MinimumWidth 
		{ 
			get { return m_fMinimumWidth; }
			set { m_fMinimumWidth = value; }
		}

		/// <summary>The padding to right (this is added to the PreferredWidth).</summary>
		public float PaddingRight 
		{ 
			get { return m_fPaddingRight; }
			set { m_fPaddingRight = value; }
		}
		
		/// <summary>The actual width as calculated by the grid.</summary>
		public float Width { get { return m_fWidth; } }

		/// <summary>The effective visibility.</summary>
		public bool Visible
		{
			get { return m_bVisible; }
			set { m_bVisible = value; }
		}

		/// <summary>The horizontal alignment.</summary>
		public GridCellAlignment HorizontalAlign 
		{
			get { return m_hAlign; }
			set { m_hAlign = value; }
		}

		#endregion
		#region IXmlSerializable Member

		/// <summary>Returns no schema.</summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>Reads the column from xml.</summary>
		public void ReadXml( XmlReader reader )
		{
			LTXmlReaderHelper rdr = new LTXmlReaderHelper( reader );

			m_nIndex          = rdr.GetAttribute( "Index", m_nIndex          );
			m_fPreferredWidth = rdr.GetAttribute( "PreferredWidth", m_fPreferredWidth );
			m_fMinimumWidth   = rdr.GetAttribute( "MinimumWidth", m_fMinimumWidth   );
			m_fPaddingRight   = rdr.GetAttribute( "PaddingRight", m_fPaddingRight   );
			// The calculated width is restored as saved; it is not recomputed here.
			m_fWidth          = rdr.GetAttribute( "Width", m_fWidth          );
			m_bVisible        = rdr.GetAttribute( "Visible", m_bVisible        );
			// Align is read with no fallback, unlike the other attributes.
			m_hAlign          = rdr.GetEnumValue<GridCellAlignment>( "Align" );
			
			rdr.ReadElements( null );
		}

		/// <summary>Writes the column to xml.</summary>
		public void WriteXml( XmlWriter writer )
		{
			LTXmlWriterHelper wtr = new LTXmlWriterHelper( writer );

			wtr.WriteAttributeString( "Index", m_nIndex );
			wtr.WriteAttributeString( "PreferredWidth", m_fPreferredWidth );
			wtr.WriteAttributeString( "MinimumWidth", m_fMinimumWidth );
			wtr.WriteAttributeString( "PaddingRight", m_fPaddingRight );
			wtr.WriteAttributeString( "Width", m_fWidth );
			wtr.WriteAttributeString( "Visible", m_bVisible );
			wtr.WriteEnumValue<GridCellAlignment>( "Align", m_hAlign );
			
			wtr.WriteBaseClass( null );
		}

		#endregion
	}
}
