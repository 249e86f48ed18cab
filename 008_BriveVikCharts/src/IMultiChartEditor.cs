/*
 * Contract for a container control holding charts over a data source, with the visualized column
 * names, their change event and a float scale.
 */
using System.Windows.Forms;
using BriveVik.Data.Common;

namespace BriveVik.Charts {
    public interface IMultiChartEditor : IContainerControl {
        IDataSource Table { get; set; }

        /// <summary>
        /// numerische Spalten, die zu visualisieren sind
        /// </summary>
        string[] DataColumnNames { get; set; }

        event System.EventHandler DataColumnNamesChanged;

        float PointToCoordScale { get; set; }
    }
}
