/*
 * Narrows a data source's FilterExpression for the duration of an iteration step and builds
 * equality filter expressions. Each InitTables overload joins a new condition to the existing
 * filter with a logical AND. It then adds to the given Veränderungen an action that puts the
 * previous filter back, so running those actions undoes the narrowing. The static
 * GetEqualsFilterExpression overloads map empty values to an IsEmpty test, weak equality to the
 * equals function named in the resources with Like mode, and strict equality to an "=" expression
 * built by FilterRow. A null data source is skipped and registers no undo action.
 */
using System;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Scripting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal {
    public class TableFilter {
        
        public void InitTables( IDataSource filterableDataSource, string filterColumnName, Object filterKrit, Veränderungen v ) {
            if( filterableDataSource == null ) {
                return;
            }
            var currentFilter = filterableDataSource.FilterExpression;
            var equalsFilter = GetEqualsFilterExpression( filterableDataSource, filterColumnName, filterKrit, true );
            filterableDataSource.FilterExpression = CombineFilterExpression( currentFilter, equalsFilter );
            // The lambda captures the filter from before this call. When several calls change one
            // source, each action restores its own starting point, so running the actions
            // last-to-first ends at the original filter.
            v.Aktionen.Add( () => {
                filterableDataSource.FilterExpression = currentFilter;
            } );
        }

        public void InitTables( IDataSource filterableDataSource, string additionalFilterExpression, Veränderungen v ) {
            if( filterableDataSource == null ) {
                return;
            }
            var currentFilter = filterableDataSource.FilterExpression;
            filterableDataSource.FilterExpression = CombineFilterExpression( currentFilter, additionalFilterExpression );
            v.Aktionen.Add( () => {
                filterableDataSource.FilterExpression = currentFilter;
            } );
        }

        public static Column GetDummyColumn(string columnName, Object equalsValue ) {
            // Null or DBNull values give a String-typed column; any other value gives a column of
            // the value's runtime type.
            var dummy = new Column(columnName, columnName, equalsValue.IsNullOrDBNull() ? typeof(String) : equalsValue.GetType());
            return dummy;
        }
        
        public static string GetEqualsFilterExpression( IDataSource dataSource, string columnName, Object equalsValue, bool useWeakEquality) {
            var column = dataSource.Columns[columnName];
            if( column == null ) {
                column = GetDummyColumn(columnName, equalsValue);
                Common.Logging.TraceHelper.Assert(false);
            }
            return GetEqualsFilterExpression(column, equalsValue, useWeakEquality);
        }
        
        public static string GetEqualsFilterExpression( Column column, Object equalsValue) {
            return GetEqualsFilterExpression(column, equalsValue, true);
        }
        
        public static string GetEqualsFilterExpression( Column column, Object equalsValue, bool useWeakEquality) {
            // Null, DBNull and empty string all give an emptiness test, for example
            // "IsEmpty([Region])" for column Region.
            if (equalsValue.IsNullOrDBNullOrEmptyString() )
                return string.Format( "IsEmpty([{0}])", column.Name );
            
            if (useWeakEquality) {
                // The formatted column and value text becomes the first arguments of the function
                // named by Resources.F_Equals, with Resources.C_Like as its last argument.
                var format = BriveVik.Data.Common.FilterRow.GetFormattedExpressionText(column, equalsValue, ",");
                var expression = String.Format("{0}({1},{2})", Resources.F_Equals, format, Resources.C_Like);
                return expression;
            }
            else {
                var expression = BriveVik.Data.Common.FilterRow.GetFormattedExpressionText(column, equalsValue, "=");
                return expression;
            } 
        }
        
        private string CombineFilterExpression(string currentFilter, string additionalFilter ) {
            // An empty current filter is replaced by the new one alone; otherwise "A" and "B"
            // combine to "(A) && (B)", and the parentheses keep each part's operators grouped.
            if(string.IsNullOrEmpty(currentFilter)) {
                return additionalFilter;
            }
            return string.Format( "({0}) && ({1})", currentFilter, additionalFilter );
        }
    }
}
