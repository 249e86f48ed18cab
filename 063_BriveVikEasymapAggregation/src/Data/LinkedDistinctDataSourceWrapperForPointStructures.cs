using System;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.List;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.UpgradeWizard;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;


namespace BriveVik.Easymap.Aggregation.Data
{
    /// <summary>
    /// <see cref="LinkedDistinctDataSourceWrapper"/> für Punktstrukturen.
    /// </summary>
    public class LinkedDistinctDataSourceWrapperForPointStructures: LinkedDistinctDataSourceWrapper
    {
        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public LinkedDistinctDataSourceWrapperForPointStructures()
        {
        }

        /// <summary>
        /// Erzeugt eine <see cref="LinkedDistinctDataSourceWrapperForPointStructures"/>.
        /// </summary>
        /// <param name="innerDataSource"><see cref="EMAggregatedDataSource"/>.</param>
        /// <param name="autogenerateColumns">Ableitung <see cref="EMAggregatedDataSource"/>.</param>
        public LinkedDistinctDataSourceWrapperForPointStructures(object innerDataSource, bool autogenerateColumns)
            : base(innerDataSource, autogenerateColumns)
        {
        }

        /// <summary>
        /// Erzeugt die Datenquelle.
        /// </summary>
        /// <param name="linkedDataSource">Wird in <see cref="EMAggregatedDataSource"/>
        /// verwendet.</param>
        /// <param name="usedColumns">Predicate für die verwendeten Spalten.</param>
        /// <param name="distinctColumns">Predicate für die verwendeten und distinkten
        /// Spalten.</param>
        /// <param name="columnsRemoveNullValues">Predicate für die verwendeten, distinkten
        /// und null- bzw emptyString-zu entfernenden Spalten.</param>
        /// <returns>Die Datenquelle.</returns>
        /// <remarks>Nicht verwendete Spalten bleiben unsichtbar.</remarks>
        public static new LinkedDistinctDataSourceWrapper Create(
            object linkedDataSource,
            Predicate<string> usedColumns,
            Predicate<string> distinctColumns,
            Predicate<string> columnsRemoveNullValues)
        {
            // "new" hides the base Create only for calls made through this class. The return type
            // stays the base type, but the instance is the point-structure subclass, built through
            // creationFunc so columns and filter are set up exactly as in the base.
            return LinkedDistinctDataSourceWrapper.Create(linkedDataSource, usedColumns, distinctColumns, columnsRemoveNullValues,
                _lds => new LinkedDistinctDataSourceWrapperForPointStructures(_lds, false));
        }
    }
}
