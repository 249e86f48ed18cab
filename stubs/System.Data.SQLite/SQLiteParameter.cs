// Stand-in for System.Data.SQLite's SQLiteParameter and SQLiteParameterCollection: plain holders; SQLiteCommand
// copies them to Microsoft.Data.Sqlite parameters when it runs.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace System.Data.SQLite
{
    public sealed class SQLiteParameter : DbParameter
    {
        private DbType _dbType = DbType.String;

        public SQLiteParameter()
        {
        }

        public SQLiteParameter(string parameterName, DbType dbType)
        {
            ParameterName = parameterName;
            DbType = dbType;
        }

        /// <summary>True once a type was given; otherwise the engine takes the type from the value.</summary>
        internal bool HasDbType { get; private set; }

        public override DbType DbType
        {
            get { return _dbType; }
            set
            {
                _dbType = value;
                HasDbType = true;
            }
        }

        public override void ResetDbType()
        {
            _dbType = DbType.String;
            HasDbType = false;
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; } = string.Empty;

        public override int Size { get; set; }

        public override string SourceColumn { get; set; } = string.Empty;

        public override bool SourceColumnNullMapping { get; set; }

        public override object Value { get; set; }
    }

    /// <summary>
    /// This stub's collection has no AddWithValue, unlike System.Data.SQLite's. A value goes in
    /// through Add(name, DbType) and then Value, or through Add(object) with a ready
    /// SQLiteParameter.
    /// </summary>
    public sealed class SQLiteParameterCollection : DbParameterCollection
    {
        private readonly List<SQLiteParameter> _items = new List<SQLiteParameter>();

        internal SQLiteParameterCollection()
        {
        }

        internal IEnumerable<SQLiteParameter> Items
        {
            get { return _items; }
        }

        public SQLiteParameter Add(string parameterName, DbType dbType)
        {
            var parameter = new SQLiteParameter(parameterName, dbType);
            _items.Add(parameter);
            return parameter;
        }

        public override int Add(object value)
        {
            _items.Add((SQLiteParameter)value);
            return _items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values)
                Add(value);
        }

        public override void Clear()
        {
            _items.Clear();
        }

        public override bool Contains(object value)
        {
            return _items.Contains(value as SQLiteParameter);
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        protected override DbParameter GetParameter(int index)
        {
            return _items[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            int index = IndexOf(parameterName);
            if (index < 0)
                throw new IndexOutOfRangeException("No parameter named '" + parameterName + "'.");
            return _items[index];
        }

        public override int IndexOf(object value)
        {
            return _items.IndexOf(value as SQLiteParameter);
        }

        public override int IndexOf(string parameterName)
        {
            return _items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value)
        {
            _items.Insert(index, (SQLiteParameter)value);
        }

        public override void Remove(object value)
        {
            _items.Remove(value as SQLiteParameter);
        }

        public override void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            RemoveAt(IndexOf(parameterName));
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            _items[index] = (SQLiteParameter)value;
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            _items[IndexOf(parameterName)] = (SQLiteParameter)value;
        }

        public override object SyncRoot
        {
            get { return ((ICollection)_items).SyncRoot; }
        }
    }
}
