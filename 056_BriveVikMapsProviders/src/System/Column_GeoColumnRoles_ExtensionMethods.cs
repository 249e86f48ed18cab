using System;
using BriveVik.Maps.Providers;

using BriveVik.Maps.Providers.Data;
using BriveVik.Data.Common;


namespace System
{
    /// <summary>
    /// Kapselt sämtliche Extension methods im Zusammenhang mit der Bezeichnung der Rollen, die die
    /// Spalten von <see cref="ILayerElements"/> in ihrem Datenraum einnehmen.<br />
    /// Achtung: Diese Extensions sind recht provisorisch. Zur Zeit noch in BriveVik.Maps.Providers inkludiert, jedoch zur Abkpselung
    /// gedacht.
    /// </summary>
    public static class Column_GeoColumnRoles_ExtensionMethods
    {
        /// <summary>
        ///     Gibt die GeoColumnRole(s) zurück, die die angegebene Spalte einnimmt.
        /// </summary>
        /// <returns></returns>
        private static GeoColumnRoles GetGeoColumnRolesCore(Column column)
        {
            // Only a column whose DataSource is a LogicalLayerDataSource can carry a role; any
            // other source yields None rather than an exception.
            if (column == null) throw new ArgumentNullException("20170803: column");

            LogicalLayerDataSource ds = column.DataSource as LogicalLayerDataSource;
            if (ds == null) return GeoColumnRoles.None;

            // Calculated and infrastructure columns get no role at all, not even ElementProperty,
            // so callers see 0 for them.
            if (column.IsCalculated || column.IsInfrastructureColumn)
                return 0;

            // Every remaining column of a logical layer counts as an element property; Key is
            // added on top, so a key column reports both flags.
            var roles = GeoColumnRoles.ElementProperty;

            // Keycolumn:
            if (column.Name == ds.KeyColumnName)
                roles |= GeoColumnRoles.Key;

            // A column never gets Key without ElementProperty here, because Key is only ever OR-ed
            // onto the ElementProperty start value.
            return roles;


        }


        /// <summary>
        /// Gibt die GeoColumnRole(s) zurück, die die angegebene Spalte einnimmt.<br />
        /// Berücksichtigt dabei ggf. die <see cref="Column.InnerMostColumn"/>.
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public static GeoColumnRoles GetGeoColumnRoles(this Column column)
        {
            // Für AsgXLMntSql-verwendende Tabellen sind die Spalten die von Datenbank blindverwaltet werden
            // als die realen, wahren Tabellenspalten - die der Client nunmal explizit spezifiziert
            // - zu bewerten.
            var r1 = GetGeoColumnRolesCore(column);

            // The inner column is consulted only when this column has no role of its own. The
            // self-reference check stops the recursion from looping forever on a column that is
            // its own InnerMostColumn.
            if (r1 != 0 || column.InnerMostColumn == null || column.InnerMostColumn == column)
                return r1;
                
            // The recursion stops at the first column in the chain that reports a non-zero role,
            // or at a column without a distinct InnerMostColumn.
            var r2 = GetGeoColumnRoles(column.InnerMostColumn);

            return r2;
        }

        /// <summary>
        /// Gibt an, ob die angegebene Spalte die angegebene Rolle einnimmt.<br />
        /// Berücksichtigt dabei ggf. die <see cref="Column.InnerMostColumn"/>.
        /// </summary>
        /// <param name="column"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public static bool HasGeoColumnRole(this Column column, GeoColumnRoles r)
        {
            var roles = GetGeoColumnRoles(column);
            // All flags in r must be present. Passing None (0) therefore always returns true, even
            // for a column without any role.
            return (roles & r) == r;
        }


    }




}
