using System.IO;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using Easymap.Tests.Maps;
using Xunit;

namespace Easymap.Tests.Common
{
    // The document's undo history as the program's windows record into it.
    public class UndoTests
    {
        [Fact]
        public void AnEditInATableWindowThatWritesNoRowIsNoStep()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-undo");
            var doc = HierarchyTests.NewDocument();
            try
            {
                KopplungTests.SquaresAndTable(doc, folder, out var table);
                var grid = doc.CreateTableView(table);
                doc.UndoManager.Clear();
                // A value entered in the table's window as its text column writes it: the window's operation "Ändern der
                // Zeilen" around the table's batch update, here with no row written. It records only the batch-update
                // markers: no step.
                grid.BeginSetData();
                table.BeginDataBatchUpdate();
                table.EndDataBatchUpdate();
                grid.EndSetData();
                Assert.Empty(doc.UndoManager.UndoContainers);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }
    }
}
