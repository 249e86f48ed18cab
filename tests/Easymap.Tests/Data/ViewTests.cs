using System;
using System.Data;
using System.Linq;
using System.Reflection;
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
    
        [Fact]
        public void QueryFromFilterCopiesTheColumnsWithTheirTypesAndKeepsTheFilteredRows()
        {
            var table = new DataTable("Gebiete");
            table.Columns.Add("Gebiet", typeof(string));
            table.Columns.Add("Umsatz", typeof(int));
            table.Rows.Add("A", 150);
            table.Rows.Add("B", 50);
            var source = new DataSource(table, true) { Name = "Gebiete" };

            // CommandCreateQueryFromFilter's steps: the grid's columns copied onto a new view's
            // data source, then the grid's filter set on it.
            var view = new DefaultView();
            view.DataSources = new ILTComponent[] { source };
            var item = new DataSourceViewItem(new SourceItem(source));
            view.ViewItem = item;
            IDataSource rows = item.GetIDataSource();
            MethodInfo copy = typeof(BriveVik.Easymap.App.ControlUI.CommonCommands.GridControlCommands.CommandCreateQueryFromFilter)
                .GetMethod("CopyColumn", BindingFlags.NonPublic | BindingFlags.Static);
            foreach (Column column in source.Columns)
                rows.Columns.Add((Column)copy.Invoke(null, new object[] { column }));
            rows.FilterExpression = "[Umsatz] > 100";
            item.FilterExpression = "[Umsatz] > 100";
            view.Reset();

            var list = (DataSourceBase)view.GetList();
            Assert.Equal(1, list.Count);
            Assert.Equal("A", list["Gebiet", 0]);
        }

        [Fact]
        public void RecordNumberColumnOfAnAnalysisTableIsShownWhileTheRowIndexStaysHidden()
        {
            // The record-based analysis adds this column to its result table as "Datensatz-Nummer".
            var number = (Column)Activator.CreateInstance(typeof(BriveVik.Easymap.App.EMApplication).Assembly
                .GetType("BriveVik.Maps.Analysis.Data.ResultTables.Columns.RecordNumberColumn"), true);
            Assert.False(number.Hidden);
            Assert.True(new BriveVik.Data.Common.Columns.RowIndexColumn().Hidden);
        }
    }
}
