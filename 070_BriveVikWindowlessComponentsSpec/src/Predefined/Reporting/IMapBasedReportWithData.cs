using BriveVik.WindowlessComponents.Demo;
using BriveVik.Maps.Tile;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents.Static;
using BriveVik.Data.Common;
using BriveVik.Common.StdExt;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Vector;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
    /// <summary>
    /// A map report that filters its data by the column named in DataFilterColumnName, taken from
    /// DataSource.
    /// </summary>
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
