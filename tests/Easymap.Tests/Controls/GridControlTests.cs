using System.Data;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.GridControl;
using Xunit;

namespace Easymap.Tests.Controls
{
    public class GridControlTests
    {
        [Fact]
        public void GridShowsADataSourceSortsItAndWritesAnEditBack()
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
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = source;
                var flex = grid.Grid;
                int name = grid.GetColumnIndex("Name"), einwohner = grid.GetColumnIndex("Einwohner");
                int first = flex.Rows.Fixed;
                System.Func<int, string[]> column = c => Enumerable.Range(first, flex.Rows.Count - first).Select(r => "" + flex.GetData(r, c)).ToArray();

                // Shown in the table's order.
                Assert.Equal(new[] { "Bonn", "Aachen", "Koeln" }, column(name));
                Assert.Equal(new[] { "300", "250", "1000" }, column(einwohner));

                // "Sort ascending" on the name column; the numbers move with their rows.
                grid.SortColumnAsc(name);
                Assert.Equal(new[] { "Aachen", "Bonn", "Koeln" }, column(name));
                Assert.Equal(new[] { "250", "300", "1000" }, column(einwohner));

                // The user selects the first row and types a new number into its cell.
                grid.SelectRows(new[] { first }, true);
                Assert.True(flex.StartEditing(first, einwohner));
                flex.Editor.Text = "330";
                Assert.True(flex.FinishEditing());

                // The edit reaches the data source (the table behind it) and the grid shows it.
                Assert.Equal(330, table.Rows.Cast<DataRow>().Single(r => (string)r["Name"] == "Aachen")["Einwohner"]);
                Assert.Equal("330", "" + flex.GetData(first, einwohner));
                Assert.Equal(new[] { "Aachen", "Bonn", "Koeln" }, column(name));
            }
        }
    }
}
