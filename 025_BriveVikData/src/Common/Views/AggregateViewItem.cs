/*
 * Builds an aggregated view over a single inner view item, with one output column per stored
 * column definition. ResultColumnDefinition records which inner column feeds an output column, its
 * group-by mode, an optional custom column class and an optional caption. GetDataSource creates
 * the AggregatedDataSource lazily, attaches the inner item's data source to it and turns each
 * definition into an AggregatedColumn. FindSourceItemForColumn reverses the column renaming so a
 * lookup can reach the inner item. The data source name is saved to XML and restored before the
 * data source exists, then applied when it is created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Data.Common.Specialized;
using System.ComponentModel.Design;
using BriveVik.Common.List;
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;

namespace BriveVik.Data.Common.Views
{
	public class AggregateViewItem : ViewItem
	{
		/// <summary>
		/// Describes one output column, saved as XML attributes.
		/// </summary>
		public class ResultColumnDefinition : IXmlSerializable
		{
			public string BaseColumnName;
			public GroupByMode GroupByMode;
			public string CustomColumnType = null;
			public string ExplicitCaption;

			public ResultColumnDefinition() { }
			public ResultColumnDefinition(string baseColumnName, GroupByMode groupByMode)
			{
				BaseColumnName = baseColumnName;
				GroupByMode = groupByMode;
			}

			public XmlSchema? GetSchema()
			{
				return null;
			}

			/// <summary>
			/// Each attribute is read with the current field value as the fallback, so a missing
			/// attribute leaves that field unchanged.
			/// </summary>
			public void ReadXml(XmlReader reader)
			{
				LTXmlReaderHelper readHelper = new LTXmlReaderHelper(reader);

				BaseColumnName = readHelper.GetAttribute("BaseColumnName", BaseColumnName);
				GroupByMode = readHelper.GetEnumValue<GroupByMode>("GroupByMode", GroupByMode);
				CustomColumnType = readHelper.GetAttribute("CustomColumnType", CustomColumnType);
				ExplicitCaption = readHelper.GetAttribute("ExplicitCaption", ExplicitCaption);

				readHelper.ReadElements();
			}

			/// <summary>
			/// CustomColumnType is written only when set and ExplicitCaption only when non-empty,
			/// which matches the read side keeping its defaults for absent attributes.
			/// </summary>
			public void WriteXml(XmlWriter writer)
			{
				LTXmlWriterHelper writeHelper = new LTXmlWriterHelper(writer);

				writeHelper.WriteAttributeString("BaseColumnName", BaseColumnName);
				writeHelper.WriteEnumValue<GroupByMode>("GroupByMode", GroupByMode);
				if (CustomColumnType != null)
				{
					writeHelper.WriteAttributeString("CustomColumnType", CustomColumnType);
				}
				if (!string.IsNullOrEmpty(ExplicitCaption))
				{
					writeHelper.WriteAttributeString("ExplicitCaption", ExplicitCaption);
				}
				writeHelper.WriteBaseClass(null);
			}

		}

		public AggregateViewItem()
		{
		}

		public AggregateViewItem(IViewItem innerItem)
		{
			this.InnerItem = innerItem;
		}

		/// <summary>
		/// Static counter shared by every instance, used to number automatic data source names.
		/// </summary>
		private static int s_cnt = 0;

		public IViewItem InnerItem { get; set; }
		public SerializableList<ResultColumnDefinition> m_groupByModes = new SerializableList<ResultColumnDefinition>();
		public List<ResultColumnDefinition> GroupByModes { get { return m_groupByModes; } }

		public override IEnumerable<IViewItem> Children
		{
			get
			{
				yield return InnerItem;
			}
		}

		public string CustomAggregatedViewDataSourceType { get; set; } = null;

		AggregatedDataSource? m_dsCreated = null;
		string? m_dsSerializedName = null;

		/// <summary>
		/// Uses the plain AggregatedDataSource unless CustomAggregatedViewDataSourceType names a
		/// type, which must resolve through Type.GetType and derive from AggregatedDataSource. A
		/// name read from XML replaces the new object's name. The final name is then stored back in
		/// m_dsSerializedName, so a later re-creation keeps that name.
		/// </summary>
		void CreateAggregatedViewDataSource()
		{
			if (CustomAggregatedViewDataSourceType == null)
			{
				m_dsCreated = new AggregatedDataSource();
			}
			else
			{
				Type? type = Type.GetType(CustomAggregatedViewDataSourceType);
				if (type == null) throw new Exception("13879409785");
				m_dsCreated = Activator.CreateInstance(type) as AggregatedDataSource;
				if (m_dsCreated == null) throw new Exception("13879409786");
			}
			if (m_dsCreated != null && m_dsSerializedName != null)
			{
				m_dsCreated.Name = m_dsSerializedName;
			}
			if (m_dsCreated != null)
			{
				m_dsSerializedName = m_dsCreated.Name;
			}
		}

		public override void Reset()
		{
			base.Reset();
			if (m_dsCreated != null && m_dsCreated != null)
			{
				m_dsCreated.SetDataSource(null);
			}
		}

		/// <summary>
		/// A custom column type is constructed with the arguments (data source, inner descriptor,
		/// group-by mode). The name starts as the base column name and takes numeric suffixes until
		/// it is unused. For example, if "Amount" and "Amount_1" already exist, the column becomes
		/// "Amount_2".
		/// </summary>
		AggregatedColumn CreateColumn(ResultColumnDefinition rcd, PropertyDescriptor? pdInner)
		{
			if (pdInner == null) throw new ArgumentNullException();
			AggregatedColumn? rslt = null;

			if (rcd.CustomColumnType == null)
			{
				rslt = new AggregatedColumn(pdInner, rcd.GroupByMode);
				rslt.DataSource = m_dsCreated;
				rslt.ReadOnly = true;
			}
			else
			{
				Type? typeColumn = Type.GetType(rcd.CustomColumnType);
				rslt = (AggregatedColumn)(Activator.CreateInstance(typeColumn, m_dsCreated, pdInner, rcd.GroupByMode));
			}
			rslt.InnerColumnName = rcd.BaseColumnName;

			string strNewColumnName = rcd.BaseColumnName;
			for (int i = 1; m_dsCreated.Columns[strNewColumnName] != null; i++)
			{
				strNewColumnName = rcd.BaseColumnName + "_" + i;
			}
			rslt.Name = strNewColumnName;

			if (!string.IsNullOrEmpty(rcd.ExplicitCaption))
			{
				rslt.Caption = rcd.ExplicitCaption;
			}

			AggregatedDataSource.ApplyColumnSettings(rslt);

			return rslt;
		}

		/// <summary>
		/// Once the data source has an inner data source, it is returned as built. Otherwise its
		/// columns are cleared and rebuilt from GroupByModes.
		/// </summary>
		public override object GetDataSource()
		{
			if (m_dsCreated == null)
			{
				CreateAggregatedViewDataSource();
			}

			if (m_dsCreated.InnerDataSource != null)
				return m_dsCreated;

			// Get Column Info from inner DataSource
			var dsInner = InnerItem.GetDataSource();
			var itlInner = BriveVik.Data.List.ListHelper.GetTypedList(dsInner);
			if (itlInner == null)
			{
				throw new InvalidOperationException("dsInner==null");
			}

			m_dsCreated.Columns.Clear();

			m_dsCreated.SetDataSource(InnerItem.GetIDataSource());

			// A definition whose base column has no property descriptor in the inner list is
			// skipped, so no output column is created for it.
			foreach (ResultColumnDefinition rcd in GroupByModes)
			{
				PropertyDescriptor? pdInner = itlInner.GetPropertyDescriptor(rcd.BaseColumnName);
				if (pdInner != null)
				{
					AggregatedColumn typedNewCol = CreateColumn(rcd, pdInner);
					m_dsCreated.Columns.Add(typedNewCol);
				}
			}

			return m_dsCreated;
		}

		/// <summary>
		/// Replays the duplicate-name suffixing over GroupByModes in order. Three definitions on
		/// "Amount" give "Amount", "Amount_1" and "Amount_2". A matching name is resolved through
		/// the inner item using the base column name.
		/// </summary>
		public override SourceItem? FindSourceItemForColumn(string columnName)
		{
			string baseColumnName = columnName;
			Dictionary<string, int> nameDictionary = new Dictionary<string, int>();
			foreach (ResultColumnDefinition rcd in GroupByModes)
			{
				string newColumnName = rcd.BaseColumnName;
				{
					if (nameDictionary.TryGetValue(newColumnName, out int index))
					{
						newColumnName += "_" + index;
						index++;
					}
					else
					{
						index = 1;
					}
					nameDictionary[rcd.BaseColumnName] = index;
				}
				if (columnName == newColumnName)
				{
					return InnerItem.FindSourceItemForColumn(rcd.BaseColumnName);
				}
			}
			return null;
		}

		/// <summary>
		/// Each call advances the shared counter, giving names such as
		/// "AggregateViewItem_AutoName_1" and then "_2".
		/// </summary>
		static string GetDefaultDatasourceName()
		{
			return string.Format("AggregateViewItem_AutoName_{0}", ++s_cnt);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper readHelper = new LTXmlReaderHelper(reader);

			// no need to create m_dsCreated
			// GetDataSource() will create it if needed, so we just 
			// remember the name here.
			m_dsSerializedName = readHelper.GetAttribute("DataSourceName", GetDefaultDatasourceName());

			// The handler is registered before ReadElements so that ColumnProperties elements fill
			// the definition list, while other elements go to the base class.
			readHelper.AddCustomHandler("ColumnProperties", m_groupByModes.ReadXml);

			JoinViewItem typedJoinChild = new JoinViewItem();
			readHelper.ReadElements(base.ReadXml);
			InnerItem = (IViewItem)readHelper.Read("InnerItem", (IXmlSerializable)InnerItem);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper writeHelper = new LTXmlWriterHelper(writer);

			// The data source name is written once it has been created or read; on reading, a missing
			// name gets an automatic one.
			if (m_dsCreated != null)
			{
				writeHelper.WriteAttributeString("DataSourceName", m_dsCreated.Name);
			}
			else if (m_dsSerializedName != null)
			{
				writeHelper.WriteAttributeString("DataSourceName", m_dsSerializedName);
			}

			writeHelper.WriteBaseClass(base.WriteXml);
			writeHelper.Write("InnerItem", (IXmlSerializable)InnerItem);
			writeHelper.Write("ColumnProperties", m_groupByModes, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
		}
	}
}
