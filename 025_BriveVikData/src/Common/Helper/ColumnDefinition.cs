using System.Data;

namespace BriveVik.Data.Common.Helper
{
	public class ColumnDefinition
	{
		public ColumnDefinition(string columnName, DbType type, bool allowNull, bool primaryKey)
		{
			this.ColumnName = columnName;
			this.DbType = type;
			this.AllowNull = allowNull;
			this.PrimaryKey = primaryKey;
		}

		public ColumnDefinition(string columnName, DbType type) : this(columnName, type, false, false)
		{ }

		/// <summary>
		/// Name der Spalte
		/// </summary>
		public string ColumnName
		{
			get;
			set;
		}
		/// <summary>
		/// Typ der Spalte
		/// </summary>
		public DbType DbType
		{
			get;
			set;
		}

		/// <summary>
		/// Gibt an, ob eine Spalte Null-Werte enthalten kann.
		/// </summary>
		public bool AllowNull
		{
			get;
			set;
		}

		/// <summary>
		/// Gibt an, ob die Spalte der Primärschlüssel ist.
		/// </summary>
		public bool PrimaryKey
		{
			get;
			set;
		}
	}
}
