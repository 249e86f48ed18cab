using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Comparison;
using BriveVik.Common.Utilities;
using BriveVik.Data.Common;

namespace System
{
	public static class ColumnsEnumeratorExtensionMethods
	{
		public static IEnumerable<Column> VisibleColumns( this IDataSource ds )
		{
			if ( ds != null )
			{
				// The query is deferred, so hidden or deleted flags are read when the result is
				// enumerated, not when this method is called.
				return ( from c in ds.Columns
				         where !c.Hidden && !c.Deleted
				         select c );
			}
			// A null data source yields an empty sequence rather than null.
			return new Column[ 0 ];
		}

		/// <summary>
		/// Geeft kolommen retour die zichtbaar zijn en van het type IConvertible zijn
		/// </summary>
		public static IEnumerable<Column> VisibleConvertibleColumns( this IDataSource ds )
		{
			return ( from c in VisibleColumns( ds )
			         where c.DataType.MatchType( typeof ( IConvertible ) )
			         select c );
		}

		/// <summary>
		/// Geeft kolommen retour die zichtbaar zijn en sorteerbaar zijn
		/// </summary>
		public static IEnumerable<Column> VisibleSortableColumns( this IDataSource ds )
		{
			return ( from c in VisibleColumns( ds )
			         where DefaultComparer.IsComparable( c.DataType )
			         select c );
		}

		/// <summary>
		/// Geeft aan of de kolom alleen unieke waarden bevat
		/// </summary>
		public static bool HasUniqueValues( this Column c )
		{
			return DataAnalysisHelper.IsUnique<object>( c );
		}

		public static IEnumerable<Column> VisibleConvertibleUniqueColumns( this IDataSource ds )
		{
			// ToArray evaluates the uniqueness check once per column here, so later enumerations
			// do not scan the data again.
			return ( from c in VisibleConvertibleColumns( ds )
			         where c.HasUniqueValues()
			         select c ).ToArray();
		}


		public static IEnumerable<Column> GetOrdered( this IEnumerable<Column> columns )
		{
			if ( columns == null )
			{
				// Returns an empty array instead of null, so callers can enumerate the result
				// without a null check.
				return new Column[ 0 ];
			}
			// Columns with no index sort last because int.MaxValue is passed as the fallback.
			// OrderBy is stable, so columns with equal indices keep their input order.
			return from col in columns orderby col.GetColumnIndex( int.MaxValue ) select col;
		}

		/// <summary>
		/// Haalt een kolom van het type van het te geven generic type (typereferentie gaat om de absolute klasse dus NIET op overerving!!!)
		/// </summary>
		/// <typeparam name="T">De te zoeken kolom</typeparam>
		/// <param name="ds">datasource waar de columns in enumereerd moeten worden</param>
		public static T GetDerivatedColumn<T>( this IDataSource ds ) where T : Column
		{
			return ds.Columns.Where( c => c.GetType().MatchType( typeof ( T ) ) ).FirstOrDefault() as T;
		}

		/// <summary>
		/// Haalt de eerste kolom op met de caption
		/// </summary>
		public static Column GetColumnByCaption( this ColumnCollection columns, string caption )
		{
			// Returns null when no caption matches; the comparison is ordinal and case-sensitive.
			return columns.Where( _c => _c.Caption == caption ).FirstOrDefault();
		}
	}
}
