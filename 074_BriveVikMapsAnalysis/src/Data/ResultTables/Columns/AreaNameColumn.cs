/*
 * Supplies a read-only string column for map-based analysis result tables whose value is the name
 * of the map area behind each row. The column creates its own property descriptor. That descriptor
 * reads the row's Key value, looks up the matching element in the analysed layer's logical
 * geographic structure and returns the element's area name or plain name.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
	public class AreaNameColumn : CalculatedColumn
	{
		public AreaNameColumn()
			: base(null, null, typeof(string))
		{
			HasSettings = true;
			HasIdentity = true;
			ReadOnly = true;
		} // AreaNameColumn

		protected override CalculatedColumnPropertyDescriptor
			CreateCalculatedColumnPropertyDescriptor()
		{
			return new AreaNameColumnColumnPropertyDescriptor(this);
		} // CreateCalculatedColumnPropertyDescriptor
	} // class AreaNameColumn

	public class AreaNameColumnColumnPropertyDescriptor : CalculatedColumn.CalculatedColumnPropertyDescriptor
	{
		private PropertyDescriptor _KeyColumn;

		public AreaNameColumnColumnPropertyDescriptor(CalculatedColumn c)
			: base(c, typeof(string))
		{} // AreaNameColumnColumnPropertyDescriptor

		public override void Reset()
		{
			base.Reset();
			_KeyColumn = null;
		} // Reset

		protected override object GetCalculatedValue(object row)
		{
			var ds = Column.DataSource as MapBasedAnalysisTable;
			if (ds == null)
				return DBNull.Value;
			// The Key column's descriptor is looked up once and cached; Reset clears the cache so
			// the next read looks it up again.
			if (_KeyColumn == null)
				_KeyColumn = ds.Columns["Key"].PropertyDescriptor;
			var id = _KeyColumn.GetValue(row);
			var analyse = (MapBasedAnalysis)ds.Analyse;
			var element = ((IGeographicStructure)analyse.Layer.LogicalLayer).Elements[id];
			// An area name takes precedence over a plain name, and an element offering neither
			// yields DBNull.
			if (element is IAreaNameProvider anp)
				return anp.AreaName;
			if (element is INameProperty np)
				return np.Name;
			return DBNull.Value;
		} // GetCalculatedValue

		protected override void SetCalculatedValue(object row, object value)
		{
			throw new NotSupportedException();
		} // SetCalculatedValue
	} // class AreaNameColumnColumnPropertyDescriptor
} // namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
