using System;
using System.Linq;

using BriveVik.Common.Xml;
using BriveVik.Common.Logging;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Data.Common.Columns.Reference;
using BriveVik.Data.Providers;
using BriveVik.Maps.Aggregation.Physical.Data;
using System.Xml;
using BriveVik.Data.Common;
using System.Collections.Generic;
using BriveVik.Easymap.App.CalculatedData;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common.Columns;
using BriveVik.Maps.Providers;

using Exception = System.Exception;

namespace BriveVik.Easymap.Aggregation.Data.CalculatedData
{
	/// <summary>
	/// Verweisspalte auf Metadaten der Aggregate (Name, Farbe, Lage, Gewichtung)
	/// </summary>
	public class AggregateMetadataReferenceColumn : EMReferenceColumn
	{
		/// <summary>
		/// Dieser Konstruktor hat keine Parameter.
		/// </summary>
		public AggregateMetadataReferenceColumn()
		{
			MatchType = ReferenceMatchType.FilterColumnExists;
		}
		
		/// <summary>
		/// Dieser Konstruktor benoetigt die Überschrift der Spalte und die Art des Attributs.
		/// </summary>
		/// <param name="columnCaption">Überschrift der Spalte</param>
		/// <param name="mdt">Art des Attributs</param>
		public AggregateMetadataReferenceColumn(string columnCaption, MetadataTypes mdt) : base (columnCaption)
		{
			MetadataType = mdt;
			MatchType = ReferenceMatchType.FilterColumnExists;
		}
		
		public enum MetadataTypes
		{
			Name,
			Farbe,
			LocLatLon,
			Gewichtung
		}
		
		/// <summary>
		/// Diese Eigenschaft gibt den Attributtyp an und bestimmt dadurch welche Daten durch diese Spalte erzeugt werden (Geometrie, Name, etc).
		/// </summary>
		public MetadataTypes MetadataType
		{
			get;
			set;
		}

		/// <summary>
		/// Schlüsselspalten, bei denen das Setzen von DBNull bereits fehlgeschlagen ist
		/// </summary>
		Dictionary<PropertyDescriptor, bool> m_failedSetDbNull = new Dictionary<PropertyDescriptor, bool>();
		protected override ColumnPropertyDescriptor CreatePropertyDescriptor()
		{
			return new AggregateMetadataReferenceColumnPropertyDescriptor(this, RowType);
		}
		public class AggregateMetadataReferenceColumnPropertyDescriptor : ReferenceColumnPropertyDescriptor
		{
			public AggregateMetadataReferenceColumnPropertyDescriptor(AggregateMetadataReferenceColumn column, Type rowType) : base(column, rowType)
			{
			}
			protected override void SetCalculatedValue(object row, object value)
			{
				object dbId = GetCalculatedValue(row);
				base.SetCalculatedValue(row, value);
			}
			protected override object  GetCalculatedValue(object component)
			{
				// Missing rows are appended only when the column is writable.
				return GetValue(component, !Column.ReadOnly);
			}
			private object GetValueByBaseLogic(object component)
			{
				// The base logic is forced to record mismatches in m_CurrentError, and the
				// previous setting is restored even if it throws. Restoring it resets this
				// descriptor, which clears m_CurrentError, so the error is kept across it.
				bool previousMismatchSetting = Column.SetErrorIfMismatch;
				try
				{
					Column.SetErrorIfMismatch = true;
					return base.GetCalculatedValue(component);
				}
				finally
				{
					string error = m_CurrentError;
					Column.SetErrorIfMismatch = previousMismatchSetting;
					m_CurrentError = error;
				}
			}
			private object GetValue(object component, bool bAllowAppend)
			{
				object ret = GetValueByBaseLogic(component);
				
				if(m_CurrentError == null) //Kein Fehler
				{
					return ret;
				}

				AggregateMetadataReferenceColumn referenceColumn = (AggregateMetadataReferenceColumn)Column;
				
				var localOid = GetLocalKeyPropertyDescriptor(Column.DataSource);
				object dbId = localOid.GetValue(component);
			
				// When the key has no matching row, a row is appended for it and the lookup
				// repeated once.
				if(bAllowAppend && referenceColumn.AppendData(dbId))
				{
					ret = GetValueByBaseLogic(component);
				}

				if(m_CurrentError == null) //Kein Fehler
				{
					return ret;
				}
				
				// If the key still does not match, a placeholder is returned: the error fill
				// colour as an HTML colour text for colour columns, otherwise the error aggregate
				// name.
				if(referenceColumn.MetadataType == MetadataTypes.Farbe)
				{
					Brush brush = AggregationStructure.GetErrorAggregateFill(dbId);
					Color color = CommonBrush.GetRepresentativeColor(brush);
					return ColorTranslator.ToHtml(color);
				}
				else
				{
					return AggregationStructure.GetErrorAggregateName(null, dbId);
				}
			}
		}

		/// <summary>
		/// Fügt einen neuen Datensatz in der Quelle hinzu, gibt true zurück falls erfolgreich.
		/// </summary>
		/// <param name="key">Schlüsselwert</param>
		/// <returns>Bool</returns>
		internal bool AppendData(object key)
		{
			if(ForeignDataSource == null || !ForeignDataSource.AllowNew)
			{
				return false;
			}
			
			// Setzen der Werte
			System.ComponentModel.ITypedList typedList = (System.ComponentModel.ITypedList)ForeignDataSource;
			System.ComponentModel.PropertyDescriptorCollection pdc = typedList.GetItemProperties(null);
			System.ComponentModel.PropertyDescriptor foreignKeyDescriptor = pdc[ForeignKeyColumnName];
			// A missing or read-only key column cannot take the key, so no row is kept.
			if(foreignKeyDescriptor == null || foreignKeyDescriptor.IsReadOnly)
			{
				return false;
			}

			if(key is DBNull && m_failedSetDbNull.Keys.Contains(foreignKeyDescriptor))
			{
				return false;
			}
			
			// Neuen Datenbank-Eintrag erstellen
			var newRow = ForeignDataSource.AddNew() as DataSourceRowBase;
			if(newRow == null)
			{
				return false;
			}
			ICancelAddNew ifCancel = ForeignDataSource as ICancelAddNew;
			
			try
			{
				// The new row is committed only after the key is set; if setting fails the pending
				// row is cancelled so no keyless row remains.
				foreignKeyDescriptor.SetValue(newRow, key);
				if(ifCancel != null)
				{
					ifCancel.EndNew(newRow.RowIndex);
				}
				
				return true;
			}
			catch(Exception)
			{
				
				if(ifCancel != null)
				{
					ifCancel.CancelNew(newRow.RowIndex);
				}
				if(key is DBNull)
				{
					// Only DBNull failures are remembered; other keys are retried on the next
					// read.
					m_failedSetDbNull[foreignKeyDescriptor] = true;
				}
				return false;
			}
		}
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader);
			MetadataType = readerHelper.GetEnumValue<MetadataTypes>("MetadataType", MetadataType);
			readerHelper.ReadElements(base.ReadXml);
		}
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer);
			writerHelper.WriteAttributeString("MetadataType", MetadataType);
			writerHelper.WriteBaseClass(base.WriteXml);
		}
	}
}
