/*
 * Joins the data sources of a left and a right child view item into one JoinedDataSource. The data
 * source is created in the constructor through an overridable factory. Key column names, join mode
 * and null handling are stored on it directly. GetDataSource fetches the children's data sources
 * while neither side is attached, and generates the joined columns only once. Each generated
 * column is tagged with the name of the source item it comes from, and the key columns are renamed
 * with an "L." or "R." prefix. FindSourceItemForColumn uses those joined columns to route a column
 * lookup back to the child that supplies it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Data.Common.Specialized;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;

namespace BriveVik.Data.Common.Views
{
	public class JoinViewItem : ViewItem
	{
		IViewItem? m_LeftChild;
		IViewItem? m_RightChild;
		protected bool m_Initialized = false;
		
		/// <summary>
		/// CreateJoinedDataSource is virtual and is called here, so an override runs before any
		/// derived constructor body and cannot use fields that body sets.
		/// </summary>
		public JoinViewItem()
		{
			DataSource = CreateJoinedDataSource();
		}
		
		public JoinViewItem(IViewItem leftChild, IViewItem rightChild)
			: this()
		{
			LeftChild = leftChild;
			RightChild = rightChild;
		}

		/// <summary>
		/// The one index type is used for both sides.
		/// </summary>
		public JoinViewItem(IViewItem leftChild, IViewItem rightChild, Type indexType)
			: this(leftChild, rightChild, indexType, indexType)
		{
		}

		public JoinViewItem(IViewItem leftChild, IViewItem rightChild, Type leftIndexType, Type rightIndexType)
			: this(leftChild, rightChild)
		{
			LeftIndexType = leftIndexType;
			RightIndexType = rightIndexType;
		}

		public IViewItem? LeftChild
		{
			get { return m_LeftChild; }
			// Assigning the same child does nothing. Assigning null clears the old child's Parent
			// and View. A non-null child takes this item's View and this item as its Parent.
			set 
			{ 
				if (m_LeftChild==value)
				{
					return;
				}
				if (m_LeftChild!=null && value==null)
				{
					m_LeftChild.Parent = null;
					m_LeftChild.View = null;
					m_LeftChild = null;
				}
				if (value!=null)
				{
					m_LeftChild = value;
					m_LeftChild.View = View;
					m_LeftChild.Parent = this;
				}
			}
		}
		
		public IViewItem? RightChild
		{
			get { return m_RightChild; }
			set 
			{ 
				if (m_RightChild==value)
				{
					return;
				}
				if (m_RightChild!=null && value==null)
				{
					m_RightChild.Parent = null;
					m_RightChild.View = null;
					m_RightChild = null;
				}
				if (value!=null)
				{
					m_RightChild = value;
					m_RightChild.View = View;
					m_RightChild.Parent = this;
				}
			}
		}

		protected JoinedDataSource DataSource { get; set; }

		public string? LeftKeyColumnName
		{
			get { return DataSource.LeftKeyColumnName; }
			set { DataSource.LeftKeyColumnName = value; }
		}
		
		public string? RightKeyColumnName
		{
			get { return DataSource.RightKeyColumnName; }
			set { DataSource.RightKeyColumnName = value; }
		}

		/// <summary>
		/// With LeftKeyColumnName "Id" this gives "L.Id", the name the left key column receives in
		/// GetDataSource.
		/// </summary>
		public string OuterLeftKeyColumnName
		{
			get { return "L." + DataSource.LeftKeyColumnName; }
		}

		public string OuterRightKeyColumnName
		{
			get { return "R." + DataSource.RightKeyColumnName; }
		}
		
		public JoinMode JoinMode
		{
			get { return DataSource.JoinMode; }
			set { DataSource.JoinMode = value; }
		}

		public JoinDBNullHandling DBNullHandling
		{
			get { return DataSource.DBNullHandling; }
			set { DataSource.DBNullHandling = value; }
		}
	
		public Type? LeftIndexType { get; set; } = null;
		public Type? RightIndexType { get; set; } = null;

		protected virtual JoinedDataSource CreateJoinedDataSource()
		{
			return new JoinedDataSource();
		}


		public override IEnumerable<IViewItem> Children
		{
			get
			{
				if (LeftChild != null)
					yield return LeftChild;
				if (RightChild != null)
					yield return RightChild;
			}
		}

		/// <summary>
		/// Clears both inner sources so the next GetDataSource fetches them again from the
		/// children. m_Initialized is left unchanged, so the columns are not generated again.
		/// </summary>
		public override void Reset()
		{
			DataSource.LeftInnerDataSource = null;
			DataSource.RightInnerDataSource = null;
			base.Reset();
		}

		public override object GetDataSource()
		{
			// The children are queried only while neither inner source is attached, and the view's
			// caption and index types are copied onto the data source at the same time.
			if (DataSource.LeftInnerDataSource == null && DataSource.RightInnerDataSource == null)
			{
				DataSource.Caption = View.Caption;
				DataSource.LeftIndexType = LeftIndexType;
				DataSource.RightIndexType = RightIndexType;
				if (LeftChild != null)
				{
					DataSource.LeftInnerDataSource = LeftChild.GetDataSource();
					TraceHelper.Assert(DataSource.LeftInnerDataSource != null, false);
				}
				if (RightChild != null)
				{
					DataSource.RightInnerDataSource = RightChild.GetDataSource();
					TraceHelper.Assert(DataSource.RightInnerDataSource != null, false);
				}
			}
			if (!m_Initialized)
			{
				m_Initialized = true;
				DataSource.AutoGenerateColumns();
				foreach (JoinedColumn column in DataSource.Columns)
				{
					#region foreach
					if (column.Source == JoinedColumnSource.Left)
					{
						// A child that is itself a SourceItem gives its own name. Otherwise the
						// tag is copied from the inner column, so it carries through nested joins.
						if (LeftChild is SourceItem asLeftChild)
						{
							column.ExtendedProperties["SourceItemName"] = asLeftChild.Name;
						}
						else if(column.InnerColumn!=null)
						{
							column.ExtendedProperties["SourceItemName"] = column.InnerColumn.ExtendedProperties["SourceItemName"];
						}

						if (column.InnerColumnName == LeftKeyColumnName)
						{
							column.Name = OuterLeftKeyColumnName;
						}
					}
					#endregion
					if (column.Source == JoinedColumnSource.Right)
					{
						#region if
						if (RightChild is SourceItem asRightChild)
						{
							column.ExtendedProperties["SourceItemName"] = asRightChild.Name;
						}
						else if (column.InnerColumn != null)
						{
							column.ExtendedProperties["SourceItemName"] = column.InnerColumn.ExtendedProperties["SourceItemName"];
						}

						if (column.InnerColumnName == RightKeyColumnName)
						{
							column.Name = OuterRightKeyColumnName;
						}
						#endregion
					}
				}
			}
			return DataSource;
		}

		/// <summary>
		/// Finds the joined column and asks the child on its side using the inner column's name. It
		/// returns null for an unknown column or one without an inner column.
		/// </summary>
		public override SourceItem? FindSourceItemForColumn(string columnName)
		{
			IDataSource? joinedDataSource = GetIDataSource();
			if (joinedDataSource != null)
			{
				if (((IColumnCollection)joinedDataSource).Columns.Contains(columnName))
				{
					JoinedColumn c = (JoinedColumn)((IColumnCollection)joinedDataSource).Columns[columnName];
					if (c.InnerColumn == null)
					{
						return null;
					}
					if (c.Source == JoinedColumnSource.Left)
					{
						return LeftChild.FindSourceItemForColumn(c.InnerColumn.Name);
					}
					else
					{
						return RightChild.FindSourceItemForColumn(c.InnerColumn.Name);
					}

				}
			}
			return null;
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper readHelper = new LTXmlReaderHelper(reader);
			LeftIndexType = readHelper.GetAttribute("LeftIndexType", LeftIndexType);
			RightIndexType = readHelper.GetAttribute("RightIndexType", RightIndexType);
			// A single IndexType attribute, when present, overrides both per-side index types.
			Type? indexType = readHelper.GetAttribute("IndexType", (Type?)null);
			if (indexType != null)
			{
				LeftIndexType = indexType;
				RightIndexType = indexType;
			}
			
			readHelper.AddCustomHandler("DataSource", DataSource.ReadXml);
			readHelper.ReadElements(base.ReadXml);
			LeftChild = (IViewItem)readHelper.Read("LeftChild", (IXmlSerializable)LeftChild);
			RightChild = (IViewItem)readHelper.Read("RightChild", (IXmlSerializable)RightChild);
			// Marks the item as initialized so that columns loaded with the DataSource element are
			// not replaced by AutoGenerateColumns.
			m_Initialized = true;
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper writeHelper = new LTXmlWriterHelper(writer);
			// Only the per-side index types are written, and reading them back restores both
			// sides.
			writeHelper.WriteAttributeString("LeftIndexType", LeftIndexType);
			writeHelper.WriteAttributeString("RightIndexType", RightIndexType);
			writeHelper.WriteBaseClass(base.WriteXml);
			writeHelper.Write("DataSource", DataSource, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
			writeHelper.Write("LeftChild", (IXmlSerializable)LeftChild);
			writeHelper.Write("RightChild", (IXmlSerializable)RightChild);
		}

		/// <summary>
		/// Children are cleared through their setters, which detach them by setting their Parent
		/// and View to null.
		/// </summary>
		public override void Dispose()
		{
			if (DataSource != null)
			{
				DataSource.Dispose();
			}
			DataSource = null;
			base.Dispose();
			LeftChild = null;
			RightChild = null;
			LeftIndexType = null;
			RightIndexType = null;

		}
	}
}
