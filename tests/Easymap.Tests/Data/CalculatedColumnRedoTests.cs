using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.ControlUI.CommonCommands.GridControlCommands;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using Easymap.Tests.Maps;
using Xunit;

namespace Easymap.Tests.Data
{
    public class CalculatedColumnRedoTests
    {
        private static EMDataSource Table(EMDocument doc, string folder, string caption, string csv)
        {
            File.WriteAllText(Path.Combine(folder, caption + ".csv"), csv);
            var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true, Filename = Path.Combine(folder, caption + ".csv") };
            var table = new EMDataSource(doc.DataManager, provider) { Caption = caption };
            table.AutoGenerateColumns();
            doc.CreateNewDataSource(table);
            return table;
        }

        [Fact]
        public void WiederholenOfAReferenceColumnFromTheTableWindowBringsItBackVisible()
        {
            EMDocument doc = HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-calcredo");
            Directory.CreateDirectory(folder);
            try
            {
                EMDataSource filialen = Table(doc, folder, "Filialen", "Name;Region\nA;N\nB;S\n");
                EMDataSource regionen = Table(doc, folder, "Regionen", "Region;Einwohner\nN;100\nS;40\n");
                BriveVik.Easymap.App.ControlUI.TabellenauswahlControlUI.ShowTableViewAsync(null, doc, filialen).GetAwaiter().GetResult();
                var grid = doc.FindBoundComponents(filialen, null, typeof(GridControl)).OfType<GridControl>().Single();

                // "Spalten hinzufügen" > "Referenzspalte...": keys Region, table Regionen, value Einwohner, OK.
                var add = (ToolStripDropDownButton)grid.ToolStrip.Items[typeof(CommandAddCalculatedColumn).FullName];
                var timer = new Timer { Interval = 500 };
                timer.Tick += (s, e) =>
                {
                    var page = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal)?.Controls.Find("LookupExpressionPage", true).FirstOrDefault();
                    if (page == null)
                        return;
                    timer.Stop();
                    Func<string, ComboBoxDropDown> box = name => (ComboBoxDropDown)page.Controls.Find(name, true)[0];
                    box("cmbSourceKeyColumn").SelectedItem = filialen.Columns["Region"];
                    box("cmbForeignTable").SelectedItem = regionen;
                    foreach (string name in new[] { "cmbForeignKeyColumn", "cmbForeignValueColumn" })
                        box(name).SelectedItem = ((IEnumerable<PropertyDescriptor>)box(name).DataSource).Single(pd => pd.Name == (name == "cmbForeignKeyColumn" ? "Region" : "Einwohner"));
                    ((Button)page.FindForm().Controls.Find("btnFinish", true)[0]).PerformClick();
                };
                // The command goes on after an await and through the Deferrer on the program's UI thread, played by the test's.
                var formerContext = System.Threading.SynchronizationContext.Current;
                var uiContext = new TestThreadContext();
                System.Threading.SynchronizationContext.SetSynchronizationContext(uiContext);
                var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                object formerUiThread = uiThread.GetValue(null);
                uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
                try
                {
                    timer.Start();
                    add.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Referenzspalte...").PerformClick();
                    var wait = System.Diagnostics.Stopwatch.StartNew();
                    while (timer.Enabled && wait.ElapsedMilliseconds < 20000)
                    {
                        uiContext.RunPending();
                        BriveVik.Common.Deferrer.RunPendingActions();
                        Application.DoEvents();
                    }
                    timer.Stop();
                }
                finally
                {
                    System.Threading.SynchronizationContext.SetSynchronizationContext(formerContext);
                    uiThread.SetValue(null, formerUiThread);
                }
                var column = filialen.Columns.Cast<Column>().Single(c => c.Caption == "Regionen.Einwohner");
                Assert.True(column.Visible && !column.Hidden);

                // Rückgängig takes it away, Wiederholen brings it back as it was.
                doc.UndoManager.Undo();
                Assert.True(column.Deleted);
                doc.UndoManager.Redo();
                Assert.False(column.Deleted);
                Assert.True(column.Visible);
                Assert.False(column.Hidden);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }
    }
}
