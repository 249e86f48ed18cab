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

        [Fact]
        public void AChangeWithUndoSetsTheNewValueAndAnUndoPutsTheOldOneBack()
        {
            int value = 1;
            var undoManager = new BriveVik.Undo.UndoManager();
            BriveVik.Undo.GenericUndoHelper.ChangePropertyWithUndo(v => value = v, value, 2, undoManager);
            Assert.Equal(2, value);
            undoManager.Undo();
            Assert.Equal(1, value);
        }

        [Fact]
        public void AClickThatChangesNothingLeavesASavedDocumentUnmarked()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-undo-click");
            var doc = HierarchyTests.NewDocument();
            try
            {
                // A chart analysis inserted as its wizard's command does (its operation around the factory's own), and saved.
                doc.UndoManager.BeginContainer("Analyse einfügen");
                var analysis = LocationAnalysisTests.Insert(doc, folder, "Diagrammanalyse", typeof(BriveVik.Maps.Analysis.Recordbased.Diagrammanalyse));
                doc.UndoManager.EndContainer();
                doc.Filename = Path.Combine(folder, "Klick.emp");
                Assert.True(doc.Save(false));
                int steps = doc.UndoManager.UndoContainers.Count;

                // A click on the map that moves nothing: its move action records no step and leaves the document unmarked.
                var map = doc.ActivePage.MapContainer;
                map.BeginComponentAction("Verschieben");
                map.EndComponentAction();
                Assert.Equal(steps, doc.UndoManager.UndoContainers.Count);
                Assert.False(doc.Modified);

                // The chart's layer hidden: a step, and the document is marked.
                analysis.AnalyseLayer.Visible = false;
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                Assert.True(doc.Modified);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }
    }
}
