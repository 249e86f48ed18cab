/*
 * Gives table adapters a shared base. Subclasses supply the name, columns, row count, cell
 * indexer, key and extended properties. The base adds cell lookup by column name, empty styles, a
 * lazily created attribute table and a step that normalizes cell values read from storage.
 * Subclass indexers pass raw values through AlterDbValue, and change notifications go through
 * RaiseChanged to OnChanged. Dispose resets the edit counter and drops the attribute table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using BriveVik.Data.Internals;

namespace BriveVik.Data.AbstractTables
{
	/// <summary>
	/// Base implementation class that makes implementing ITable easier. You only need to derive a
	/// new class from this class and override those functions that do not have a default implementation.
	/// </summary>
	public abstract partial class BaseITableImplementation : MarshalByRefObject, IDataTable
	{
		#region Private members

		/// <summary>
		/// Counter that subclass indexers raise before reading a cell and lower afterwards; Dispose
		/// sets it back to 0.
		/// </summary>
		protected int m_nEditMode;

		/// <summary>
		/// Created on first access to Attributes; null means no attribute was ever requested.
		/// </summary>
		private Hashtable m_Attributes;



		#endregion

		public virtual void Dispose()
		{
			m_nEditMode = 0;
			m_Attributes = null;
		}

		#region IEquatable<IDataTable> Members

		public abstract bool Equals(object obj);
		public abstract int GetHashCode();

		#endregion

		#region IDataTable Members

		public abstract string TableName
		{
			get;
		}


		public abstract DataColumnCollection Columns
		{
			get;
		}

		public abstract int RowCount
		{
			get;
		}

		public abstract int GetRowHash(int r);

		public abstract object this[int r, int c]
		{
			get;
		}

		/// <summary>
		/// Resolves the name through Columns and then calls the ordinal indexer, so subclasses only
		/// implement the integer form; an unknown name throws ArgumentException.
		/// </summary>
		public virtual object this[int r, string Columnname]
		{
			get
			{
				DataColumn dc = this.Columns[Columnname];
				if (dc == null) {
					throw new ArgumentException("Column with this name not found : " + Columnname, "Columnname");
				}

				return this[r, dc.Ordinal];
			}
		}

		public abstract DataColumn[] PrimaryKey
		{
			get;
		}

		public virtual IAbstractStyleProvider GetDefaultStyle(int r, int c)
		{
			return AbstractStyleProvider.Empty;
		}

		public virtual IAbstractStyleProvider GetStyle(int r, int c)
		{
			return AbstractStyleProvider.Empty;
		}

		public abstract PropertyCollection ExtendedProperties
		{
			get;
		}

		/// <summary>
		/// Returns a new array holding only the attribute keys, not their values; with no table yet
		/// it returns an empty array and does not create one.
		/// </summary>
		public virtual object[] AttributesArray
		{
			get
			{
				if (m_Attributes == null)
				{
					return new object[0];
				}
				else
				{
					object[] retVal = new object[m_Attributes.Count];
					m_Attributes.Keys.CopyTo(retVal, 0);
					return retVal;
				}
			}
		}

		/// <summary>
		/// Creates the hashtable on first use, so tables that never touch attributes allocate
		/// nothing.
		/// </summary>
		public virtual IDictionary Attributes
		{
			get
			{
				if (m_Attributes == null)
				{
					m_Attributes = new Hashtable();
				}
				return m_Attributes;
			}
		}

		#endregion

		#region Implementation Helpers

		protected virtual void InnerRaiseChanged(AbstractDataTableChangedEventArgs args)
		{
			RaiseChanged(args);
		}

		/// <summary>
		/// DBNull and non-string values pass through unchanged. Strings are trimmed when that flag
		/// is set, and turned into DBNull when blank and the empty-string flag is set. Any other
		/// string is converted by SerialisationHelper.FromDB to the DataType of the first column.
		/// With both flags set, "  " becomes DBNull.
		/// </summary>
		protected object AlterDbValue(object val)
		{
			if (Columns == null) {
				return val;
			}
			if (DBNull.Value.Equals(val)) {
				return val;
			}

			DataColumn dc = Columns[0];
			if (dc == null) {
				return val;
			}

			if (val is string) {
				// When trimming is on, the trimmed string goes on to the empty-to-DBNull rule
				// and the type conversion below.
				if (m_nDeleteWhiteSpacesFromStrings != 0) {
					string str = (string)val;
					str = str.Trim();
					val = str;
				}
				// Trims a second time only to test for emptiness; with trimming off, the string
				// handed to the conversion keeps its spaces.
				if (m_nConvertEmptyStringsToDBNull != 0) {
					string str = (string)val;
					str = str.Trim();
					if (str.Length == 0) {
						return System.DBNull.Value;
					}
				}

				val = SerialisationHelper.FromDB(val as string, dc.DataType);
			}

			return val;
		}

		protected void RaiseChanged(AbstractDataTableChangedEventArgs args)
		{
			OnChanged(args);
		}

		public override string ToString()
		{
			return TableName;
		}

		#endregion
	}
}
