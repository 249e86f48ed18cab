/*
 * Checks calculated columns on document tables: substring, lookup, score, geocoding and formula
 * columns. They are made through their factories, the legacy conversion or the table window's
 * menu, then their values, undo and redo, paste and reload, and dialog choices are asserted.
 * CalculatedColumnDocument is an xUnit class fixture: one document and one temp folder serve every
 * test of the class and are removed after the last one. AddTable writes each table's CSV into that
 * folder under its caption. Modal dialogs are driven by timers, and work the program posts to its
 * UI thread is pumped by the test thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.CalculatedData.LegacyColumns;
using BriveVik.Easymap.App.CalculatedData.Score;
using BriveVik.Easymap.App.CalculatedData.SubstringExpression;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Easymap.App.ControlUI.CommonCommands.GridControlCommands;
using BriveVik.Easymap.Controls.GridControl;
using System.Windows.Forms;
using Xunit;

namespace Easymap.Tests.Data
{
    /// <summary>
    /// One document for the class: a second main window in the same process crashes Mono's WinForms
    /// (SIGSEGV after a ScrollBar range error), so the tests share it.
    /// </summary>
    public sealed class CalculatedColumnDocument : IDisposable
    {
        /// <summary>
        /// The document comes first; the folder gets a random suffix, so each fixture has its own.
        /// </summary>
        public CalculatedColumnDocument()
        {
            Document = NewDocument();
            Folder = Path.Combine(Path.GetTempPath(), "calccol" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
        }

        public EMDocument Document { get; }

        public string Folder { get; }

        /// <summary>
        /// xUnit calls this once after the class's last test. The document is closed before the
        /// folder holding its CSV files is deleted with its contents.
        /// </summary>
        public void Dispose()
        {
            EMApplication.Current.CloseDocument(Document, false);
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// The document the program makes after its licence check (EMApplication.CreateInNewForm):
        /// a new main window and EMDocument.New in it, both internal to the program.
        /// </summary>
        private static EMDocument NewDocument()
        {
            EMApplication app = EMApplication.Create();
            // MainForm is found by name and built through a constructor taking false, which may be
            // non-public. EMDocument.New is a non-public static method invoked with an empty file
            // moniker and that form, and the document is registered with the application.
            Type mainFormType = typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.MainForm", true);
            object form = Activator.CreateInstance(mainFormType, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { false }, null);
            MethodInfo newDoc = typeof(EMDocument).GetMethod("New", BindingFlags.Static | BindingFlags.NonPublic);
            var args = new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false);
            EMDocument doc = (EMDocument)newDoc.Invoke(null, new object[] { args, form });
            app.AddDocument(doc);
            return doc;
        }
    }

    /// <summary>
    /// The fixture comes in through the constructor. Tests using m_Fixture.Document add their
    /// tables to that one shared document; the save-and-reload test makes its own.
    /// </summary>
    public class CalculatedColumnTests : IClassFixture<CalculatedColumnDocument>
    {
        private readonly CalculatedColumnDocument m_Fixture;

        public CalculatedColumnTests(CalculatedColumnDocument fixture)
        {
            m_Fixture = fixture;
        }

        /// <summary>
        /// A table of the document read from a CSV file the test writes, as the import does it.
        /// </summary>
        private static EMDataSource AddTable(EMDocument doc, string folder, string caption, string csv)
        {
            string file = Path.Combine(folder, caption + ".csv");
            File.WriteAllText(file, csv);
            // Semicolon-separated with the invariant culture, so 1.5 reads as a number; headers
            // and column types are taken from the file.
            var provider = new TextDataProvider
            {
                SeperatorChar = ';',
                CultureInfo = CultureInfo.InvariantCulture,
                AutoDetectColumnHeaders = true,
                AutoDetectDataTypes = true
            };
            provider.Filename = file;
            var table = new EMDataSource(doc.DataManager, provider) { Caption = caption };
            table.AutoGenerateColumns();
            // The table stays in the shared document, so later tests in the class see it too.
            doc.CreateNewDataSource(table);
            return table;
        }

        /// <summary>
        /// One value per row, index 0 to Count - 1; an empty table gives an empty array.
        /// </summary>
        private static object[] Values(DataSourceBase table, Column column)
        {
            return Enumerable.Range(0, table.Count).Select(i => table[column, i]).ToArray();
        }

        [Fact]
        public void SubstringColumnFromItsFactoryCalculatesEachRowAndUndoRemovesIt()
        {
            EMDocument doc = m_Fixture.Document;
            string folder = m_Fixture.Folder;
            EMDataSource table = AddTable(doc, folder, "Standorte", "Name;Umsatz\nNordstadt;1.5\nSuedhafen;20.25\nWestend;7\n");

            // As the program sets a substring column up (LegacyColumnConversion): the factory
            // makes the column, the expression function writes the expression.
            var factory = new SubstringExpressionColumnFactory { Document = doc };
            var column = (ExpressionColumn)factory.Create(table).Single();
            Assert.IsType<SubstringExpression>(column.ExpressionFunction);
            column.Caption = "Kurz";
            // Mid from 2 with length 3 gives "ord" from "Nordstadt", "ued" from "Suedhafen" and
            // "est" from "Westend". Position 2 is thus the second character.
            column.Expression = SubstringExpression.GetExpression(SubstringExpressionMode.Mid, table.Columns["Name"].PropertyDescriptor, 2, 3);
            factory.Insert(table, column);

            Assert.Contains(column, table.Columns.Cast<Column>());
            Assert.Equal(new object[] { "ord", "ued", "est" }, Values(table, column));

            // A single Undo is expected to take back the insertion, marking the same column object
            // Deleted.
            doc.UndoManager.Undo();
            Assert.True(column.Deleted);
        }

        [Fact]
        public void LookupColumnSumsTheValuesOfTheSecondTableByKey()
        {
            EMDocument doc = m_Fixture.Document;
            string folder = m_Fixture.Folder;
            EMDataSource filialen = AddTable(doc, folder, "Filialen", "Name;Region\nA;N\nB;S\nC;W\nD;N\n");
            EMDataSource regionen = AddTable(doc, folder, "Regionen", "Region;Einwohner\nN;100\nS;40\nN;25\nO;9\n");

            // An old reference column of a document; the upgrade turns it into a lookup
            // expression column (LookupExpressionColumnFactory + LookupExpression).
            var legacy = new EMReferenceColumn("Einwohner je Region")
            {
                ForeignTableName = regionen.Name,
                LocalKeyColumnName = "Region",
                ForeignKeyColumnName = "Region",
                ForeignValueColumnName = "Einwohner",
                AggregationMode = AggregationMode.Sum
            };
            filialen.Columns.Add(legacy);
            // Conversion must replace the reference column with one expression column named
            // LookupExpression and remove the legacy column.
            new LegacyColumnConversion { Document = doc }.ConvertLegacyColumns(filialen);

            var column = filialen.Columns.Cast<Column>().OfType<ExpressionColumn>().Single();
            Assert.Equal("LookupExpression", column.ExpressionName);
            Assert.DoesNotContain(legacy, filialen.Columns.Cast<Column>());

            // Trace: Filialen A, B, C, D have regions N, S, W, N. Regionen has N twice (100 and
            // 25) and S once (40). Summing by key gives 125 for A and D and 40 for B. W has no
            // match, so C gets null or DBNull, and O matches no row. Six decimal places are
            // compared.
            object[] values = Values(filialen, column);
            Assert.Equal(125.0, Convert.ToDouble(values[0], CultureInfo.InvariantCulture), 6);
            Assert.Equal(40.0, Convert.ToDouble(values[1], CultureInfo.InvariantCulture), 6);
            Assert.True(values[2] == null || values[2] is DBNull);
            Assert.Equal(125.0, Convert.ToDouble(values[3], CultureInfo.InvariantCulture), 6);
        }

        [Fact]
        public void AnOldReferenceColumnWhoseKeyColumnIsGoneIsKeptByTheUpgrade()
        {
            EMDocument doc = m_Fixture.Document;
            string folder = m_Fixture.Folder;
            // The local table has Bezirk, not Region, so the local key cannot be found; the legacy
            // column must stay and no expression column be added.
            EMDataSource filialen = AddTable(doc, folder, "Filialen ohne Region", "Name;Bezirk\nA;N\nB;S\n");
            EMDataSource regionen = AddTable(doc, folder, "Regionen je Bezirk", "Region;Einwohner\nN;100\nS;40\n");

            // An old reference column keyed on "Region", a column the table no longer has.
            var legacy = new EMReferenceColumn("Einwohner je Region")
            {
                ForeignTableName = regionen.Name,
                LocalKeyColumnName = "Region",
                ForeignKeyColumnName = "Region",
                ForeignValueColumnName = "Einwohner",
                AggregationMode = AggregationMode.Sum
            };
            filialen.Columns.Add(legacy);
            new LegacyColumnConversion { Document = doc }.ConvertLegacyColumns(filialen);

            Assert.Contains(legacy, filialen.Columns.Cast<Column>());
            Assert.Empty(filialen.Columns.Cast<Column>().OfType<ExpressionColumn>());
        }

        /// <summary>
        /// The table window of filialen, "Spalten hinzufügen" > "Referenzspalte...": keys Region, the table regionen, its value
        /// column Einwohner, the match type left as shown (returned), OK.
        /// </summary>
        private static string AddReferenceColumn(EMDocument doc, EMDataSource filialen, EMDataSource regionen)
        {
            // The table window is opened by blocking on its task; the single grid bound to
            // filialen is then looked up on the document.
            BriveVik.Easymap.App.ControlUI.TabellenauswahlControlUI.ShowTableViewAsync(null, doc, filialen).GetAwaiter().GetResult();
            var grid = doc.FindBoundComponents(filialen, null, typeof(GridControl)).OfType<GridControl>().Single();

            // "Spalten hinzufügen" lists the kinds of calculated columns; the user picks "Referenzspalte...".
            var add = (ToolStripDropDownButton)grid.ToolStrip.Items[typeof(CommandAddCalculatedColumn).FullName];
            ToolStripItem reference = add.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Referenzspalte...");

            // In its dialog the keys, the second table and its value column are chosen, the match type is left
            // as shown, then OK.
            string matchType = null;
            // Polls every 500 ms for the last modal form holding a LookupExpressionPage. Once
            // found, it stops, fills the combo boxes, records the match type's text and clicks
            // Finish.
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
                // The foreign key and value boxes list PropertyDescriptors of regionen, so the
                // entry is picked from each box's DataSource by name rather than set to a Column.
                foreach (string name in new[] { "cmbForeignKeyColumn", "cmbForeignValueColumn" })
                    box(name).SelectedItem = ((IEnumerable<PropertyDescriptor>)box(name).DataSource).Single(pd => pd.Name == (name == "cmbForeignKeyColumn" ? "Region" : "Einwohner"));
                matchType = page.Controls.Find("cmbMatchType", true)[0].Text;
                ((Button)page.FindForm().Controls.Find("btnFinish", true)[0]).PerformClick();
            };
            // The command goes on after an await and through the Deferrer on the program's UI thread, played by the test's.
            var formerContext = System.Threading.SynchronizationContext.Current;
            var uiContext = new TestThreadContext();
            System.Threading.SynchronizationContext.SetSynchronizationContext(uiContext);
            // The Deferrer's static nThreadID is set to this thread's id, so its queued actions
            // treat the test thread as the UI thread. Both it and the synchronization context are
            // restored in finally.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                timer.Start();
                reference.PerformClick();
                var wait = System.Diagnostics.Stopwatch.StartNew();
                // Pumps for up to 20 s while the timer is enabled: continuations posted to the
                // test context, the Deferrer's queued actions, then window messages so the timer
                // can tick. The timer stops itself after Finish, which ends the loop.
                while (timer.Enabled && wait.ElapsedMilliseconds < 20000)
                {
                    uiContext.RunPending();
                    BriveVik.Common.Deferrer.RunPendingActions();
                    Application.DoEvents();
                }
                // Stopped here as well in case the 20 s ran out before the dialog appeared.
                timer.Stop();
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(formerContext);
                uiThread.SetValue(null, formerUiThread);
            }

            // Still null if the dialog never showed.
            return matchType;
        }

        /// <summary>
        /// Regions N, S, W against Gebiete N 100, S 40, N 25 give 125, 40 and no value for W. The
        /// default match type must read Exakt, and the caption is the foreign table's caption, a
        /// dot, then the value column.
        /// </summary>
        [Fact]
        public void ReferenceColumnFromTheTableWindowsDropDownLooksUpTheValuesUnderItsCaption()
        {
            EMDocument doc = m_Fixture.Document;
            EMDataSource filialen = AddTable(doc, m_Fixture.Folder, "Kunden", "Name;Region\nA;N\nB;S\nC;W\n");
            EMDataSource regionen = AddTable(doc, m_Fixture.Folder, "Gebiete", "Region;Einwohner\nN;100\nS;40\nN;25\n");
            string matchType = AddReferenceColumn(doc, filialen, regionen);

            Assert.Equal("Exakt", matchType);
            var column = filialen.Columns.Cast<Column>().OfType<ExpressionColumn>().Single();
            Assert.Equal("Gebiete.Einwohner", column.Caption);
            object[] values = Values(filialen, column);
            Assert.Equal(125.0, Convert.ToDouble(values[0], CultureInfo.InvariantCulture), 6);
            Assert.Equal(40.0, Convert.ToDouble(values[1], CultureInfo.InvariantCulture), 6);
            Assert.True(values[2] == null || values[2] is DBNull);
        }

        [Fact]
        public void WiederholenOfAReferenceColumnFromTheTableWindowBringsItBackVisible()
        {
            EMDocument doc = m_Fixture.Document;
            EMDataSource filialen = AddTable(doc, m_Fixture.Folder, "Filialen2", "Name;Region\nA;N\nB;S\n");
            EMDataSource regionen = AddTable(doc, m_Fixture.Folder, "Regionen2", "Region;Einwohner\nN;100\nS;40\n");
            AddReferenceColumn(doc, filialen, regionen);
            var column = filialen.Columns.Cast<Column>().Single(c => c.Caption == "Regionen2.Einwohner");
            // Visible and not Hidden is checked before the undo, so the redo can be compared with
            // it.
            Assert.True(column.Visible && !column.Hidden);

            // Rückgängig takes it away, Wiederholen brings it back as it was.
            doc.UndoManager.Undo();
            Assert.True(column.Deleted);
            doc.UndoManager.Redo();
            Assert.False(column.Deleted);
            Assert.True(column.Visible);
            Assert.False(column.Hidden);
        }

        [Fact]
        public void GeocodingDialogOffersTheServicesCountriesAndProvidersAndTheColumnSendsTheChosenCountry()
        {
            EMDataSource kunden = AddTable(m_Fixture.Document, m_Fixture.Folder, "Adressen", "Strasse;Hausnummer;PLZ;Ort\nKönigstraße;12;70173;Stuttgart\n");
            // The local server answers on the port of the configured geocoder base URL and knows
            // one address.
            using (var server = new XServer.LocalXServer(new Uri(BriveVik.GeocoderService.Clients.GeocoderServiceClientBase.GetConfiguredBaseUrl()).Port))
            {
                server.Addresses.Add(new XServer.KnownAddress { Street = "Königstraße", Housenumber = "12", Postal = "70173", City = "Stuttgart", Country = "DE", Lat = 48.7784, Lon = 9.18 });
                // What "Spalten hinzufügen > Adressgeokodierung..." runs (CommandInsertCalculatedColumn): its factory on the table.
                var factory = (EMCalculatedColumnFactory)Activator.CreateInstance(typeof(EMCalculatedColumnFactory).Assembly.GetType("BriveVik.Easymap.App.CalculatedData.Factories.GeocodeExpressionColumnFactory"), true);
                factory.Document = m_Fixture.Document;

                // In its dialog the country is chosen from its list once the service has answered, then OK. The
                // answers go on on the program's UI thread, played by the test's.
                var uiContext = new TestThreadContext();
                object[] countries = null, providers = null;
                int ticks = 0;
                var timer = new Timer { Interval = 500 };
                timer.Tick += (s, e) =>
                {
                    // Each tick first runs continuations posted to the test context, so the
                    // service's answers reach the dialog while CreateAndInsert waits in its modal
                    // loop.
                    uiContext.RunPending();
                    Func<Control, IEnumerable<Control>> all = null;
                    // Lists a control's descendants depth-first; it is declared null first so the
                    // lambda can call itself.
                    all = c => c.Controls.Cast<Control>().SelectMany(ch => new[] { ch }.Concat(all(ch)));
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                    var settings = dialog == null ? null : all(dialog).OfType<CommitablePropertyGrid>().FirstOrDefault();
                    if (settings == null)
                        return;
                    var rows = settings.GridItems.OfType<TypeDescriptorSettingsGridItem>().ToDictionary(r => r.PropertyDescriptor.Name);
                    countries = rows["DefaultCountry"].GetStandardValues().ToArray();
                    providers = rows["Provider"].GetStandardValues().ToArray();
                    // Waits up to 10 ticks (about 5 s) for the country list to include DE, then
                    // goes on with what it has; the asserts below show the lists it got.
                    if (!countries.Contains("DE") && ++ticks < 10)
                        return;
                    timer.Stop();
                    // The first offered country is chosen; the assert below expects the list to be
                    // exactly DE.
                    rows["DefaultCountry"].PropertyValue = countries[0];
                    ((Button)dialog.Controls.Find("btnFinish", true)[0]).PerformClick();
                };
                var formerContext = System.Threading.SynchronizationContext.Current;
                System.Threading.SynchronizationContext.SetSynchronizationContext(uiContext);
                try
                {
                    timer.Start();
                    Assert.True(factory.CreateAndInsert(kunden));
                }
                finally
                {
                    timer.Stop();
                    System.Threading.SynchronizationContext.SetSynchronizationContext(formerContext);
                }

                Assert.Equal(new object[] { "DE" }, countries);
                Assert.Contains("pags", providers);
                // The geocoder sends the column's country as its expression names it.
                var column = kunden.Columns.Cast<Column>().OfType<ExpressionColumn>().Single();
                // The expression carries the country and the provider as quoted arguments, in that
                // order.
                Assert.Contains(", \"DE\", \"pags\",", column.Expression);
            }
        }

        [Fact]
        public void GeocodingColumnSendsANumberPostalCodeAsItsDigits()
        {
            // PLZ is read as numbers (shown "70,173.00"). Two rows, as the column keeps its last row's value.
            EMDataSource kunden = AddTable(m_Fixture.Document, m_Fixture.Folder, "Kunden", "Strasse;PLZ;Ort\nKönigstraße;70173;Stuttgart\nMarktplatz;69117;Heidelberg\n");
            using (var server = new XServer.LocalXServer(new Uri(BriveVik.GeocoderService.Clients.GeocoderServiceClientBase.GetConfiguredBaseUrl()).Port))
            {
                server.Addresses.Add(new XServer.KnownAddress { Street = "Königstraße", Housenumber = "12", Postal = "70173", City = "Stuttgart", Country = "DE", Lat = 48.7784, Lon = 9.18 });
                // The column as the dialog writes it, for Strasse, PLZ and Ort.
                var factory = (EMCalculatedColumnFactory)Activator.CreateInstance(typeof(EMCalculatedColumnFactory).Assembly.GetType("BriveVik.Easymap.App.CalculatedData.Factories.GeocodeExpressionColumnFactory"), true);
                factory.Document = m_Fixture.Document;
                var column = (ExpressionColumn)factory.Create(kunden).Single();
                column.Expression = BriveVik.Easymap.App.CalculatedData.GeocodeExpression.GeocodeExpression.GetExpression(
                    new BriveVik.Maps.Services.Geocoding.AdressGeocoding.AdressGeocodeSettings { StreetCol = "Strasse", PlzCol = "PLZ", OrtCol = "Ort", DefaultCountry = "DE" });
                factory.Insert(kunden, column);

                // The address is looked up in the background; the service rates the postal code as it got it.
                object value = null;
                var wait = System.Diagnostics.Stopwatch.StartNew();
                // Polls every 50 ms, for up to 20 s, until the first row's value is a
                // GeocodeResult; until then the background lookup leaves some other value there.
                while (!((value = Values(kunden, column)[0]) is BriveVik.Easymap.App.Geocoder.GeocodeResult) && wait.ElapsedMilliseconds < 20000)
                    System.Threading.Thread.Sleep(50);
                var result = Assert.IsAssignableFrom<BriveVik.Easymap.App.Geocoder.GeocodeResult>(value);
                Assert.Equal(100, BriveVik.GeocoderService.Models.Geocoder.GeocodeResultQuality.FromString(result.Quality).Postal);
            }
        }

        [Fact]
        public void ScoreColumnWeighsThePercentOfEachColumnsMaximum()
        {
            EMDocument doc = m_Fixture.Document;
            EMDataSource table = AddTable(doc, m_Fixture.Folder, "Bewertung", "Name;Umsatz;Kunden\nA;10;5\nB;20;20\nC;5;10\n");

            // What the score dialog writes (ScoreExpression.EditStatement): Umsatz weighted 1,
            // Kunden weighted 3, each in percent of its largest value.
            var factory = new ScoreExpressionColumnFactory { Document = doc };
            var column = (ExpressionColumn)factory.Create(table).Single();
            Column umsatz = table.Columns["Umsatz"];
            Column kunden = table.Columns["Kunden"];
            column.Caption = "Score";
            column.Expression = ScoreExpression.GetExpression(ScoreModes.AddValuePercents,
                new[] { umsatz.ToTag(), kunden.ToTag() }, new[] { umsatz.Name, kunden.Name }, new[] { 1.0, 3.0 });
            factory.Insert(table, column);

            // (1 * U / 20 * 100 + 3 * K / 20 * 100) / 4
            double[] expected = { (50 + 3 * 25) / 4.0, (100 + 3 * 100) / 4.0, (25 + 3 * 50) / 4.0 };
            object[] values = Values(table, column);
            for (int i = 0; i < expected.Length; i++)
                Assert.Equal(expected[i], Convert.ToDouble(values[i], CultureInfo.InvariantCulture), 6);
        }

        /// <summary>
        /// A Score and a Teilstring column on a table, the table copied and pasted on the Tabellen page of Tabellen verwalten,
        /// Datei > Speichern and the document opened again: both tables compute the same values.
        /// </summary>
        [Fact]
        public void ScoreAndTeilstringColumnsAreSavedOpenedAgainAndPastedWithTheirTable()
        {
            // Uses its own document, since it is saved and reloaded; SaveAndReload replaces doc
            // through ref, and the finally closes whichever document doc then holds.
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            EMDataSource table = AddTable(doc, m_Fixture.Folder, "Rangliste", "Name;Umsatz\nNord;150\nSued;80\n");
            var score = new ScoreExpressionColumnFactory { Document = doc };
            var column = (ExpressionColumn)score.Create(table).Single();
            Column umsatz = table.Columns["Umsatz"];
            column.Expression = ScoreExpression.GetExpression(ScoreModes.AddValuePercents, new[] { umsatz.ToTag() }, new[] { umsatz.Name }, new[] { 1.0 });
            score.Insert(table, column);
            var substring = new SubstringExpressionColumnFactory { Document = doc };
            column = (ExpressionColumn)substring.Create(table).Single();
            column.Expression = SubstringExpression.GetExpression(SubstringExpressionMode.Mid, table.Columns["Name"].PropertyDescriptor, 2, 3);
            substring.Insert(table, column);
            // Each non-deleted table becomes its caption followed by every expression column's
            // name and row values, converted with the invariant culture, so both tables can be
            // compared as strings.
            Func<EMDocument, string[]> computed = d => d.DataManager.DataSources.OfType<EMDataSource>().Where(t => !t.Deleted).Select(t => t.Caption + ": "
                + string.Join(" ", t.Columns.Cast<Column>().OfType<ExpressionColumn>().SelectMany(c => new object[] { c.ExpressionName }.Concat(Values(t, c))).Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))).ToArray();

            // Score: Umsatz 150 and 80 against a maximum of 150 give 100 and 53.33…; Mid 2, 3 on
            // Nord and Sued gives ord and ued. The pasted copy is captioned Rangliste (2).
            var expected = new[] { "Rangliste: ScoreExpression 100 53.3333333333333 SubstringExpression ord ued", "Rangliste (2): ScoreExpression 100 53.3333333333333 SubstringExpression ord ued" };
            try
            {
                TableSettingsTests.CopyAndPasteOnTheTablesPage(doc, "Rangliste");
                Assert.Equal(expected, computed(doc));
                doc = Easymap.Tests.Programs.DocumentReloadTests.SaveAndReload(ref doc, Path.Combine(m_Fixture.Folder, "Rangliste.empx"));
                Assert.Equal(expected, computed(doc));
            }
            finally
            {
                if (doc != null)
                    EMApplication.Current.CloseDocument(doc, false);
            }
        }
    
        [Fact]
        public void ScoreDialogOffersTheNumberColumnsOfTheTable()
        {
            EMDataSource table = AddTable(m_Fixture.Document, m_Fixture.Folder, "Auswahl", "Name;Umsatz\nA;1.5\nB;2\n");

            // The score dialog's settings object and the row its settings grid shows for "Spalte".
            object settings = Activator.CreateInstance(typeof(ScoreExpression).GetNestedType("ScoreSettings", BindingFlags.NonPublic), table);
            var row = new TypeDescriptorSettingsGridItem(settings, TypeDescriptor.GetProperties(settings)["Column1"]);

            object[] captions = row.GetStandardValues().ToArray();
            Assert.Contains("Umsatz", captions);
            Assert.DoesNotContain("Name", captions);
        }

        [Fact]
        public void FormulaColumnDatumWocheCountsTheFirstDaysOfJanuaryToTheOldYearsLastWeek()
        {
            var dates = new System.Data.DataTable("Termine");
            dates.Columns.Add("Datum", typeof(DateTime));
            foreach (int day in new[] { 1, 3, 4 })
                dates.Rows.Add(new DateTime(2021, 1, day));
            // A plain DataSource over a DataTable, so the fixture's document is not involved.
            var table = new DataSource(dates, true) { Name = "Termine" };

            // A formula column DatumWoche([Datum]): Friday 1 and Sunday 3 January 2021 lie in the
            // last ISO week of 2020, Monday 4 January starts the first week of 2021.
            var column = new ExpressionColumn(table) { Caption = "Woche", Expression = "DatumWoche([Datum])" };
            table.Columns.Add(column);

            // The week is written as year, hyphen, two-digit week number.
            Assert.Equal(new object[] { "2020-53", "2020-53", "2021-01" }, Values(table, column));
        }
    }
}
