/*
 * Presents one feature's attribute values as a read-only dictionary from column name to value.
 * Column definitions come lazily from the OGR layer, and values are fetched by column index from
 * FeatureInfos. Both must therefore list columns in the same order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Layer.Data
{
	internal class FeatureProperties : IReadOnlyDictionary<string, object>
	{
		#region Member
		private DataColumnCollection _columns = null!;
		#endregion
		#region Constructor
		public FeatureProperties(BriveVik.OGRWrapper.Layer ogrLayer, FeatureInfos featureInfos, IFeatureColumnInitializer featureColumnInitializer)
		{
			// The layer and feature infos are required; the initializer may be null, which leaves
			// the columns uninitialised.
			OgrLayer = ogrLayer ?? throw new ArgumentNullException("ogrLayer");
			FeatureInfos = featureInfos ?? throw new ArgumentNullException("featureInfos");
			FeatureColumnInitializer = featureColumnInitializer;
		}
		#endregion
		#region Public Properties
		public BriveVik.OGRWrapper.Layer OgrLayer { get; private set; }
		public FeatureInfos FeatureInfos { get; private set; }
		internal IFeatureColumnInitializer? FeatureColumnInitializer { get; set; }
		#endregion
		#region Private/Internal Properties

		private DataColumnCollection Columns
		{
			get
			{
				// The column definition is loaded and initialised once, on first use, and cached
				// for later lookups.
				if (_columns == null)
				{
					_columns = OgrLayer.GetColumnDefinition();
					FeatureColumnHelper.InitializeColumns(_columns, FeatureColumnInitializer);
				}
				return _columns;
			}
		}

		private IEnumerable<string> ColumnNames
		{
			get
			{
				return Columns.Cast<DataColumn>().Select(_c => _c.ColumnName);
			}
		}
		#endregion
		#region Private Functions
		private int IndexOf(string columnName)
		{
			return Columns.IndexOf(columnName);
		}
		#endregion
		#region IReadOnlyDictionary<string,object> Members

		public bool ContainsKey(string key)
		{
			return ColumnNames.Contains(key);
		}

		public bool TryGetValue(string key, out object value)
		{
			// A missing key gives DBNull and false instead of throwing.
			int columnIndex = IndexOf(key);
			if (columnIndex < 0)
				value = DBNull.Value;
			else
				value = this[columnIndex];
			return columnIndex >= 0;
		}

		public object this[int columnIndex]
		{
			get
			{
				// No range check here; the index is passed straight to FeatureInfos.
				return FeatureInfos.GetData(columnIndex);
			}
		}

		public object this[string key]
		{
			get
			{
				int columnIndex = IndexOf(key);
				// Unlike TryGetValue, an unknown name throws ArgumentOutOfRangeException.
				if(columnIndex<0)
					throw new ArgumentOutOfRangeException("columnIndex");

				return this[columnIndex];
			}
		}

		public IEnumerable<string> Keys
		{
			get
			{
				return ColumnNames;
			}
		}

		public IEnumerable<object> Values
		{
			get
			{
				// Values are produced lazily in column order, matching Keys.
				for (int i = 0; i < Count; i++)
				{
					yield return this[i];
				}
			}
		}

		public int Count
		{
			get
			{
				return Columns.Count;
			}
		}
		#endregion
		#region IReadOnlyCollection<KeyValuePair<string,object>> Members

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			for (int i = 0; i < Count; i++)
			{
				// Each pair joins a column name with the value at the same index.
				yield return new KeyValuePair<string, object>(Columns[i].ColumnName, this[i]);
			}
		}

		#endregion
		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion
	}
}
