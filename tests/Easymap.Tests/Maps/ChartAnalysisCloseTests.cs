/*
 * Checks that closing a document releases the property pages of a chart analysis shown in the main
 * window's Eigenschaften. The test inserts a Diagrammanalyse, shows the document's form and runs
 * the analysis layer's edit command so its pages land in the PropertyView. It then finds the chart
 * editor among the view's controls, closes the document, and expects the editor disposed and the
 * document gone from the application's list.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System;
using BriveVik.Easymap.App;
using Xunit;

namespace Easymap.Tests.Maps
{
    public class ChartAnalysisCloseTests
    {
        [Fact]
        public void ADocumentWithAChartAnalysisShownInEigenschaftenCloses()
        {
            var doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-chart-close");
            try
            {
                var analysis = LocationAnalysisTests.Insert(doc, folder, "Diagrammanalyse", typeof(BriveVik.Maps.Analysis.Recordbased.Diagrammanalyse));
                // Its pages in the main window's Eigenschaften, as the program opens an analysis layer's analysis: the chart's editor first.
                ((Form)doc.Form).Show();
                // AssertCompleted is called on the command's task before the view is searched, so
                // the pages are expected to be hosted by the time the command returns.
                new BriveVik.Easymap.App.ControlUI.CommonCommands.GeographicLayerCommands.CommandEditAnalysis(doc, analysis.AnalyseLayer).ExecuteAsync((IWin32Window)doc.MainForm, false).AssertCompleted();
                var view = BriveVik.Common.ComponentModel.LTComponentHelper.FindFirstByType<BriveVik.Easymap.Controls.PropertyView.PropertyView>(doc.NodeManager, false);
                var editor = Descendants(view).OfType<BriveVik.Charts.BaseOneDimChartEditor>().Single();

                // The document closed, as Datei > Schließen closes it (without the save question): its pages are let go.
                EMApplication.Current.CloseDocument(doc, false);
                Assert.True(editor.IsDisposed);
                Assert.DoesNotContain(doc, EMApplication.Current.Documents.Cast<object>());
            }
            finally
            {
                // This close runs even after the close inside the test has succeeded, so it then
                // meets a document that is already closed.
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Walks the tree depth first, each child before its own children, and leaves out the
        /// parent itself.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }
    }
}
