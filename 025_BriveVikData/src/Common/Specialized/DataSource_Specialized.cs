/*
 * Supplies two specialized columns for composite data sources. JoinedRowStateColumn gives a joined
 * row a row-state value by reading and writing the row-state columns of the left and right inner
 * lists. Its descriptor hands out one shared JoinedRowState whose CurrentRow is set on every
 * GetValue or SetValue call. UnionColumn maps a union column to a left inner column and, for rows
 * from the right list, to a right inner column named by RightInnerColumnName. Both classes look up
 * their inner columns lazily and cache them until Reset clears the cache.
 */
using System;
using System.Data;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Columns.RowState;
using System.ComponentModel;
using System.Xml;

namespace BriveVik.Data.Common.Specialized
{
	/// <summary>
	/// A hidden infrastructure column with no inner column or inner descriptor of its own; its
	/// values come only from the row-state columns of both inner lists.
	/// </summary>
	public class JoinedRowStateColumn : JoinedColumn
	{
		protected class JoinedRowStateColumnPropertyDescriptor : ColumnPropertyDescriptor
		{
			protected class JoinedRowState : RowState
			{
				protected JoinedRowStateColumnPropertyDescriptor _PropertyDescriptor;
				public JoinedRowState(JoinedRowStateColumnPropertyDescriptor pd)
				{
					_PropertyDescriptor = pd;
				}
				/// <summary>
				/// A side counts as False unless it has a column, a row and a RowState value, so a
				/// missing side can make the combined result differ from the side that is present.
				/// </summary>
				public override RowStateValue GetRowState(RowStateType state)
				{
					RowStateValue leftValue = RowStateValue.False(state);
					RowStateValue rightValue = RowStateValue.False(state);
					if(_PropertyDescriptor.RowStateColumn.LeftColumn != null)
					{
						var leftRow = _PropertyDescriptor.LeftRow(CurrentRow);
						if(leftRow != null)
						{
							var leftData = _PropertyDescriptor.RowStateColumn.LeftColumn.PropertyDescriptor.GetValue(leftRow);
							if(leftData is RowState)
							{
								leftValue = ((RowState)leftData).GetRowState(state);
							}
						}
					}
					if(_PropertyDescriptor.RowStateColumn.RightColumn != null)
					{
						var rightRow = _PropertyDescriptor.RightRow(CurrentRow);
						if(rightRow != null)
						{
							var rightData = _PropertyDescriptor.RowStateColumn.RightColumn.PropertyDescriptor.GetValue(rightRow);
							if(rightData is RowState)
							{
								rightValue = ((RowState)rightData).GetRowState(state);
							}
						}
					}
					// When the left and right values compare equal, the left value is returned;
					// any disagreement yields the Tri value for the requested state.
					if(!(leftValue != (TriState)rightValue))
						return leftValue;
					else
						return RowStateValue.Tri(state);
				}
				/// <summary>
				/// Writes the same value to each side that has a column, a row and a RowState
				/// value; sides without them are skipped with no error.
				/// </summary>
				public override void SetRowState(RowStateValue value)
				{
					if(_PropertyDescriptor.RowStateColumn.LeftColumn != null)
					{
						var leftRow = _PropertyDescriptor.LeftRow(CurrentRow);
						if(leftRow != null)
						{
							var leftData = _PropertyDescriptor.RowStateColumn.LeftColumn.PropertyDescriptor.GetValue(leftRow);
							if(leftData is RowState)
							{
								((RowState)leftData).SetRowState(value);
							}
						}
					}
					if(_PropertyDescriptor.RowStateColumn.RightColumn != null)
					{
						var rightRow = _PropertyDescriptor.RightRow(CurrentRow);
						if(rightRow != null)
						{
							var rightData = _PropertyDescriptor.RowStateColumn.RightColumn.PropertyDescriptor.GetValue(rightRow);
							if(rightData is RowState)
							{
								((RowState)rightData).SetRowState(value);
							}
						}
					}
				}
			}
			/// <summary>
			/// One instance serves every row, so an object returned earlier by GetValue follows
			/// whichever row was passed last.
			/// </summary>
			private JoinedRowState _RowState;
			public JoinedRowStateColumnPropertyDescriptor(JoinedRowStateColumn column)
				:base(column,typeof(RowState))
			{
				_RowState = new JoinedRowState(this);
			}
			/// <summary>
			/// Base behaviour of the descriptor works on the left inner row; a component that is
			/// not a JoinedDataRow gives null.
			/// </summary>
			protected override object GetBaseComponent(object component)
			{
				JoinedDataSource.JoinedDataRow jdr = base.GetBaseComponent(component) as JoinedDataSource.JoinedDataRow;
				if(jdr == null)
					return null;
				return jdr.LeftInnerRow;
			}
			protected Object LeftRow(object component)
			{
				JoinedDataSource.JoinedDataRow jdr = base.GetBaseComponent(component) as JoinedDataSource.JoinedDataRow;
				if(jdr == null)
					return null;
				return jdr.LeftInnerRow;
			}
			protected Object RightRow(object component)
			{
				JoinedDataSource.JoinedDataRow jdr = base.GetBaseComponent(component) as JoinedDataSource.JoinedDataRow;
				if(jdr == null)
					return null;
				return jdr.RightInnerRow;
			}
			public JoinedRowStateColumn RowStateColumn
			{
				get
				{
					return (JoinedRowStateColumn)base.Column;
				}
			}
			public override object GetValue(object component)
			{
				// CurrentRow must be set before the caller reads the state, because GetRowState
				// resolves the left and right rows from it.
				_RowState.CurrentRow = component;
				return _RowState;
			}
			public override void SetValue(object component, object value)
			{
				_RowState.CurrentRow = component;
				// The value must be a RowStateValue, or the cast throws.
				_RowState.SetRowState((RowStateValue)value);
			}
		}

