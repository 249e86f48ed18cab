using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
	/// <summary>
	/// Helper class to represent a grid row in a <see cref="Grid"/>.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay( "Height={Height}, Visible={Visible}, VerticalAlign={VerticalAlign}, Type={GetType()}" )]
	public class GridRow : IXmlSerializable
	{
		#region Constants

		/// <summary>Dumme Konstante</summary>
		public const int SPANALL = int.MaxValue;

		#endregion
		#region Members

		/// <summary>The index.</summary>
		protected internal int  m_nIndex = -1;

		/// <summary>The parent grid.</summary>
		protected internal Grid m_grid;

		/// <summary>The preferred automatic height.</summary>
		private float m_fPreferredHeight = 1;

		/// <summary>The minimum automatic height.</summary>
		private float m_fMinimumHeight;

		/// <summary>The padding below (this is added to PreferredSize to get a suitable height).</summary>
		protected internal float m_fPaddingBelow;

		/// <summary>The actual height as calculated by the grid.</summary>
		protected internal float m_fHeight;

		/// <summary>The effective visibility.</summary>
		private bool m_bVisible = true;

		/// <summary>The vertical alignment.</summary>
		private GridCellAlignment m_vAlign;

		#endregion
		#region Properties

		/// <summary>The row index.</summary>
		public int Index { get { return m_nIndex; } }

		/// <summary>The parent grid.</summary>
		public Grid Grid { get { return m_grid; } }

		/// <summary>The preferred automatic height.</summary>
		public float PreferredHeight 
		{ 
			get { return m_fPreferredHeight; }
			set { m_fPreferredHeight = value; }
		}

		/// <summary>The minimum automatic height.</summary>
		public float MinimumHeight 
		{ 
			get { return m_fMinimumHeight; }
			set { m_fMinimumHeight = value; }
		}

		/// <summary>The padding below (this is added to PreferredSize to get a suitable height).</summary>
		public float PaddingBelow 
		{ 
			get { return m_fPaddingBelow; }
			set { m_fPaddingBelow = value; }
		}

		/// <summary>The actual height as calculated by the grid.</summary>
		public float Height { get { return m_fHeight; } }

		/// <summary>The effective visibility.</summary>
		public bool Visible
		{
			get { return m_bVisible; }
			set { m_bVisible = value; }
		}

		/// <summary>The vertical alignment.</summary>
		public GridCellAlignment VerticalAlign
		{
			get { return m_vAlign; }
			set { m_vAlign = value; }
		}

		#endregion
		#region IXmlSerializable Member

		/// <summary>Returns no schema.</summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>Reads the row from xml.</summary>
		public void ReadXml( XmlReader reader )
		{
			LTXmlReaderHelper rdr = new LTXmlReaderHelper( reader );

			m_nIndex           = rdr.GetAttribute( "Index", m_nIndex            );
			m_fPreferredHeight = rdr.GetAttribute( "PreferredHeight", m_fPreferredHeight  );
			m_fMinimumHeight   = rdr.GetAttribute( "MinimumHeight", m_fMinimumHeight    );
			m_fPaddingBelow    = rdr.GetAttribute( "PaddingBelow", m_fPaddingBelow     );
			// The calculated height is restored as saved; it is not recomputed here.
			m_fHeight          = rdr.GetAttribute( "Height", m_fHeight           );
			m_bVisible         = rdr.GetAttribute( "Visible", m_bVisible          );
			// Align is read with no fallback, unlike the other attributes.
			m_vAlign           = rdr.GetEnumValue<GridCellAlignment>( "Align" );
			
			rdr.ReadElements( null );
		}

		/// <summary>Writes the row to xml.</summary>
		public void WriteXml( XmlWriter writer )
		{
			LTXmlWriterHelper wtr = new LTXmlWriterHelper( writer );

			wtr.WriteAttributeString( "Index", m_nIndex );
			wtr.WriteAttributeString( "PreferredHeight", m_fPreferredHeight );
			wtr.WriteAttributeString( "MinimumHeight", m_fMinimumHeight );
			wtr.WriteAttributeString( "PaddingBelow", m_fPaddingBelow );
			wtr.WriteAttributeString( "Height", m_fHeight );
			wtr.WriteAttributeString( "Visible", m_bVisible );
			wtr.WriteEnumValue<GridCellAlignment>( "Align", m_vAlign );
			
			wtr.WriteBaseClass( null );
		}
		#endregion
	}
}
