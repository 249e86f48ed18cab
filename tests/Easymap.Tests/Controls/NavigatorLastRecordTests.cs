using System.Data;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.GridControl;
using Xunit;

namespace Easymap.Tests.Controls
{
    public class NavigatorLastRecordTests
    {
        [Fact]
        public void TheNavigatorsLastButtonShowsTheLastRecord()
        {
            var table = new DataTable("Zeilen");
            table.Columns.Add("Nr", typeof(int));
            for (int i = 1; i <= 200; i++)
                table.Rows.Add(i);
            using (var form = new Form { Width = 600, Height = 400 })
            using (var grid = new GridControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                // The table window's font, which gives the rows their height.
                grid.GridFont = form.Font;
                grid.DataSource = new DataSource(table, true) { Name = "Zeilen" };
                Application.DoEvents();
                // ">|" of the table's navigator: record 200 is current and in view.
                grid.Controls.Find("bindingNavigator1", true).OfType<BindingNavigator>().Single().Items["bindingNavigatorMoveLastItem"].PerformClick();
                var flex = grid.Grid;
                Assert.Equal(flex.Rows.Count - 1, flex.Row);
                Assert.InRange(flex.Row, flex.TopRow, flex.BottomRow);
            }
        }
    }
}
