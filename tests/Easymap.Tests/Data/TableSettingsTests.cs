using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Dialogs.TableSettings;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Documents;
using Easymap.Tests.Maps;
using Easymap.Tests.Programs;
using Xunit;

namespace Easymap.Tests.Data
{
    public class TableSettingsTests
    {
        static EMDataSource[] Tables(EMDocument doc)
        {
            return doc.DataManager.DataSources.OfType<EMDataSource>().Where(t => !t.Deleted).ToArray();
        }

        // Daten > Tabellen verwalten (with Strg and Umschalt): Umsatz selected on the Tabellen page, Kopieren, Einfügen.
        [Fact]
        public void ATablePastedInTheManageTablesDialogIsOneOfTheDocumentsTablesInOneUndoStepAndIsSaved()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-table-paste");
            Directory.CreateDirectory(folder);
            string csv = Path.Combine(folder, "Umsatz.csv");
            File.WriteAllText(csv, "Gebiet;Umsatz\nA;10\nB;90\nC;50\n");
            var doc = HierarchyTests.NewDocument();
            try
            {
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = csv };
                var table = new EMDataSource(doc.DataManager, provider) { Caption = "Umsatz", PersistData = true };
                table.AutoGenerateColumns();
                DocumentHelper.CreateNewDataSource(doc, table);
                doc.UndoManager.Clear();

                using (var dialog = new TableSettingsDialog { Document = doc })
                {
                    dialog.Show();
                    var page = dialog.Pages.OfType<ExterneDaten>().Single();
                    Field<ListView>(page, "m_List").Items[0].Selected = true;
                    Field<ToolStripButton>(page, "m_ToolCopy").PerformClick();
                    Field<ToolStripButton>(page, "m_ToolPaste").PerformClick();
                    dialog.Close();
                }

                Assert.Equal(new[] { "Umsatz 3", "Umsatz (2) 3" }, Tables(doc).Select(t => t.Caption + " " + t.Count));
                Assert.True(doc.Modified);
                Assert.Single(doc.UndoManager.UndoContainers);
                doc.UndoManager.Undo();
                Assert.Single(Tables(doc));
                doc.UndoManager.Redo();

                doc = DocumentReloadTests.SaveAndReload(ref doc, Path.Combine(folder, "Umsatz.empx"));
                Assert.Equal(new[] { "Umsatz 3", "Umsatz (2) 3" }, Tables(doc).Select(t => t.Caption + " " + t.Count));
            }
            finally
            {
                if (doc != null)
                    EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // The same copy and paste of a table that a map's Flächenfärbung colours by: the analysis stays with its map.
        [Fact]
        public void ATablePastedInTheManageTablesDialogBringsNoCopyOfTheAnalysisOnIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-table-paste-analysis");
            Directory.CreateDirectory(folder);
            var doc = HierarchyTests.NewDocument();
            try
            {
                var layer = KopplungTests.SquaresAndTable(doc, folder, out var table);
                AnalysisTests.InsertAreaColouring(doc, layer, table, "Umsatz");
                int analyses = doc.AnalysisManager.Items.Count;
                using (var dialog = new TableSettingsDialog { Document = doc })
                {
                    dialog.Show();
                    var page = dialog.Pages.OfType<ExterneDaten>().Single();
                    Field<ListView>(page, "m_List").Items.Cast<ListViewItem>().Single(i => i.Text == table.Caption).Selected = true;
                    Field<ToolStripButton>(page, "m_ToolCopy").PerformClick();
                    Field<ToolStripButton>(page, "m_ToolPaste").PerformClick();
                    dialog.Close();
                }
                Assert.Equal(2, Tables(doc).Length);
                Assert.Equal(analyses, doc.AnalysisManager.Items.Count);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // The same dialog: its window's title and the texts on its five tabs.
        [Fact]
        public void TheManageTablesDialogShowsItsTitleAndTheTextOfEveryTab()
        {
            var doc = HierarchyTests.NewDocument();
            try
            {
                using (var dialog = new TableSettingsDialog { Document = doc })
                {
                    dialog.Show();
                    Assert.Equal("Daten verwalten", dialog.Text);
                    var tabs = Descendants(dialog).OfType<TabControl>().Single();
                    Assert.Equal(new[] { "Tabellen", "Ansichten", "Strukturdaten", "Geografische Daten", "Analyseergebnisse" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
                    dialog.Close();
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
