using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Data.Common;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.PropertyPages
{
	/// <summary>
	/// Editing controller over an object navigator (usually the document): offers every table-like
	/// object (data sources and other list sources such as layers and analyses), every geographic
	/// layer and map that is not deleted, and the visible columns of a table. Subclasses narrow the
	/// choice.
	/// </summary>
	public class DefaultAnalysisEditingController : IAnalysisEditingController
	{
		public DefaultAnalysisEditingController(IObjectNavigator on)
		{
			BaseNavigator = on;
		}

		/// <summary>The navigator the objects are looked up in.</summary>
		public IObjectNavigator BaseNavigator { get; private set; }

		public virtual IEnumerable<object> GetTables()
		{
			if (BaseNavigator == null)
				return Enumerable.Empty<object>();
			return BaseNavigator.FindTypedObject(typeof(IDataSource), false)
				.Concat(BaseNavigator.FindTypedObject(typeof(IListSource), false))
				.Where(_c => _c != null && !_c.Deleted)
				.Distinct()
				.Cast<object>()
				.ToList();
		}

		public virtual IEnumerable<GeographicLayer> GetLayers()
		{
			if (BaseNavigator == null)
				return Enumerable.Empty<GeographicLayer>();
			return BaseNavigator.FindTypedObject(typeof(GeographicLayer), false)
				.OfType<GeographicLayer>()
				.Where(_gl => !_gl.Deleted)
				.ToList();
		}

		public virtual IEnumerable<GeographicArea> GetMaps()
		{
			if (BaseNavigator == null)
				return Enumerable.Empty<GeographicArea>();
			return BaseNavigator.FindTypedObject(typeof(GeographicArea), false)
				.OfType<GeographicArea>()
				.Where(_ga => !_ga.Deleted)
				.ToList();
		}

		/// <summary>
		/// The visible columns of the table, whatever the usage.
		/// </summary>
		public virtual IEnumerable<Column> GetColumns(IDataSource table, ColumnUsages columnUsage)
		{
			if (table == null)
				return Enumerable.Empty<Column>();
			return table.Columns.Cast<Column>().Where(_c => !_c.Hidden).ToList();
		}
	}
}
