/*
 * Resolves a reference column's foreign data from an aggregation structure of the same document
 * whose name equals ForeignTableName. The foreign key is always the "Key" column, and matching
 * uses FilterColumnExists. FindForeignDataSource reaches the document through the data source's
 * data manager. It picks either the structure or its base layer, depending on UseBaseStructure,
 * and wraps that in a fresh LogicalLayerDataSource. AvailableForeignValueColumns lists that
 * source's property names, and UseBaseStructure is stored as an XML attribute next to the base
 * content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common.Columns.Reference;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.Aggregation.Data.CalculatedData
{
	/// <summary>
	/// Spaltentyp, beinhaltet Informationen über einer Karten-Grundlage (Distrikt-Struktur, Postleitzahl-Struktur etc...)
	/// </summary>
	public class GeographicStructureReferenceColumn : ReferenceColumn
	{
		/// <summary>
		/// Konstruktor der <see cref="GeographicStructureReferenceColumn"/> Klasse.
		/// 
		/// </summary>
		public GeographicStructureReferenceColumn() : base()
		{
			InitData();
		}
		
		/// <summary>
		/// Konstruktor der <see cref="GeographicStructureReferenceColumn"/> Klasse.
		/// 
		/// </summary>
		public GeographicStructureReferenceColumn(string columnCaption) : base(columnCaption)
		{
			InitData();
		}

		/// <summary>
		/// Both constructors call this, so the key column name and match type are the same
		/// whichever base constructor ran.
		/// </summary>
		private void InitData()
		{
			ForeignKeyColumnName = "Key";
			MatchType = ReferenceMatchType.FilterColumnExists;
		}

		public bool UseBaseStructure { get; set; }

		/// <summary>
		/// Returns null if the data source has no data manager, if no structure name matches, or if
		/// the chosen layer is null. Only the first structure with a matching name is used.
		/// </summary>
		protected override IBindingList FindForeignDataSource()
		{
			if(!(DataSource is IDataManagerProperty))
			{
				return null;
			}
			BriveVik.Easymap.App.Doc.EMDocument doc = ((IDataManagerProperty)DataSource).DataManager.Document;

			var astManager = doc.GetAggregationStructureManager();

			// Finde in diesem Dokument eine Struktur mit dem gleichen Namen
			foreach(var comp in astManager.Strukturen)
			{
				if(object.Equals(comp.Name, ForeignTableName))
				{
					IGeographicStructure geoStructure = null;
					// When this is true and the matching structure has no base layer, the method
					// returns null and does not look at later structures with the same name.
					if(UseBaseStructure)
					{
						geoStructure = comp.BaseLayer;
					}
					else
					{
						geoStructure = comp;
					}
					if(geoStructure == null)
					{
						return null;
					}
					DataSourceBase ds = new LogicalLayerDataSource(geoStructure, true);
					ds.AutoGenerateColumns();
					return ds;
				}
			}
			return null;
		}

		public IEnumerable<string> AvailableForeignValueColumns
		{
			get
			{
				try
				{
					var ds = FindForeignDataSource() as System.ComponentModel.ITypedList;
					if(ds == null)
					{
						return new string[] { };
					}

					return ds.GetItemProperties(null).Cast<PropertyDescriptor>().Select(pd => pd.Name);
				}
				catch
				{
					return new string[] { };
				}
			}
		}

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			helper.WriteAttributeString("UseBaseStructure", UseBaseStructure);

			helper.WriteBaseClass(base.WriteXml);
		}
		
		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			// The current value is the default, so a missing attribute keeps what was set before
			// loading.
			UseBaseStructure = helper.GetAttribute("UseBaseStructure", UseBaseStructure);
			
			helper.ReadElements(base.ReadXml);
		}
	}
}
