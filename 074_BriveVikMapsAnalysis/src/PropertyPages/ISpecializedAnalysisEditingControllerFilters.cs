using BriveVik.Data.Common;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.PropertyPages
{
	/// <summary>
	/// Conceptually, this nterface has grown from the idea of the well-known tables and columnsuid required for the well-known analyses.
	/// It was first set up as a an IAnalysisEditingController which used static binding for the tables and columns required for the editors to check the analysis parameters.
	/// For good reason, it was later transitioned to an interface and extended for more generic usage, but the idea stays the same:
	/// 
	/// In order to feed gazillions of GUI parts with valid combinations, we 
	/// a) add as much help as we can and 
	/// b) go for commonly used defaults, which is at the same time to deliver best results and to require the least configuration effort. 
	/// Even much better would always be some better auto-configuration, but given the high variability of configurations, this favour cannot be granted.
	/// </summary>
	public interface ISpecializedAnalysisEditingControllerFilters
	{
		/// <summary>
		/// Tables are passed as object because their concrete type varies.
		/// </summary>
		bool IsTableValid(object dataSource);
		bool IsLayerValid(GeographicLayer layer);
		/// <summary>
		/// Validity depends on the intended usage of the column.
		/// </summary>
		bool IsColumnValid(Column column, ColumnUsages columnUsage);
	}
}
