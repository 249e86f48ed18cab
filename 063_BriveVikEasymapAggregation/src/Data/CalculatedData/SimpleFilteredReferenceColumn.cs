/*
 * Provides a reference column that skips foreign rows whose value in a named filter column differs
 * from a fixed filter value. The column only holds the settings: filter column name, filter value
 * and an optional comparer. Its nested property descriptor reads them during lookups in
 * SkipForeignRow, caching the filter column's descriptor until Reset. ReadXml and WriteXml persist
 * the settings, storing the comparer either as a nested serializable element or as a type
 * attribute that is re-instantiated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using static BriveVik.Data.Common.Columns.CalculatedColumn;
using BriveVik.Data.Common.Columns.Reference;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.Aggregation.Data.CalculatedData
{
	public class SimpleFilteredReferenceColumn : EMReferenceColumn
	{
		#region members

		protected string m_ForeignFilterColumnName;
		private object m_filterValue;
		private IEqualityComparer m_cmp;

		#endregion

		public SimpleFilteredReferenceColumn()
		{
		}

		public SimpleFilteredReferenceColumn(DataSourceBase ds) : base(ds)
		{
		}


		public string ForeignFilterColumnName {
			get { return m_ForeignFilterColumnName; }
			set { m_ForeignFilterColumnName = value; }
		}

		public object FilterValue {
			get { return m_filterValue; }
			set {
				// The value must be null or IConvertible because WriteXml writes it with
				// WriteConvertible and ReadXml restores it through the same cast; any other object
				// throws here.
				if (value != null && !(value is IConvertible)) throw new NotImplementedException("FilterValue: Muss zur Zeit ein IConvertible sein.");
				m_filterValue = value;
			}
		}

		public IEqualityComparer EqualityComparer {
			get { return m_cmp; }
			set { m_cmp = value; }
		}

		protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
		{
			return new SimpleFilteredReferenceColumnDescriptor(this, RowType);
		}

		public override void ReadXml(XmlReader reader)
		{
			var rh = new LTXmlReaderHelper(reader);

			ForeignFilterColumnName = rh.GetAttribute("ForeignFilterColumnName", ForeignFilterColumnName);
			// The type attribute is only read here; it is applied after the comparer element, so a
			// serialized comparer instance takes precedence over it.
			var cmpType = rh.GetAttribute<Type>("EqualityComparerType", null);

			rh.ReadDelayed("FilterValue", c => FilterValue = c, (IConvertible) FilterValue);
			rh.ReadElements(base.ReadXml);

			EqualityComparer = (IEqualityComparer) rh.Read<IXmlSerializable>("EqualityComparer", null);

			// Creating the type needs a parameterless constructor; if the instance is not an
			// IEqualityComparer, the `as` cast leaves the comparer null and the default comparison
			// is used.
			if (EqualityComparer == null && cmpType != null) EqualityComparer = Activator.CreateInstance(cmpType) as IEqualityComparer;
		}

		public override void WriteXml(XmlWriter writer)
		{
			var wh = new LTXmlWriterHelper(writer);

			wh.WriteAttributeString("ForeignFilterColumnName", ForeignFilterColumnName);

			// Non-serializable comparers are saved only by type, so their own state is lost;
			// serializable ones are written as the last element, matching the order ReadXml
			// expects.
			if (EqualityComparer != null && !(EqualityComparer is IXmlSerializable)) wh.WriteAttributeString("EqualityComparerType", EqualityComparer.GetType());
			wh.WriteBaseClass(base.WriteXml);

			wh.WriteConvertible("FilterValue", (IConvertible) FilterValue);
			if (EqualityComparer != null && EqualityComparer is IXmlSerializable) wh.Write<IXmlSerializable>("EqualityComparer", (IXmlSerializable) EqualityComparer);
		}

		public class SimpleFilteredReferenceColumnDescriptor : ReferenceColumnPropertyDescriptor
		{
			private SimpleFilteredReferenceColumn m_sfc;

			protected PropertyDescriptor m_ForeignFilterPropertyDescriptor;

			public SimpleFilteredReferenceColumnDescriptor(SimpleFilteredReferenceColumn column, Type rowType) : base(column, rowType)
			{
				m_sfc = column;
			}

			public override void Reset()
			{
				base.Reset();
				// Dropping the cached descriptor makes the next lookup resolve the filter column
				// again, for example after the column name or the foreign source changes.
				m_ForeignFilterPropertyDescriptor = null;
			}

			protected PropertyDescriptor GetForeignFilterPropertyDescriptor(IBindingList ds)
			{
				// A failed lookup is not cached, so a missing filter column is searched for again
				// on every row.
				if (m_ForeignFilterPropertyDescriptor == null) m_ForeignFilterPropertyDescriptor = GetPropertyDescriptor(ds, m_sfc.ForeignFilterColumnName);

				return m_ForeignFilterPropertyDescriptor;
			}

			protected IEqualityComparer Comparer {
				get {
					if (m_sfc.EqualityComparer != null) return m_sfc.EqualityComparer;
					// The default comparer uses object.Equals, so types must match: a row value of
					// int 5 does not equal a filter value of long 5, and the row would be skipped.
					IEqualityComparer cmpr = EqualityComparer<object>.Default;
					return cmpr;
				}
			}

			protected override bool SkipForeignRow(IBindingList foreignDataSource, object foreignRow)
			{
				PropertyDescriptor pd = GetForeignFilterPropertyDescriptor(foreignDataSource);

				// Without a filter column or filter value the row is kept at once and the base
				// skip rules are not consulted.
				if (pd == null || m_sfc?.FilterValue == null) return false;

				object v = pd.GetValue(foreignRow);

				try
				{
					// If the comparer throws, the error is traced and the row falls through to the
					// base check instead of being skipped by the filter.
					if (!Comparer.Equals(v, m_sfc.FilterValue)) return true;
				}
				catch (Exception ex)
				{
					TraceHelper.TraceError(ex, true);
				}

				return base.SkipForeignRow(foreignDataSource, foreignRow);
			}
		}
	}
}
