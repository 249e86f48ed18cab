using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.GridControl;
using Xunit;
using Xunit.Abstractions;

namespace Easymap.Tests.Controls
{
    public class GridControlTests
    {
        private readonly ITestOutputHelper output;
        public GridControlTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void GridShowsSortsAndEditsADataSource()
        {
            var table = new DataTable("Orte");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Einwohner", typeof(int));
            table.Rows.Add("Bonn", 300);
            table.Rows.Add("Aachen", 250);
            table.Rows.Add("Koeln", 1000);
            var source = new DataSource(table, true) { Name = "Orte" };
            using (var form = new Form { Width = 600, Height = 400 })
            using (var grid = new GridControl { Dock = DockStyle.Fill })
            {
                System.Threading.ThreadExceptionEventHandler te = (o, e) => output.WriteLine("THREADEX " + e.Exception);
                Application.ThreadException += te;
                form.Controls.Add(grid);
                form.Show();
                grid.AllowSorting = true;
                grid.DataSource = source;
                output.WriteLine("after set filter " + (grid.Filter == null ? "null" : grid.Filter.GetType().Name + " " + grid.Filter.Count));
                Application.DoEvents();
                var fg = grid.Grid;
                output.WriteLine("disposed " + grid.IsDisposed + " ds " + grid.DataSource);
                output.WriteLine("later filter " + (grid.Filter == null ? "null" : grid.Filter.GetType().Name + " " + grid.Filter.Count) + " bs " + grid.BindingSource.Count);
                output.WriteLine("rows " + fg.Rows.Count + " cols " + fg.Cols.Count + " fixed " + fg.Rows.Fixed);
                for (int r = 0; r < fg.Rows.Count; r++)
                    output.WriteLine(string.Join(" | ", Enumerable.Range(0, fg.Cols.Count).Select(c => "" + fg.GetData(r, c))));
                int col = grid.GetColumnIndex("Name");
                output.WriteLine("col " + col);
                grid.SortColumnAsc(col);
                for (int r = 0; r < fg.Rows.Count; r++)
                    output.WriteLine(string.Join(" | ", Enumerable.Range(0, fg.Cols.Count).Select(c => "" + fg.GetData(r, c))));
                int ecol = grid.GetColumnIndex("Einwohner");
                fg.StartEditing(fg.Rows.Fixed, ecol);
                output.WriteLine("editor " + fg.Editor);
                if (fg.Editor != null) fg.Editor.Text = "330";
                fg.FinishEditing();
                output.WriteLine("cell " + fg.GetData(fg.Rows.Fixed, ecol) + " src " + string.Join(",", Enumerable.Range(0, source.Count).Select(i => source["Name", i] + "=" + source["Einwohner", i])));
                output.WriteLine("table: " + string.Join(",", table.Rows.Cast<DataRow>().Select(r => r[0] + "=" + r[1])));
            }
        }
    }
}