		private Column _LeftColumn;
		private Column _RightColumn;
		
		public JoinedRowStateColumn()
		{
		}
		/// <summary>
		/// Uses the left source and sets the defaults, including the name that the inner lookups
		/// depend on.
		/// </summary>
		public JoinedRowStateColumn(DataSourceBase dataSource)
		{
			DataSource = dataSource;
			Source = JoinedColumnSource.Left;
			InitDefaults();
		}
		protected override void InitDefaults()
		{
			base.InitDefaults();
			HasIdentity = true;
			HasSettings = true;
			Hidden = true;
			Visible = false;
			ReadOnly = false;
			// The name matches the row-state column name of the inner lists, the same key that
			// LeftColumn and RightColumn use.
			Name = RowStateColumn.RowStateColumnName;
			Caption = Name;
		}
		public override bool IsInfrastructureColumn
		{
			get	{return true;}
		}
		protected internal override System.ComponentModel.PropertyDescriptor InnerPropertyDescriptor
		{
			get
			{
				return null;
			}
		}
		public override Column InnerColumn
		{
			get
			{
				return null;
			}
		}
		/// <summary>
		/// Cached after the first lookup; when the left list is null, the getter returns null
		/// without caching, so the lookup is tried again next time. DataSource must be a
		/// JoinedDataSource, or the cast throws.
		/// </summary>
		protected Column LeftColumn
		{
			get
			{
				if(_LeftColumn == null)
				{
					var ls = (IDataSource)((JoinedDataSource)DataSource).LeftInnerList;
					if(ls == null)
						return null;
					_LeftColumn = ls.Columns[RowStateColumn.RowStateColumnName];
				}
				return _LeftColumn;
			}
		}
		protected Column RightColumn
		{
			get
			{
				if(_RightColumn == null)
				{
					var ls = (IDataSource)((JoinedDataSource)DataSource).RightInnerList;
					if(ls == null)
						return null;
					_RightColumn = ls.Columns[RowStateColumn.RowStateColumnName];
				}
				return _RightColumn;
			}
		}
		/// <summary>
		/// Clears both cached inner columns so the next access finds them again in the current
		/// inner lists.
		/// </summary>
		protected internal override void Reset()
		{
			_RightColumn = null;
			_LeftColumn = null;
			base.Reset();
		}
		protected override ColumnPropertyDescriptor CreatePropertyDescriptor()
		{
			return new JoinedRowStateColumnPropertyDescriptor(this);
		}
	}

	/// <summary>
	/// Column of a union source; the same column reads the left inner column for left rows and the
	/// right inner column for right rows.
	/// </summary>
	public class UnionColumn : Column
	{
		public class UnionColumnPropertyDescriptor : ColumnPropertyDescriptor
		{
			protected PropertyDescriptor _RightBasePropertyDescriptor = null;
			protected internal UnionColumnPropertyDescriptor(UnionColumn column, Type rowType)
				:base(column, rowType)
			{
			}
			public UnionColumn Column
			{
				get
				{
					return (UnionColumn)base.Column;
				}
			}
			public override void Reset()
			{
				_RightBasePropertyDescriptor = null;
				base.Reset();
			}
			/// <summary>
			/// A null lookup is not kept, so the descriptor is requested again on the next call
			/// until it resolves.
			/// </summary>
			public virtual PropertyDescriptor GetRightBasePropertyDescriptor(object component)
			{
				if(_RightBasePropertyDescriptor == null)
					_RightBasePropertyDescriptor = this.Column?.RightInnerPropertyDescriptor;
				return _RightBasePropertyDescriptor;
			}
			/// <summary>
			/// Only a UnionDataRow whose Left is false uses the right descriptor; left rows and
			/// other components use the base lookup.
			/// </summary>
			public override PropertyDescriptor GetBasePropertyDescriptor(object component)
			{
				UnionDataSource.UnionDataRow udr = component as UnionDataSource.UnionDataRow;
				if(udr != null && !udr.Left)
					return GetRightBasePropertyDescriptor(component);
				return base.GetBasePropertyDescriptor(component);
			}
			public override string GetError(object component)
			{
				return base.GetError(component);
			}
			public override object GetValue(object component)
			{
				return base.GetValue(component);
			}
		}
	
