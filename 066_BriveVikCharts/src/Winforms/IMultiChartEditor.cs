/*
 * Contract for a container control that edits charts over a data source and chosen column names,
 * raising an event when the names change.
 */
using BriveVik.Data.Common;
using System;
using System.Windows.Forms;

namespace BriveVik.Charts.Winforms {
    public interface IMultiChartEditor : IContainerControl {

        IDataSource Table {
            get; set;
        }
        string[] DataColumnNames {
            get; set;
        }

        void EnsureValidSettings();

        float PointToCoordScale {
            get;
            set;
        }

        event EventHandler DataColumnNamesChanged;

    }
}
