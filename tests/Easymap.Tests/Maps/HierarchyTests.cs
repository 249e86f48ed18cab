/*
 * Builds documents and new hierarchies through the program's wizard and command types, most of
 * which are internal and are reached by reflection via Set, Get and Call. CreateSquares writes a
 * grid of unit squares as GeoJSON and opens it as a keyed layer that serves as the root structure.
 * The district level is built from an assignment CSV: the lower row of squares goes to "S" and the
 * upper row to "N". One test aggregates a turnover table per district and checks the sums; the
 * other checks that the hierarchy factory reports its progress steps under a single action ID.
 * NewDocument is also used by GeocodingTests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BriveVik.Common.CommandSupport;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SpecialSupports;
using Xunit;

namespace Easymap.Tests.Maps
{
    // A new hierarchy as the new-hierarchy wizard makes it once its pages are filled in (the wizard's
    // StructureCommonCreationInfo handed to CreateFromStructureCreationInfoFactory.Create), with the areas
    // assigned through the wizard's existing-assignment-table page, and the aggregated table of the new district
    // level made by CommandCreateAggregatedTable. Assigning afterwards (AssignmentHelper) in a document needs the
    // planning mode, which only ActivateAggregationOps switches on after the DistrictManager licence check; that
    // check stays, so the assignments come with the wizard's table here.
    public class HierarchyTests
    {
        /// <summary>
        /// The assembly containing the aggregation types; the types are looked up in it by full
        /// name, because they cannot be referenced directly.
        /// </summary>
        static readonly Assembly Program = typeof(EMAggregationStructureComponent).Assembly;

        internal static EMDocument NewDocument()
        {
            // CreateInNewForm is non-public, so it is found by reflection; the arguments describe
            // an empty document file moniker.
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            var args = new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false);
            try
            {
                // The call runs on a newly created application, and the returned object is cast to
                // EMDocument.
                return (EMDocument)create.Invoke(EMApplication.Create(), new object[] { args, false, true });
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the exception the invoked method threw, so tests see it in place of the
                // reflection wrapper.
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Looks for a public field first and otherwise a public property of that name; if neither
        /// exists, GetProperty returns null and the call throws NullReferenceException.
        /// </summary>
        static void Set(object target, string name, object value)
        {
            Type t = target.GetType();
            FieldInfo f = t.GetField(name);
            if (f != null)
                f.SetValue(target, value);
            else
                t.GetProperty(name).SetValue(target, value);
        }

        /// <summary>
        /// Reads a public field or property, using the same lookup order as Set.
        /// </summary>
        static object Get(object target, string name)
        {
            Type t = target.GetType();
            FieldInfo f = t.GetField(name);
            return f != null ? f.GetValue(target) : t.GetProperty(name).GetValue(target);
        }

        /// <summary>
        /// Finds an instance method of any visibility by name alone, so the name must not be
        /// overloaded; inner exceptions are rethrown as in NewDocument.
        /// </summary>
        static object Call(object target, string name, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        // A layer of unit squares, columns x rows, keyed "A<col><row>", made from GeoJSON.
        static ILogicalLayer CreateSquares(string name, int columns, int rows)
        {
            // The GeoJSON goes to a shared temporary folder; the name parameter keeps each test's
            // file separate.
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-aggregation");
            Directory.CreateDirectory(folder);
            string json = Path.Combine(folder, name + ".geojson");
            var sb = new StringBuilder(@"{""type"":""FeatureCollection"",""features"":[");
            for (int x = 0; x < columns; x++)
                for (int y = 0; y < rows; y++)
                {
                    // Only the first square, (0, 0), has x + y = 0, so a comma goes before every
                    // feature except the first.
                    if (x + y > 0)
                        sb.Append(',');
                    // Square (x, y) spans longitude 8 + x to 9 + x and latitude 48 + y to 49 + y;
                    // the ring repeats its first corner to close. For example, (1, 0) is keyed
                    // "A10" and covers 9–10 by 48–49.
                    sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                        @"{{""type"":""Feature"",""properties"":{{""KEY"":""{0}""}},""geometry"":{{""type"":""Polygon"",""coordinates"":[[[{1},{2}],[{3},{2}],[{3},{4}],[{1},{4}],[{1},{2}]]]}}}}",
                        Key(x, y), 8 + x, 48 + y, 9 + x, 49 + y);
                }
            sb.Append("]}");
            File.WriteAllText(json, sb.ToString());
            // A GeoJSON physical map is created with no creation arguments and then opened from a
            // connection string pointing at the file.
            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + json);
            ILogicalLayer layer = map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            ((IHasSelectableKeyColumn)layer).KeyColumnName = "KEY";
            return layer;
        }

        static string Key(int x, int y)
        {
            // Concatenates the digits with no separator; for example, Key(2, 1) is "A21".
            return "A" + x + y;
        }

        [Fact]
        public void AggregatedTableOfANewHierarchySumsTheAreasOfEachDistrict()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-hierarchy");
            Directory.CreateDirectory(folder);
            string csv = Path.Combine(folder, "Umsatz.csv");
            var lines = new StringBuilder("KEY;Umsatz\n");
            for (int x = 0; x < 3; x++)
                for (int y = 0; y < 2; y++)
                    lines.AppendFormat(CultureInfo.InvariantCulture, "{0};{1}\n", Key(x, y), 1 + x + 10 * y);
            File.WriteAllText(csv, lines.ToString());

            EMDocument doc = NewDocument();
            try
            {
                var provider = new TextDataProvider { SeperatorChar = ';', CultureInfo = CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
                provider.Filename = csv;
                var table = new EMDataSource(doc.DataManager, provider) { Caption = "Umsatz" };
                table.AutoGenerateColumns();
                doc.CreateNewDataSource(table);
                ILogicalLayer squares = CreateSquares("hierarchy", 3, 2);
                // The wizard's existing assignment table: lower row to S, upper row to N.
                string assignments = Path.Combine(folder, "Zuordnung.csv");
                // Maps each key of row y = 0 to "S" and each key of row y = 1 to "N", six lines in
                // all.
                File.WriteAllText(assignments, "KEY;Bezirk\n" + string.Join("\n", Enumerable.Range(0, 3).SelectMany(x => new[] { Key(x, 0) + ";S", Key(x, 1) + ";N" })) + "\n");
                var refProvider = new TextDataProvider { SeperatorChar = ';', CultureInfo = CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
                refProvider.Filename = assignments;
                var refTable = new EMDataSource(doc.DataManager, refProvider) { Caption = "Zuordnung" };
                refTable.AutoGenerateColumns();
                doc.CreateNewDataSource(refTable);

                // The wizard's result: one level "Bezirke" over the squares, with the squares' turnover joined.
                object common = Activator.CreateInstance(Program.GetType("BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.StructureCommonCreationInfo"));
                object level = Activator.CreateInstance(Program.GetType("BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.StructureCreationInfo"));
                Call(level, "InitNames", 0);
                Set(level, "StructureName", "Bezirke");
                Set(level, "UseInternalReference", false);
                Set(level, "ReferenceDataSource", refTable);
                Set(level, "ReferenceFromColumn", "KEY");
                Set(level, "ReferenceToColumn", "Bezirk");
                // The access mode is an enum found by type name and parsed from its member name,
                // since the type is not referenced directly.
                Set(level, "ExternalReferenceAccessMode", Enum.Parse(Program.GetType("BriveVik.Easymap.Aggregation.Factories.CreateSelectedRefTableCopyOps"), "DirectUse"));
                ((IList)Get(common, "StructureCreationInfos")).Add(level);
                Set(common, "RootStructure", (IGeographicStructure)squares);
                Set(common, "CreateViews", false);
                // Joins the turnover table onto the squares by KEY, which the aggregated table
                // later sums.
                Set(common, "JoinSachdaten", table);
                Set(common, "JoinSachdatenKeyColumn", "KEY");
                object factory = Activator.CreateInstance(Program.GetType("BriveVik.Easymap.Aggregation.Factories.CreateFromStructureCreationInfoFactory"));
                Set(factory, "Document", doc);
                // Runs the factory, which adds a structure captioned "Bezirke" to the document;
                // Single then requires exactly one such structure.
                Call(factory, "Create", common);
                var bezirke = (EMAggregationStructureComponent)doc.AggregationStructureManager.Strukturen.Single(s => s.Caption == "Bezirke");

                // The command is created for the new district structure in this document; its
                // Properties object collects the table settings before ExecuteAsync.
                var command = (Command)Activator.CreateInstance(Program.GetType("BriveVik.Easymap.Aggregation.Commands.CommandCreateAggregatedTable"), (IGeographicStructure)bezirke, doc);
                object properties = Get(command, "Properties");
                Set(properties, "TableCaption", "Bezirke Umsatz");
                var sachdaten = new BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties();
                sachdaten.SachdatenTableName = table.Name;
                sachdaten.SachdatenAggKeyColumn = "KEY";
                // Sets the table's reference to the squares layer, so that its KEY values are read
                // as square keys.
                sachdaten.SetSachdatenBezug(doc, squares);
                // Adds column settings only for numeric columns, which includes Umsatz.
                sachdaten.AutoGenerateColumnProperties(doc, BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties.AutoGenerateColumnPropertiesModes.NumericOnly);
                Call(Get(properties, "Sachdaten"), "Add", sachdaten);
                // The settings pass the check the dialog's Finish makes and come back from the dialog, as the command takes them.
                var dlg = new BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit.DlgEditDynamicBasisdatenView("Bezirke", doc,
                    (BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties)properties, doc.DataSources);
                // ValidateSettings is non-public and is called through reflection.
                Call(dlg.PageEdit, "ValidateSettings");
                Set(command, "Properties", dlg.Properties);
                // ExecuteAsync is waited on synchronously, so the new view exists in the
                // document's data sources before the lookup below.
                command.ExecuteAsync().GetAwaiter().GetResult();
                object view = doc.DataSources.Cast<object>().Single(d => ((BriveVik.Common.ComponentModel.ILTComponent)d).Caption == "Bezirke Umsatz");
                var list = (DataSourceBase)((IListSource)view).GetList();
                Column key = list.Columns.Cast<Column>().Single(c => c.Caption == "Schlüssel");
                Column umsatz = list.Columns.Cast<Column>().Single(c => c.Caption == "Umsatz");
                // Rows with an empty key are skipped, so only the rows of the districts are summed
                // and compared.
                var sums = Enumerable.Range(0, list.Count)
                    .Where(i => !string.IsNullOrEmpty(Convert.ToString(list[key.Name, i])))
                    .ToDictionary(i => Convert.ToString(list[key.Name, i]), i => Convert.ToDouble(list[umsatz.Name, i]));
                Assert.Equal(new[] { "N", "S" }, sums.Keys.OrderBy(k => k));
                // District S sums the lower row: 1 + 2 + 3 = 6.
                Assert.Equal(1 + 2 + 3, sums["S"], 6);
                // District N sums the upper row: 11 + 12 + 13 = 36.
                Assert.Equal(11 + 12 + 13, sums["N"], 6);
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                // Runs pending finalizers before the folder is deleted, so that objects no longer
                // referenced have released what their finalizers release.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheProgressOfANewHierarchyNamesEachStepUnderOneAction()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-hierarchy-progress");
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            try
            {
                ILogicalLayer squares = CreateSquares("progress", 3, 2);
                string assignments = Path.Combine(folder, "Zuordnung.csv");
                File.WriteAllText(assignments, "KEY;Bezirk\n" + string.Join("\n", Enumerable.Range(0, 3).SelectMany(x => new[] { Key(x, 0) + ";S", Key(x, 1) + ";N" })) + "\n");
                var refProvider = new TextDataProvider { SeperatorChar = ';', CultureInfo = CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
                refProvider.Filename = assignments;
                var refTable = new EMDataSource(doc.DataManager, refProvider) { Caption = "Zuordnung" };
                refTable.AutoGenerateColumns();
                doc.CreateNewDataSource(refTable);

                object common = Activator.CreateInstance(Program.GetType("BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.StructureCommonCreationInfo"));
                object level = Activator.CreateInstance(Program.GetType("BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.StructureCreationInfo"));
                Call(level, "InitNames", 0);
                Set(level, "StructureName", "Bezirke");
                Set(level, "UseInternalReference", false);
                Set(level, "ReferenceDataSource", refTable);
                Set(level, "ReferenceFromColumn", "KEY");
                Set(level, "ReferenceToColumn", "Bezirk");
                Set(level, "ExternalReferenceAccessMode", Enum.Parse(Program.GetType("BriveVik.Easymap.Aggregation.Factories.CreateSelectedRefTableCopyOps"), "DirectUse"));
                ((IList)Get(common, "StructureCreationInfos")).Add(level);
                Set(common, "RootStructure", (IGeographicStructure)squares);
                // No turnover table is joined here; only the structure is created and its progress
                // reports are observed.
                Set(common, "CreateViews", false);
                object factory = Activator.CreateInstance(Program.GetType("BriveVik.Easymap.Aggregation.Factories.CreateFromStructureCreationInfoFactory"));
                Set(factory, "Document", doc);
                // What the document's progress display gets: the text of each report and the action it belongs to.
                var reports = new List<Tuple<string, Guid>>();
                ((BriveVik.Common.Interfaces.IProgressReporter)factory).ProgressChanged += (sender, e) => reports.Add(Tuple.Create(e.Text, e.ActionID));
                Call(factory, "Create", common);

                // At least two different texts show that more than one step was named.
                Assert.True(reports.Select(r => r.Item1).Distinct().Count() > 1);
                // All reports carry the same action ID, so they are displayed as a single action.
                Assert.Single(reports.Select(r => r.Item2).Distinct());
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Directory.Delete(folder, true);
            }
        }
    }
}