		protected string  m_RightInnerColumnName;
		protected Column  m_RightInnerColumn;

		public UnionColumn()
		{
		}
		/// <summary>
		/// Copies name, caption, type and editors from the left column; the right inner column name
		/// still has to be set separately.
		/// </summary>
		public UnionColumn(Column firstInnerColumn)
			:this()
		{
			this.Name = firstInnerColumn.Name;
			this.Caption = firstInnerColumn.Caption;
			this.InnerColumnName = firstInnerColumn.Name;
			this.DataType = firstInnerColumn.DataType;
			this.TypeConverter = firstInnerColumn.TypeConverter;
			this.TypeEditor = firstInnerColumn.TypeEditor;
		}
		protected override void InitDefaults()
		{
			base.InitDefaults();
			this.HasIdentity = true;
			this.HasSettings = true;
		}
		
		public override Column InnerColumn
		{
			get
			{
				// Resolved by InnerColumnName in the left list and cached; a null list leaves it
				// unresolved.
				if(m_InnerColumn == null)
				{
					IDataSource list = (IDataSource)((UnionDataSource)DataSource).LeftInnerList;
					if(list != null)
						m_InnerColumn = list.Columns[InnerColumnName];
				}
				return m_InnerColumn;
			}
		}
		protected internal override PropertyDescriptor InnerPropertyDescriptor
		{
			get
			{
				Column innerColumn = InnerColumn;
				// Returns null when the inner column is this column or shares its descriptor, so
				// the descriptor never delegates to itself.
				if(innerColumn == this)
					return null;
				if(innerColumn != null)
				{
					if(PropertyDescriptor == innerColumn.PropertyDescriptor)
						return null;
					return (innerColumn.PropertyDescriptor);
				}
				return null;
			}
		}
	
		public string RightInnerColumnName
		{
			get
			{
				return m_RightInnerColumnName;
			}
			set
			{
				// An unchanged name returns early, so no resets or change events fire.
				if(m_RightInnerColumnName == value)
					return;
				m_RightInnerColumnName = value;
				// The descriptor and the cached right column are dropped before listeners are
				// notified, so handlers see the new mapping.
				ResetPropertyDescriptor();
				Reset();
				FirePropertyDescriptorChanged();
				FirePropertyChanged();
			}
		}
		public Column RightInnerColumn
		{
			get
			{
				if(m_RightInnerColumn == null)
				{
					IDataSource list = (IDataSource)((UnionDataSource)DataSource).RightInnerList;
					if(list != null)
						m_RightInnerColumn = list.Columns[m_RightInnerColumnName];
				}
				return m_RightInnerColumn;
			}
			set
			{
				// Only the name is stored; the column itself is looked up again from the right
				// list on the next read.
				RightInnerColumnName = (value == null) ? null : value.Name;
			}
		}
		protected internal PropertyDescriptor RightInnerPropertyDescriptor
		{
			get
			{
				// Same self-reference guards as InnerPropertyDescriptor, applied to the right
				// inner column.
				Column innerColumn = RightInnerColumn;
				if(innerColumn == this)
					return null;
				if(innerColumn != null)
				{
					if(PropertyDescriptor == innerColumn.PropertyDescriptor)
						return null;
					return (innerColumn.PropertyDescriptor);
				}
				return null;
			}
		}
		protected internal override void Reset()
		{
			m_RightInnerColumn = null;
			base.Reset();
		}
		protected override ColumnPropertyDescriptor CreatePropertyDescriptor()
		{
			// Without a data source there is no descriptor yet.
			if(m_DataSource == null)
				return null;
			return new UnionColumnPropertyDescriptor(this,RowType);
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// Assigns the field directly, so the resets and change events of the setter do not
			// run.
			m_RightInnerColumnName = helper.GetAttribute(nameof(RightInnerColumnName), RightInnerColumnName);
			helper.ReadElements(base.ReadXml);
		}
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			// The right name is stored as an attribute, and the base class content is written
			// after it.
			helper.WriteAttributeString(nameof(RightInnerColumnName), RightInnerColumnName);
			helper.WriteBaseClass(base.WriteXml);
		}
	}
}
