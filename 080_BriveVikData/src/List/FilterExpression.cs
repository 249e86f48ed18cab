/*
 * Abstract filter condition on one named column, with a comparison value that subclasses test in
 * Evaluate. The column name and value round-trip as XML attributes.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Reflection;
using BriveVik.Common.IO;
using BriveVik.Common.Xml;

namespace BriveVik.Data.List
{
	public abstract class FilterExpression : IXmlSerializable
	{
		#region Properties
		protected string m_ColumnName;

		public string ColumnName
		{
			get { return m_ColumnName;  }
			set { m_ColumnName = value; }
		}

		protected string m_sValue;
		protected double m_dValue;

		public string Value
		{
			get { return m_sValue; }
			// Keeps both the text and a parsed double: "3.5" stores 3.5, while "abc" or null
			// leaves NaN. Parsing uses the current culture.
			set 
			{
				m_sValue = value; 
				if (!Double.TryParse( m_sValue, out m_dValue ))
				{
					m_dValue = Double.NaN;
				}
			}
		}
		#endregion

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Assigning through the properties also recomputes the parsed double.
		/// </summary>
		public virtual void ReadXml( XmlReader reader )
		{
			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
			ColumnName = rh.GetAttribute( "ColumnName" );
			Value = rh.GetAttribute( "Value" );
			rh.ReadElements(null);
		}
		public virtual void WriteXml( XmlWriter writer )
		{
			LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
			wh.WriteAttributeString( "ColumnName", ColumnName );
			wh.WriteAttributeString( "Value", Value );
		}

		public abstract bool Evaluate( object obj1 );
	}
}
