using BriveVik.Data.Common;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis.PropertyPages
{
	/// <summary>
	/// Defines the generic part of an editing controller - i.e. a gateway handling all auxiliary information required by a dynamic analysis editor.
	/// It need not specify tables or layers, but rather yields interators thereof which should require less up-front specification and thus catering better for subclasses.
	/// </summary>
	public interface IAnalysisEditingController 
	{
		IEnumerable<object> GetTables();
		IEnumerable<GeographicLayer> GetLayers();
		IEnumerable<GeographicArea> GetMaps();
		/// <summary>
		/// The column usage lets implementations narrow the columns offered.
		/// </summary>
		IEnumerable<Column> GetColumns(IDataSource table, ColumnUsages columnUsage = ColumnUsages.Generic);
	}
}
