/*
 * Tracks which key values currently exist in one column of a data source, in a tree ordered by
 * LTGeneralKeyComparer. Setting DataSource or ColumnName rebuilds the tree from all rows, and
 * AddLivingKey and RemoveLivingKey keep it in step afterwards. GetDeletedKey compares the tree
 * with the current rows to name a removed key.
 */
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Common.Comparison;
using BriveVik.Data.Common;

namespace BriveVik.Maps.Aggregation.AggregateData
{
	internal class LivingKeysCollection
	{
		private DataSource m_ds;
		private string m_columName;

		BST<object> m_livingKeys = new BST<object>(LTGeneralKeyComparer.Instance);

		public DataSource DataSource
		{
			get
			{
				return m_ds;
			}
			set
			{
				m_ds = value;
				FillLivingKeys();
			}
		}

		public string ColumnName
		{
			get
			{
				return m_columName;
			}
			set
			{
				m_columName = value;
				FillLivingKeys();
			}
		}

		public void FillLivingKeys()
		{
			m_livingKeys.Clear();

			// With no source, name or matching column, the tree is left empty.
			if (DataSource == null || ColumnName == null || DataSource.Columns[ColumnName] == null)
			{
				return;
			}

			var pdKey = DataSource.Columns[ColumnName].PropertyDescriptor;
			var col = DataSource.Rows.Cast<object>().Select(x => pdKey.GetValue(x));
			m_livingKeys.AddRange(col);
		}

		public void AddLivingKey(object obj)
		{
			m_livingKeys.Add(obj);
		}

		public void RemoveLivingKey(object obj)
		{
			m_livingKeys.Remove(obj);
		}

		public IEnumerable<object> FindObsoleteLivingKeys()
		{
			if (DataSource == null || ColumnName == null)
			{
				return null;
			}

			var pdKey = DataSource.Columns[ColumnName].PropertyDescriptor;
			var col = DataSource.Rows.Cast<object>().Select(x => pdKey.GetValue(x));
			// Except uses default equality rather than the tree's comparer and runs lazily, so the
			// rows are read on enumeration.
			return m_livingKeys.Except(col);
		}

		public object GetDeletedKey()
		{
			// A null result counts as no missing key.
			var missingKeys = new List<object>(FindObsoleteLivingKeys() ?? Enumerable.Empty<object>());
			if (missingKeys.Count == 0)
			{
				return null;
			}
			else if (missingKeys.Count == 1)
			{
				return missingKeys[0];
			}
			else
			{
				// Two or more vanished keys cannot be pinned to one deletion, so this throws.
				throw new System.Exception("Es wurden Keys ohne Benachrichtigung gelöscht");
			}
		}
	}
}
