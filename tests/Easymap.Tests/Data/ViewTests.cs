using System;
using System.Data;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using Xunit;

namespace Easymap.Tests.Data
{
    public class ViewTests
    {
        [Fact]
        public void GroupedViewSumsEachRegionAndItsFilterKeepsTheLargeGroups()
        {
            var table = new DataTable("Umsatz");
            table.Columns.Add("Region", typeof(string));
            table.Columns.Add("Betrag", typeof(double));
            table.Rows.Add("Nord", 10.0);
            table.Rows.Add("Sued", 5.0);
            table.Rows.Add("Nord", 20.0);
            table.Rows.Add("West", 40.0);
            table.Rows.Add("Sued", 2.0);
            var source = new DataSource(table, true) { Name = "Umsatz" };

            // The query editor's way: a view in aggregate mode over one table, a grouping and a
            // summing column on the root's data source, the filter on the root item.
            var view = new DefaultView { ViewMode = ViewMode.Aggregate };
            view.DataSources = new ILTComponent[] { source };
            var item = new DataSourceViewItem(new SourceItem(source));
            view.ViewItem = item;
            var rows = (AggregatedDataSource)item.GetIDataSource();
            foreach (var (name, mode) in new[] { ("Region", GroupByMode.Group), ("Betrag", GroupByMode.Sum) })
            {
                AggregatedColumn column = rows.CreateColumn(source.Columns[name], mode);
                column.SetDataSourceCore(rows);
                rows.Columns.Add(column);
            }

            var list = (DataSourceBase)view.GetList();
            Assert.Equal(3, list.Count);
            var sums = Enumerable.Range(0, list.Count)
                .ToDictionary(i => (string)list["Region", i], i => Convert.ToDouble(list["Betrag", i]));
            Assert.Equal(30.0, sums["Nord"], 6);
            Assert.Equal(7.0, sums["Sued"], 6);
            Assert.Equal(40.0, sums["West"], 6);

            item.FilterExpression = "[Betrag] > 20";
            view.Reset();
            list = (DataSourceBase)view.GetList();
            Assert.Equal(new[] { "Nord", "West" },
                Enumerable.Range(0, list.Count).Select(i => (string)list["Region", i]).OrderBy(s => s).ToArray());
        }
    }
}
