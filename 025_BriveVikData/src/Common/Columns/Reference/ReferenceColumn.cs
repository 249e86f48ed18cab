namespace BriveVik.Data.Common.Columns.Reference
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Xml;

	using BriveVik.Common.Xml;
	using BriveVik.Data.Aggregation;
	using BriveVik.Data.Common.Properties;

	/// <summary>
	/// Verweisspalte: takes for each row the value of another table (the foreign table). The row's
	/// value in <see cref="LocalKeyColumnName"/> is looked up in the foreign table's
	/// <see cref="ForeignKeyColumnName"/>; the values of <see cref="ForeignValueColumnName"/> of
	/// all matching rows are combined with <see cref="AggregationMode"/>. Where the foreign table
	/// comes from is up to the derived class (<see cref="FindForeignDataSource"/>).
	/// </summary>
	public abstract class ReferenceColumn : CalculatedColumn
	{
		/// <summary>
		/// Set while ReadXml assigns the properties: the setters then only store the value.
		/// </summary>
		protected bool m_InReadXml;

		private string m_ForeignTableName;
		private string m_LocalKeyColumnName;
		private string m_ForeignKeyColumnName;
		private string m_ForeignValueColumnName;
		private AggregationMode m_AggregationMode = AggregationMode.First;
		private ReferenceMatchType m_MatchType = ReferenceMatchType.Normal;
		private bool m_LookupDBNull;
		private bool m_SetErrorIfMismatch = true;
		private IBindingList m_ForeignDataSource;
		private bool m_ForeignDataSourceSearched;

		protected ReferenceColumn()
			: this((string)null)
		{
		}

		protected ReferenceColumn(string columnCaption)
			: base(columnCaption, typeof(object))
		{
		}

		protected ReferenceColumn(DataSourceBase dataSource)
			: this((string)null)
		{
			SetDataSourceCore(dataSource);
		}

		/// <summary>
		/// Name of the foreign table.
		/// </summary>
		public string ForeignTableName
		{
			get { return m_ForeignTableName; }
			set
			{
				if (m_ForeignTableName == value)
					return;
				m_ForeignTableName = value;
				InvalidateForeignDataSource();
			}
		}

		/// <summary>
		/// Column of this table holding the key.
		/// </summary>
		public string LocalKeyColumnName
		{
			get { return m_LocalKeyColumnName; }
			set
			{
				if (m_LocalKeyColumnName == value)
					return;
				m_LocalKeyColumnName = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Column of the foreign table the key is looked up in.
		/// </summary>
		public string ForeignKeyColumnName
		{
			get { return m_ForeignKeyColumnName; }
			set
			{
				if (m_ForeignKeyColumnName == value)
					return;
				m_ForeignKeyColumnName = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Column of the foreign table whose values are taken.
		/// </summary>
		public string ForeignValueColumnName
		{
			get { return m_ForeignValueColumnName; }
			set
			{
				if (m_ForeignValueColumnName == value)
					return;
				m_ForeignValueColumnName = value;
				Invalidate();
			}
		}

		/// <summary>
		/// How the values of several matching foreign rows are combined.
		/// </summary>
		public AggregationMode AggregationMode
		{
			get { return m_AggregationMode; }
			set
			{
				if (m_AggregationMode == value)
					return;
				m_AggregationMode = value;
				Invalidate();
			}
		}

		public ReferenceMatchType MatchType
		{
			get { return m_MatchType; }
			set
			{
				if (m_MatchType == value)
					return;
				m_MatchType = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Whether an empty (DBNull) key is looked up like any other key; otherwise it is an
		/// error.
		/// </summary>
		public bool LookupDBNull
		{
			get { return m_LookupDBNull; }
			set
			{
				if (m_LookupDBNull == value)
					return;
				m_LookupDBNull = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Whether a key without a foreign row is an error of the row; otherwise the value is
		/// empty (the aggregation of no values).
		/// </summary>
		public bool SetErrorIfMismatch
		{
			get { return m_SetErrorIfMismatch; }
			set
			{
				if (m_SetErrorIfMismatch == value)
					return;
				m_SetErrorIfMismatch = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The foreign table; searched once through <see cref="FindForeignDataSource"/> and kept
		/// until <see cref="ForeignTableName"/> changes or <see cref="InvalidateForeignDataSource"/>
		/// is called.
		/// </summary>
		public IBindingList ForeignDataSource
		{
			get
			{
				if (!m_ForeignDataSourceSearched)
				{
					m_ForeignDataSource = FindForeignDataSource();
					m_ForeignDataSourceSearched = m_ForeignDataSource != null;
				}
				return m_ForeignDataSource;
			}
		}

		/// <summary>
		/// Finds the foreign table, normally by <see cref="ForeignTableName"/>; null if there is
		/// none.
		/// </summary>
		protected abstract IBindingList FindForeignDataSource();

		/// <summary>
		/// Forgets the foreign table, so it is searched again on the next access.
		/// </summary>
		public void InvalidateForeignDataSource()
		{
			m_ForeignDataSource = null;
			m_ForeignDataSourceSearched = false;
			Invalidate();
		}

		/// <summary>
		/// Drops the cached values and column descriptors of the property descriptor.
		/// </summary>
		protected void Invalidate()
		{
			if (m_InReadXml)
				return;
			if (PropertyDescriptor is CalculatedColumnPropertyDescriptor)
				((CalculatedColumnPropertyDescriptor)PropertyDescriptor).Reset();
		}

		protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
		{
			return new ReferenceColumnPropertyDescriptor(this, RowType);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
			m_InReadXml = true;
			try
			{
				ForeignTableName = xml.GetAttribute("ForeignTableName", ForeignTableName);
				LocalKeyColumnName = xml.GetAttribute("LocalKeyColumnName", LocalKeyColumnName);
				ForeignKeyColumnName = xml.GetAttribute("ForeignKeyColumnName", ForeignKeyColumnName);
				ForeignValueColumnName = xml.GetAttribute("ForeignValueColumnName", ForeignValueColumnName);
				AggregationMode = xml.GetEnumValue("AggregationMode", AggregationMode);
				MatchType = xml.GetEnumValue("MatchType", MatchType);
				LookupDBNull = xml.GetAttribute("LookupDBNull", LookupDBNull);
				SetErrorIfMismatch = xml.GetAttribute("SetErrorIfMismatch", SetErrorIfMismatch);
			}
			finally
			{
				m_InReadXml = false;
			}
			InvalidateForeignDataSource();
			base.ReadXml(reader);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
			xml.WriteAttributeString("ForeignTableName", ForeignTableName);
			xml.WriteAttributeString("LocalKeyColumnName", LocalKeyColumnName);
			xml.WriteAttributeString("ForeignKeyColumnName", ForeignKeyColumnName);
			xml.WriteAttributeString("ForeignValueColumnName", ForeignValueColumnName);
			xml.WriteEnumValue("AggregationMode", AggregationMode);
			xml.WriteEnumValue("MatchType", MatchType);
			xml.WriteAttributeString("LookupDBNull", LookupDBNull);
			xml.WriteAttributeString("SetErrorIfMismatch", SetErrorIfMismatch);
			base.WriteXml(writer);
		}
	}
}
