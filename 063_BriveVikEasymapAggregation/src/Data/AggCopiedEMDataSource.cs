/*
 * Marks EMDataSource as an aggregation structural data source through an empty subclass carrying
 * HideNode.
 */
using BriveVik.Common;
using BriveVik.Common.Hierarchy;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Maps.Aggregation.AggregateData;

namespace BriveVik.Easymap.Aggregation.Data {

    [HideNode]
    public class AggCopiedEMDataSource : EMDataSource, IAggregationStructuralDataSource {
    }


}
