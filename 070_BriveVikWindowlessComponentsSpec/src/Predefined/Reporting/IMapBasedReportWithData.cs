/*
 * Adds to the map-based report contract a settable data source component and the name of a column
 * used for filtering data.
 */
using BriveVik.Geometry;
using BriveVik.Data.Common;
using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
    public interface IMapBasedReportWithData : IMapBasedReport
    {
        BriveVik.Common.ComponentModel.ILTComponent DataSource
        {
            get;
            set;
        }
        string DataFilterColumnName { get; set; }        
    }
}
