/*
 * Orders ILTComponent objects by a rank from GetBaseOrder, lower ranks first, and breaks ties by
 * Caption. The component whose Name equals PreferredTable ranks 0 and leads the list. Plain
 * components rank 1, IView 2, aggregation structures 50, point structures 51, geographic layers
 * 55, structural data sources 70 and analyses 71.
 */
using System;
using System.Collections.Generic;

using BriveVik.Data.Common;

using BriveVik.Data.Common.Views;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis;


namespace BriveVik.Easymap.App.Dialogs.Sorting
{
    public class TableProviderSorter: IComparer<ILTComponent>
    {
        private string preferredTableName;
        public string PreferredTable
        {
            get { return preferredTableName; }
            set { preferredTableName = value; }
        }

        /// <summary>
        /// The name test runs first, then the type tests in this order, and the first match wins.
        /// An object that implements several of the listed types therefore takes the rank of the
        /// earliest test that matches.
        /// </summary>
        private int GetBaseOrder(ILTComponent x)
        {
            if (x.Name == preferredTableName)
                return 0;

            if (x is IAggregationStructuralDataSource)
                return 70;
            if (x is Analysis)
                return 71;
            if (x is GeographicLayer)
                return 55;
            if (x is AggregationStructure)
                return 50;
            if (x is PointStructureBase)
                return 51;
            if (x is IView)
                return 2;
            return 1;
        }

        #region IComparer<ILTComponent> Members

        public int Compare(ILTComponent x, ILTComponent y)
        {
            int nx = GetBaseOrder(x);
            int ny = GetBaseOrder(y);
            if (nx != ny)
                return nx.CompareTo(ny);

            // string.Compare is culture-sensitive, and a null Caption sorts before any non-null
            // one.
            return string.Compare(x.Caption, y.Caption);
        }

        #endregion
        
    }

    
}
