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

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
