using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.Mapbased;
using Xunit;

namespace Easymap.Tests.Components
{
    // A legend rebuilt and laid out by the program itself (at opening, painting, a layout) records no undo step and
    // leaves the document unmodified; a user's edit with a legend on the page is one step.
    public class LegendUndoTests
    {
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "easymap-test-legend-undo");

        // An area colouring of the squares A/B/C by Umsatz (its factory, as the wizard inserts it), its legend and the
        // map's area legend on the sheet (each "Neue Legende auf dem Blatt"), laid out.
        internal static AnalysisLegendComponent AreaColouringWithLegend(EMDocument doc, string folder = null)
        {
            var layer = Easymap.Tests.Maps.KopplungTests.SquaresAndTable(doc, folder ?? Folder, out var table);
            var analysis = Easymap.Tests.Maps.AnalysisTests.InsertAreaColouring(doc, layer, table, "Umsatz");
            var command = (Command)Activator.CreateInstance(typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandNeueAnalyselegendeBlatt"), doc, analysis);
            command.ExecuteAsync().AssertCompleted();
            doc.ActivePage.MapContainer.Zeichenflaeche.FindByType<BriveVik.WindowlessComponents.WindowlessComponent>(false).SelectMany(c => c.Commands.Cast<Command>()).First(m => m.GetType().Name == "CommandNeueGebietslegendeBlatt").ExecuteAsync().AssertCompleted();
            doc.ActivePage.MapContainer.DoPerformLayout();
            return doc.NodeManager.FindByType<AnalysisLegendComponent>(false).Single(l => l.LegendBuilder != null);
        }

        // The page laid out and painted as its shown window does.
        static void Show(EMDocument doc)
        {
            doc.Form.Show();
            System.Windows.Forms.Application.DoEvents();
            doc.ActivePage.MapContainer.DoPerformLayout();
            using (var bitmap = new System.Drawing.Bitmap(400, 400))
                doc.ActivePage.MapContainer.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 400, 400));
        }

        [Fact]
        public void ASavedDocumentWithALegendOpensUnmodifiedWithoutUndoSteps()
        {
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            EMDocument loaded = null;
            try
            {
                AreaColouringWithLegend(doc);
                doc.Filename = Path.Combine(Folder, "legend.empxs");
                File.Delete(doc.Filename);
                Assert.True(doc.Save(false));
                EMApplication.Current.CloseDocument(doc, false);

                MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
                loaded = (EMDocument)create.Invoke(EMApplication.Current, new object[] { new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(null, Path.Combine(Folder, "legend.empxs")), false), false, false });
                Show(loaded);
                Assert.NotEmpty(loaded.NodeManager.FindByType<AnalysisLegendComponent>(false).Single(l => l.LegendBuilder != null).Childs);
                Assert.False(loaded.Modified);
                Assert.Empty(loaded.UndoManager.UndoContainers);
            }
            finally
            {
                EMApplication.Current.CloseDocument(loaded ?? doc, false);
                Directory.Delete(Folder, true);
            }
        }

        [Fact]
        public void AnEditWithALegendOnThePageIsOneUndoStepUndoneWhole()
        {
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            try
            {
                // The legend inserted in the shown window, as a user inserts it: its texts are measured at the view's
                // scale (in device pixels, as they are drawn), as every layout after it measures them.
                Show(doc);
                var legend = AreaColouringWithLegend(doc);
                Show(doc);
                doc.UndoManager.Clear();
                var size = legend.Location.Bounds.Size;

                // The legend's Titel set (as its property panel sets it): the legend lays out anew, as one step.
                string header = legend.Header;
                legend.Header = "Umsatz aller Gebiete";
                Show(doc);
                Assert.NotEqual(size, legend.Location.Bounds.Size);
                Assert.Single(doc.UndoManager.UndoContainers);

                // Rückgängig takes it back whole; laying out again records nothing, so Wiederholen stays possible.
                doc.UndoManager.Undo();
                Show(doc);
                Assert.Equal(header, legend.Header);
                Assert.Equal(size.Width, legend.Location.Bounds.Width, 1);
                Assert.Empty(doc.UndoManager.UndoContainers);
                Assert.Single(doc.UndoManager.RedoContainers);
                doc.UndoManager.Redo();
                Show(doc);
                Assert.Equal("Umsatz aller Gebiete", legend.Header);
                Assert.Single(doc.UndoManager.UndoContainers);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(Folder, true);
            }
        }

        [Fact]
        public void TheLegendsLayoutEntriesAndTheirUndoStepsReadTheLayoutsNames()
        {
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            try
            {
                var legend = AreaColouringWithLegend(doc);
                doc.UndoManager.Clear();
                // The layout entries of the legend's context menu, as the legend wizard's layout page names them.
                var entries = legend.Commands.OfType<BriveVik.WindowlessComponents.Special.Predefined.Legends.Commands.CommandChangeBuilder>().ToArray();
                Assert.Equal(MetaInfos.GetLegendBuilderTypes().Select(MetaInfos.GetDescription), entries.Select(c => c.Text));
                var histogramm = entries.Single(c => c.BuilderType == typeof(HistogrammBuilder));
                histogramm.ExecuteAsync().AssertCompleted();
                Assert.Equal(new[] { "Histogramm" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(Folder, true);
            }
        }
    }
}
