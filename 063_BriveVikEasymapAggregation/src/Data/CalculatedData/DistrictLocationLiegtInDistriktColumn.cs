using System;
using System.Linq;
using BriveVik.Common.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA;

using Exception = System.Exception;
using BriveVik.Data.Common.Columns;

namespace BriveVik.Easymap.Aggregation.Data.CalculatedData
{
	/// <summary>
	/// Berechnete Spalte, die mit «True» und «False» angibt, ob ein Standort in einem Distrikt liegt.
	/// </summary>
	public class DistrictLocationLiegtInDistriktColumn : CalculatedColumn
	{	
		private string m_fromCol;
		internal System.ComponentModel.PropertyDescriptor m_fromColPd;
		
		private string m_toCol;
		internal System.ComponentModel.PropertyDescriptor m_toColPd;
		
		/// <summary>
		/// Konstruktor der <see cref="DistrictLocationLiegtInDistriktColumn"/> Klasse.
		/// 
		/// </summary>
		public DistrictLocationLiegtInDistriktColumn() : this("Liegt in Distrikt")
		{
		}
		
		/// <summary>
		/// Konstruktor der <see cref="DistrictLocationLiegtInDistriktColumn"/> Klasse.
		/// 
		/// </summary>
		/// <param name="caption">Überschrift</param>
		public DistrictLocationLiegtInDistriktColumn(string caption) : base(null, caption, typeof(bool))
		{
			Init();
		}

		private void Init()
		{
			ReadOnly = true;
		}
		
		protected override BriveVik.Data.Common.Columns.CalculatedColumn.CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
		{
			return new DistrictLocationBelongsToColumnPropertyDescriptor(this);
		}
		
		/// <summary>
		/// Der Name der Indexspalte in der Datenquelle
		/// </summary>
		public string FromColumnName
		{
			get
			{
				return m_fromCol;
			}
			set
			{
				m_fromCol = value;
				m_fromColPd = null;
			}
		}
		
		/// <summary>
		/// Der Descriptor der Indexspalte in der Datenquelle
		/// </summary>
		internal System.ComponentModel.PropertyDescriptor FromColumnDescriptor
		{
			get
			{
				// The descriptor is looked up lazily and cached; setting the column name clears
				// the cache so the next read looks it up again.
				if(m_fromColPd == null && DataSource != null && DataSource.Columns[m_fromCol] != null)
				{
					m_fromColPd = DataSource.Columns[m_fromCol].PropertyDescriptor;
				}
				return m_fromColPd;
			}
		}
		
		/// <summary>
		/// Der Name der Spalte, wo der interne Verweisschlüssel im Provider enthalten ist
		/// </summary>
		public string ToColumnName
		{
			get
			{
				return m_toCol;
			}
			set
			{
				m_toCol = value;
				m_toColPd = null;
			}
		}
		
		/// <summary>
		/// Der Descriptor des Verweisschlüssels
		/// </summary>
		internal System.ComponentModel.PropertyDescriptor ToColumnDescriptor
		{
			get
			{
				if(m_toColPd == null && DataSource != null && DataSource.Columns[m_toCol] != null)
				{
					m_toColPd = DataSource.Columns[m_toCol].PropertyDescriptor;
				}
				return m_toColPd;
			}
		}
		
		/// <summary>
		/// Daten der Spalte sollen geladen werden
		/// </summary>
		/// <param name="reader">Leser</param>
		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader as System.Xml.XmlReader);

			FromColumnName = readerHelper.GetAttribute("FromColumnName", FromColumnName);
			ToColumnName = readerHelper.GetAttribute("ToColumnName", ToColumnName);
			
			readerHelper.ReadElements(base.ReadXml);
		}
		
		/// <summary>
		/// Daten der Spalte sollen gespeichert werden
		/// </summary>
		/// <param name="writer">Speicherer</param>
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer as System.Xml.XmlWriter);
			writerHelper.WriteAttributeString("FromColumnName", FromColumnName);
			writerHelper.WriteAttributeString("ToColumnName", ToColumnName);
			
			base.WriteXml(writer as System.Xml.XmlWriter);
		}

		/// <summary>
		/// Property-Deskriptor
		/// </summary>
		private class DistrictLocationBelongsToColumnPropertyDescriptor : CalculatedColumnPropertyDescriptor
		{
			public DistrictLocationBelongsToColumnPropertyDescriptor(CalculatedColumn col) : base(col, typeof(bool))
			{
			}
			
			/// <summary>
			/// Aggregationsstruktur
			/// </summary>
			AggregationStructure Struktur
			{
				get
				{
					if(Column == null)
					{
						return null;
					}

					IStructureBound idb = Column.DataSource as IStructureBound;
					if(idb != null)
					{
						return idb.Struktur;
					}
					return null;
				}
			}
			/// <summary>
			/// Liegt in Distrikt-Spalte
			/// </summary>
			DistrictLocationLiegtInDistriktColumn LIColumn
			{
				get
				{
					return Column as DistrictLocationLiegtInDistriktColumn;
				}
			}

			// Die Spalte wird nur berechnet, nicht geschrieben.
			protected override void SetCalculatedValue(object row, object value)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Returns DBNull when the column, structure, base layer, either key column or either
			/// element is missing, and false when the location has no shape.
			/// </summary>
			protected override object GetCalculatedValue(object row)
			{
				DistrictLocationLiegtInDistriktColumn column = LIColumn;
				if(column == null)
				{
					return DBNull.Value;
				}
				AggregationStructure ast = Struktur;
				if(ast == null || ast.BaseLayer == null)
				{
					return DBNull.Value;
				}
				if(column.FromColumnDescriptor == null)
				{
					return DBNull.Value;
				}
				if(column.ToColumnDescriptor == null)
				{
					return DBNull.Value;
				}

				object districtKey = column.ToColumnDescriptor.GetValue(row);
				object locationKey = column.FromColumnDescriptor.GetValue(row);
				
				// The district is looked up by the to-key in the structure, the location by the
				// from-key in the base layer.
				ILayerElement districtElement = ast.Elements[districtKey];
				if(districtElement == null)
				{
					return DBNull.Value;
				}
				ILayerElement locationElement = ast.BaseLayer.Elements[locationKey];
				if(locationElement == null)
				{
					return DBNull.Value;
				}

				// The shape is disposed after the test; a location element that does not have a
				// polygon shape throws on the cast.
				using(PolyPolygonF poly = ((IPolygonBound)locationElement).Shape)
				{
					if(poly == null || poly.IsEmpty)
					{
						return false;
					}
					IGeoCoordinate pt = ast.Loc_GetLocation(districtKey);
					// The district's location point is projected with the base layer's settings
					// before the containment test; a district without a location gives false.
					return pt != null && poly.Contains(pt.ToPoint(ast.BaseLayer.ProjectionSettings));
				}
			}
		}
	}
}
