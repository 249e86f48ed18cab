using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Common.Internal;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SpecialSupports;
using Xunit;

namespace Easymap.Tests.Maps
{
    // The territory functions sit behind the DistrictManager licence (AcquireDMLicense); these tests
    // start behind it, with the structures and the algorithm calls the plugin's commands use.
    public class TerritoryTests
    {
        // A layer of unit squares, columns x rows, keyed "A<col><row>", made from GeoJSON.
        internal static ILogicalLayer CreateSquares(string name, int columns, int rows)
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory");
            Directory.CreateDirectory(folder);
            string json = Path.Combine(folder, name + ".geojson");
            var sb = new StringBuilder(@"{""type"":""FeatureCollection"",""features"":[");
            for (int x = 0; x < columns; x++)
                for (int y = 0; y < rows; y++)
                {
                    if (x + y > 0)
                        sb.Append(',');
                    sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                        @"{{""type"":""Feature"",""properties"":{{""KEY"":""{0}""}},""geometry"":{{""type"":""Polygon"",""coordinates"":[[[{1},{2}],[{3},{2}],[{3},{4}],[{1},{4}],[{1},{2}]]]}}}}",
                        Key(x, y), 8 + x, 48 + y, 9 + x, 49 + y);
                }
            sb.Append("]}");
            File.WriteAllText(json, sb.ToString());
            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + json);
            ILogicalLayer layer = map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            ((IHasSelectableKeyColumn)layer).KeyColumnName = "KEY";
            return layer;
        }

        static string Key(int x, int y)
        {
            return "A" + x + y;
        }

        // A district structure over baseLayer as the new-hierarchy wizard sets it up: an assignment
        // table From/To/_RefLockState and a district table _Key/_Name/_Fill/_Weight/_LockState.
        static AggregationStructureComponent CreateDistricts(IGeographicStructure baseLayer, IDictionary<string, string> assignment)
        {
            var refTable = new DataTable();
            refTable.Columns.Add("From", typeof(string));
            refTable.Columns.Add("To", typeof(string));
            var refLockColumn = refTable.Columns.Add("_RefLockState", typeof(ushort));
            refLockColumn.DefaultValue = (ushort)ReferenceLockStates.NewUnlocked();
            refLockColumn.AllowDBNull = false;
            foreach (var pair in assignment)
                refTable.Rows.Add(pair.Key, pair.Value);
            var reference = new DataSourceReference();
            reference.FromColumnName = "From";
            reference.ToColumnName = "To";
            reference.LockColumnName = "_RefLockState";
            reference.DataSource = new DataSource(refTable, true);

            var districtTable = new DataTable();
            districtTable.Columns.Add("_Key", typeof(string));
            districtTable.Columns.Add("_Name", typeof(string));
            districtTable.Columns.Add("_Fill", typeof(string));
            districtTable.Columns.Add("_Weight", typeof(double));
            var lockColumn = districtTable.Columns.Add("_LockState", typeof(ushort));
            lockColumn.DefaultValue = ((UshortConvertible)DistrictLockStates.NewAllowAll()).ToUshort();
            foreach (string district in assignment.Values.Distinct())
                districtTable.Rows.Add(district, district, "#808080", 1.0);
            var store = new DataSourceBasedDistrictDataProvider();
            store.DataSource = new DataSource(districtTable, true);
            store.KeyColumnName = "_Key";
            store.NameColumnName = "_Name";
            store.FillColumnName = "_Fill";
            store.WeightColumnName = "_Weight";
            store.LockStatesColumnName = "_LockState";

            var districts = new AggregationStructureComponent();
            districts.BaseLayer = baseLayer;
            districts.Reference = reference;
            districts.DistrictPropertyStore = store;
            Assert.True(districts.Ready);
            return districts;
        }

        static Color FillOf(AggregationStructure districts, object key)
        {
            return ((SolidBrush)districts.DistrictPropertyStore.GetDistrictData(key).Fill).Color;
        }

        [Fact]
        public void ColourOptimisationGivesNeighbouringDistrictsDifferentColours()
        {
            // 5 x 4 squares, each its own district: 20 districts, so the colours are placed by
            // the neighbourhood, not only by position.
            ILogicalLayer squares = CreateSquares("colour", 5, 4);
            var assignment = new Dictionary<string, string>();
            for (int x = 0; x < 5; x++)
                for (int y = 0; y < 4; y++)
                    assignment[Key(x, y)] = "D" + x + y;
            var districts = CreateDistricts((IGeographicStructure)squares, assignment);

            // As CommandFarboptimierung without a dialog: base layer, structure, neighbour mode.
            var options = new FarboptimierungOptionen();
            options.Typ = FarboptimierungOptionen.Optimierungstyp.Nachbarn;
            options.Saturation = 0.8235294F;
            options.Luminance = 0.7647059F;
            var hier = new MStructureHierarchy();
            hier.Structures = new IGeographicStructure[] { (IGeographicStructure)squares, districts };
            options.SkipLargestAggregates = hier.Structures.Length > 2;
            hier.DoFarboptimierung(options);

            Assert.False(options.Failed);
            // Squares sharing an edge or a corner are neighbours; their colours lie clearly apart.
            double closest = 360;
            for (int x = 0; x < 5; x++)
                for (int y = 0; y < 4; y++)
                {
                    Color c = FillOf(districts, "D" + x + y);
                    Assert.NotEqual(Color.FromArgb(128, 128, 128).ToArgb(), c.ToArgb());
                    for (int dx = -1; dx <= 1; dx++)
                        for (int dy = -1; dy <= 1; dy++)
                        {
                            if ((dx == 0 && dy == 0) || x + dx < 0 || x + dx >= 5 || y + dy < 0 || y + dy >= 4)
                                continue;
                            float diff = System.Math.Abs(c.GetHue() - FillOf(districts, "D" + (x + dx) + (y + dy)).GetHue());
                            closest = System.Math.Min(closest, System.Math.Min(diff, 360 - diff));
                        }
                }
            Assert.True(closest >= 20, "neighbouring hues " + closest + " degrees apart");
        }

        // Two neighbouring regions; the first keeps a preset yellow.
        class YellowAndFree : INachbarEnumerator
        {
            public override void GetNachbarn(uint dw, List<uint> nachbarn)
            {
                nachbarn.Add(1 - dw);
            }

            public override PointF GetMittelpunkt(uint dw)
            {
                return new PointF(dw, 0);
            }

            public override Color GetFixedColor(uint dw)
            {
                return dw == 0 ? Color.FromArgb(255, 255, 0) : Color.Empty;
            }
        }

        [Fact]
        public void ColourOptimisationMovesAwayFromTheHueOfAPresetNeighbour()
        {
            var colours = new Color[0];
            new CFarboptimierung(2).CalcBaseColors(2, new YellowAndFree(), ref colours);

            // Yellow lies at 60 degrees; the free region goes 120 degrees away from it.
            Assert.InRange(colours[1].GetHue(), 170f, 190f);
        }

        [Fact]
        public void NeighboursAreFoundAgainAfterTheyWereInvalidated()
        {
            ILogicalLayer squares = CreateSquares("neighbours", 3, 1);
            var hier = new MStructureHierarchy();
            hier.Structures = new IGeographicStructure[] { (IGeographicStructure)squares };
            CGeoEbene level = new CGeographie(hier).GetFeinsteEbene();
            var before = new List<uint>();
            level.GetAreaNeighbours(1, before);

            // As after an assignment: the neighbour table is dropped and read again.
            level.InvalidateNeighbours();
            var after = new List<uint>();
            level.GetAreaNeighbours(1, after);

            Assert.NotEmpty(before);
            Assert.Equal(before, after);
        }

        // Writes the optimisation's assignments into the structure's reference, as the plugin's
        // OptimierungAssignmentAdapter does (batched between Begin and End).
        class ReferenceAssignment : ISimpleAssignment
        {
            public void BeginComplexAssignment(AggregationStructure destination)
            {
                ((System.ComponentModel.ISupportInitialize)destination.Reference).BeginInit();
            }

            public void DoAssignment(AggregationStructure destination, object baseKey, object destinationKey, bool allowDelay)
            {
                ((IWritableReference)destination.Reference).SetReference(baseKey, new[] { destinationKey }, ReferenceUpdateMode.ReplaceExisting);
            }

            public void EndComplexAssignment(AggregationStructure destination)
            {
                ((System.ComponentModel.ISupportInitialize)destination.Reference).EndInit();
            }
        }

        [Fact]
        public void TerritoryOptimisationBalancesTheGivenValue()
        {
            // 3 x 2 squares with a turnover each, all but one in district D1 at the start.
            ILogicalLayer squares = CreateSquares("balance", 3, 2);
            var turnover = new DataTable();
            turnover.Columns.Add("KEY", typeof(string));
            turnover.Columns.Add("Umsatz", typeof(double));
            var values = new Dictionary<string, double>();
            var assignment = new Dictionary<string, string>();
            for (int x = 0; x < 3; x++)
                for (int y = 0; y < 2; y++)
                {
                    values[Key(x, y)] = 10 + 10 * (2 * x + y);
                    turnover.Rows.Add(Key(x, y), values[Key(x, y)]);
                    assignment[Key(x, y)] = x == 2 && y == 1 ? "D2" : "D1";
                }
            var districts = CreateDistricts((IGeographicStructure)squares, assignment);

            // As CommandGebietsoptimierung after the wizard: base layer and structure, the value
            // to balance from the table, two districts on the structure's level.
            var options = new Optimierungsoptionen();
            options.Method = Optimierungsoptionen.Optimierungstyp.Ausgleichen;
            options.Data = new DataSourceAdapter
            {
                DataTable = new DataSource(turnover, true),
                KeyColumnName = "KEY",
                ValueColumnName = "Umsatz",
                MatchingStructure = (IGeographicStructure)squares
            };
            options.EbenenOptionen[districts] = new Optimierungsoptionen.EbenenOptimierungsoptionen { AnzahlGebiete = 2 };
            var hier = new MStructureHierarchy();
            hier.Structures = new IGeographicStructure[] { (IGeographicStructure)squares, districts };
            hier.Assignment = new ReferenceAssignment();
            hier.DoOptimierung(options);

            // Every area lies in exactly one of the two districts (an unassigned one would read
            // DBNull), and the turnovers are balanced: 100 and 110 is the best split of 210.
            var sums = new Dictionary<string, double>();
            foreach (var area in values)
            {
                string district = districts.Reference.BelongsTo(area.Key).Cast<object>().Single().ToString();
                sums[district] = (sums.TryGetValue(district, out double sum) ? sum : 0) + area.Value;
            }
            Assert.Equal(2, sums.Count);
            Assert.True(System.Math.Abs(sums["D1"] - sums["D2"]) <= 0.1 * 210, "D1 " + sums["D1"] + ", D2 " + sums["D2"]);
        }

        [Fact]
        public void TheDistrictTreeOfTheOptimisationFindsTheDistrictsOfARegion()
        {
            // 2 x 2 squares in two districts, both in one region. The region's table holds its own
            // copies of the district keys, as keys read from a file do.
            ILogicalLayer squares = CreateSquares("tree", 2, 2);
            var assignment = new Dictionary<string, string>();
            for (int x = 0; x < 2; x++)
                for (int y = 0; y < 2; y++)
                    assignment[Key(x, y)] = "D" + x;
            var districts = CreateDistricts((IGeographicStructure)squares, assignment);
            var regions = CreateDistricts(districts, new Dictionary<string, string> { { "D" + 0, "R" }, { "D" + 1, "R" } });

            // As the optimisation wizard's district tree: the hierarchy as it stands, then each
            // district of the region looked up on the level below.
            var psh = BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.PredefinedStructureHierarchyHelper.CreateFromCurrent(regions);
            var region = psh.Strukturen[1].PredefinedDistricts.Single(d => Equals(d.Key, "R"));
            Assert.Equal(2, region.KeysIn.Count);
            foreach (object key in region.KeysIn)
                Assert.NotNull(psh.Strukturen[0].Find(key));
        }

        [Fact]
        public void TheAutomaticChoiceOfDistrictsToDropCountsADistrictInTwoRegionsOnce()
        {
            // Four districts in two regions, D1 in both of them through the regions' assignment table.
            ILogicalLayer squares = CreateSquares("dropped", 4, 1);
            var assignment = Enumerable.Range(0, 4).ToDictionary(x => Key(x, 0), x => "D" + x);
            var districts = CreateDistricts((IGeographicStructure)squares, assignment);
            var regions = CreateDistricts(districts, new Dictionary<string, string> { { "D0", "R1" }, { "D1", "R1" }, { "D2", "R2" }, { "D3", "R2" } });
            ((DataTable)((DataSource)((DataSourceReference)regions.Reference).DataSource).InnerDataSource).Rows.Add("D1", "R2");

            var options = new BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.EMOptimierungsoptionen { ExtendedMethod = BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.EMOptimierungsoptionen.EMOptimierungstyp.Ausgleichen };
            using (var wiz = new BriveVik.Easymap.Aggregation.UI.Optimierungswizard.Optimierungswizard { WiderStructures = new AggregationStructure[] { districts, regions }, Optionen = options })
            {
                Call(wiz, "InitStructure");
                options.EbenenOptionen[districts].AnzahlGebiete = 1;
                Call(wiz, "AddDroppedDistrictPages");
                var page = wiz.Pages.OfType<BriveVik.Easymap.Aggregation.UI.Optimierungswizard.PageAskDroppedDistricts>().Single(p => p.Struktur == districts);
                Call(page, "AutomatischAuswaehlen");
                var grid = page.Controls.Find("dgvSelektierteDistrikte", true).OfType<System.Windows.Forms.DataGridView>().Single();
                Assert.Equal(1, grid.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Count(r => (bool)r.Cells[0].Value));
            }
        }

        [Fact]
        public void ALevelsColourColumnFromTheDistrictTableIsAColourColumnAgainWhenReadFromItsXml()
        {
            // Cloning a column writes it to XML and reads it back, as saving and opening the document does.
            var column = new BriveVik.Easymap.Aggregation.Data.CalculatedData.AggregateMetadataReferenceColumn("Farbe", BriveVik.Easymap.Aggregation.Data.CalculatedData.AggregateMetadataReferenceColumn.MetadataTypes.Farbe);
            var read = (BriveVik.Easymap.Aggregation.Data.CalculatedData.AggregateMetadataReferenceColumn)column.Clone();
            Assert.Equal(BriveVik.Easymap.Aggregation.Data.CalculatedData.AggregateMetadataReferenceColumn.MetadataTypes.Farbe, read.MetadataType);
        }

        static void Set(object target, string name, object value)
        {
            System.Reflection.FieldInfo f = target.GetType().GetField(name);
            if (f != null)
                f.SetValue(target, value);
            else
                target.GetType().GetProperty(name).SetValue(target, value);
        }

        [Fact]
        public void AnAssignmentTableUsedAsAViewLeavesOutRowsWithAnEmptyKey()
        {
            // A new hierarchy as the new-hierarchy wizard makes it with an existing assignment table
            // used "as a view" (CreateSelectedRefTableCopyOps.CreateWrapper): the structure's reference
            // reads the table through LinkedReferenceIntegrityCheckedDataSource, whose filter
            // "!IsNull([KEY]) and !IsNull([Bezirk])" drops rows without an area or a district.
            var program = typeof(BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent).Assembly;
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-copy");
            Directory.CreateDirectory(folder);
            var app = BriveVik.Easymap.App.EMApplication.Create();
            var create = typeof(BriveVik.Easymap.App.EMApplication).GetMethod("CreateInNewForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var doc = (BriveVik.Easymap.App.Doc.EMDocument)create.Invoke(app, new object[] {
                new BriveVik.Easymap.App.Doc.CreateEMDocumentArgs(BriveVik.Easymap.App.Doc.EMDocumentFileMoniker.CreateEmpty(), false), false, true });
            try
            {
                string csv = Path.Combine(folder, "Zuordnung.csv");
                // District numbers: the empty cell of A20 reads as null.
                File.WriteAllText(csv, "KEY;Bezirk\nA00;1\nA10;1\nA20;\nA01;2\nA11;2\n");
                var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
                provider.Filename = csv;
                var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = "Zuordnung" };
                table.AutoGenerateColumns();
                BriveVik.Easymap.App.Doc.DocumentHelper.CreateNewDataSource(doc, table);

                object common = System.Activator.CreateInstance(program.GetType("BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.StructureCommonCreationInfo"));
                object level = System.Activator.CreateInstance(program.GetType("BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.StructureCreationInfo"));
                level.GetType().GetMethod("InitNames").Invoke(level, new object[] { 0 });
                Set(level, "StructureName", "Bezirke");
                Set(level, "UseInternalReference", false);
                Set(level, "ReferenceDataSource", table);
                Set(level, "ReferenceFromColumn", "KEY");
                Set(level, "ReferenceToColumn", "Bezirk");
                Set(level, "ExternalReferenceAccessMode", System.Enum.Parse(program.GetType("BriveVik.Easymap.Aggregation.Factories.CreateSelectedRefTableCopyOps"), "CreateWrapper"));
                ((System.Collections.IList)common.GetType().GetField("StructureCreationInfos").GetValue(common)).Add(level);
                Set(common, "RootStructure", (IGeographicStructure)CreateSquares("copy", 3, 2));
                Set(common, "CreateViews", false);
                object factory = System.Activator.CreateInstance(program.GetType("BriveVik.Easymap.Aggregation.Factories.CreateFromStructureCreationInfoFactory"));
                Set(factory, "Document", doc);
                try
                {
                    factory.GetType().GetMethod("Create").Invoke(factory, new[] { common });
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }

                var districts = doc.AggregationStructureManager.Strukturen.Single(st => st.Caption == "Bezirke");
                var reference = (DataSourceReference)districts.Reference;
                var rows = (DataSourceBase)reference.DataSource;
                var pairs = Enumerable.Range(0, rows.Count)
                    .Select(i => rows[reference.FromColumnName, i] + "->" + rows[reference.ToColumnName, i])
                    .OrderBy(p => p).ToArray();
                Assert.Equal(new[] { "A00->1", "A01->2", "A10->1", "A11->2" }, pairs);
            }
            finally
            {
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                Directory.Delete(folder, true);
            }
        }

        static object Call(object target, string name, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(target, args);
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        static BriveVik.Easymap.App.Doc.EMDocument CreateInNewForm(BriveVik.Easymap.App.Doc.EMDocumentFileMoniker moniker, bool createNew)
        {
            if (BriveVik.Easymap.App.EMApplication.Current == null)
                BriveVik.Easymap.App.EMApplication.Create();
            // The edition a valid DistrictManager licence gives: the plugin's planning mode is allowed.
            BriveVik.Easymap.App.EMApplication.Current.Edition = BriveVik.Easymap.App.EMApplication.EMEdition.District;
            var args = new BriveVik.Easymap.App.Doc.CreateEMDocumentArgs(moniker, false);
            return (BriveVik.Easymap.App.Doc.EMDocument)Call(BriveVik.Easymap.App.EMApplication.Current, "CreateInNewForm", args, false, createNew);
        }

        // A CSV table in the document, as the text import adds it.
        static BriveVik.Easymap.App.DataManager.EMDataSource Table(BriveVik.Easymap.App.Doc.EMDocument doc, string folder, string caption, string lines)
        {
            string csv = Path.Combine(folder, caption + ".csv");
            File.WriteAllText(csv, lines + "\n");
            var provider = new BriveVik.Data.Providers.TextDataProvider.TextDataProvider { SeperatorChar = ';', CultureInfo = System.Globalization.CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
            provider.Filename = csv;
            var table = new BriveVik.Easymap.App.DataManager.EMDataSource(doc.DataManager, provider) { Caption = caption };
            table.AutoGenerateColumns();
            BriveVik.Easymap.App.Doc.DocumentHelper.CreateNewDataSource(doc, table);
            return table;
        }

        static void Close(string folder, params BriveVik.Easymap.App.Doc.EMDocument[] docs)
        {
            foreach (var d in docs)
                if (d != null)
                    BriveVik.Easymap.App.EMApplication.Current.CloseDocument(d, false);
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            Directory.Delete(folder, true);
        }

        // A document with a page showing 3 x 3 GeoJSON squares and a new hierarchy "Bezirke" over them, as the
        // new-hierarchy command makes it from the wizard's defaults (StructureCommonCreationInfoFactory: the layer with
        // most areas as root) and its existing-assignment-table page: the lower row to "Sued", the others to "Nord".
        // With internalReference the level keeps its assignment in a table of its own, which the program may change; it
        // starts empty (the factory reads the assignment table only for an external one): tests assign what they need.
        // With createViews the wizard's views come with it (the Basisdaten table of Quadrate in the main window). With
        // districtDataAccess "DirectUse" the level looks its districts' names up in the table Bezirke instead of copying them.
        internal static BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent NewHierarchy(string folder, out BriveVik.Easymap.App.Doc.EMDocument doc, bool onMap = false, System.Action<BriveVik.Easymap.App.Doc.EMDocument> onNewDocument = null, bool internalReference = false, bool createViews = false, string districtDataAccess = "CreateCopy")
        {
            var program = typeof(BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent).Assembly;
            CreateSquares("Quadrate", 3, 3);
            string json = Path.Combine(Path.GetTempPath(), "easymap-test-territory", "Quadrate.geojson");
            doc = CreateInNewForm(BriveVik.Easymap.App.Doc.EMDocumentFileMoniker.CreateEmpty(), true);
            onNewDocument?.Invoke(doc);
            var page = doc.ActivePage.MapContainer.Zeichenflaeche;
            Assert.True(new BriveVik.WindowlessComponents.Special.Special.Factories.GeographicLayerFactory("Provider=GEOJSON;DSN=" + json).CreateAndInsert(page));
            // The key column chosen for the areas.
            foreach (var layer in BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(page))
                ((IHasSelectableKeyColumn)layer.LogicalLayer).KeyColumnName = "KEY";
            var table = Table(doc, folder, "Zuordnung", "KEY;Bezirk\n" + string.Join("\n", Enumerable.Range(0, 9).Select(i => Key(i % 3, i / 3) + (i < 3 ? ";Sued" : ";Nord"))));
            var districts = Table(doc, folder, "Bezirke", "Bezirk;Name\nNord;Nord\nSued;Sued");

            object infoFactory = System.Activator.CreateInstance(program.GetType("BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.StructureCommonCreationInfoFactory"), true);
            Set(infoFactory, "Document", doc);
            object common = Call(infoFactory, "Create");
            // The insert-layers page with the page's map checked.
            if (onMap)
                ((List<string>)common.GetType().GetField("InsertIntoMaps").GetValue(common)).Add(Map(doc).Name);
            object level = Call(common, "GetStructureInfo", 0);
            Set(level, "StructureName", "Bezirke");
            Set(level, "UseInternalReference", internalReference);
            Set(level, "ReferenceDataSource", table);
            Set(level, "ReferenceFromColumn", "KEY");
            Set(level, "ReferenceToColumn", "Bezirk");
            Set(level, "ExternalReferenceAccessMode", System.Enum.Parse(program.GetType("BriveVik.Easymap.Aggregation.Factories.CreateSelectedRefTableCopyOps"), "CreateCopy"));
            Set(level, "UseInternalDistrictData", false);
            Set(level, "DistrictDataDataSource", districts);
            Set(level, "DistrictDataKeyColumn", "Bezirk");
            Set(level, "DistrictDataNameColumn", "Name");
            Set(level, "ExternalPropertyStoreAccessMode", System.Enum.Parse(program.GetType("BriveVik.Easymap.Aggregation.Factories.CreateSelectedPropertyStoreCopyOps"), districtDataAccess));
            Set(common, "CreateViews", createViews);
            object factory = System.Activator.CreateInstance(program.GetType("BriveVik.Easymap.Aggregation.Factories.CreateFromStructureCreationInfoFactory"));
            Set(factory, "Document", doc);
            Call(factory, "Create", common);
            // The planning mode, switched on from the district menu.
            var planning = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(program.GetType("BriveVik.Easymap.Aggregation.UI.Menu.CommandSwitchPlanungsmodus"), doc);
            planning.ExecuteAsync().GetAwaiter().GetResult();
            return (BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent)doc.AggregationStructureManager.Strukturen.Single(st => st.Caption == "Bezirke");
        }

        static BriveVik.WindowlessComponents.Special.Predefined.GeographicArea Map(BriveVik.Easymap.App.Doc.EMDocument doc)
        {
            return BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicArea>(doc.ActivePage.MapContainer.Zeichenflaeche).First();
        }

        [Fact]
        public void ADocumentSavedOutsideThePlanningModeOpensOutsideItWhenTheProgramStartsInIt()
        {
            if (BriveVik.Easymap.App.EMApplication.Current == null)
                BriveVik.Easymap.App.EMApplication.Create();
            var app = BriveVik.Easymap.App.EMApplication.Current;
            var edition = app.Edition;
            try
            {
                // A document's properties saved with the planning mode off.
                app.Edition = BriveVik.Easymap.App.EMApplication.EMEdition.District;
                var saved = new StringWriter();
                using (var writer = System.Xml.XmlWriter.Create(saved))
                {
                    writer.WriteStartElement("DocumentWideProperties");
                    new BriveVik.Easymap.Aggregation.AggregationDocWideProperties().WriteXml(writer);
                    writer.WriteEndElement();
                }
                // Extras > Einstellungen: "Im Planungsmodus starten", then the document opened.
                BriveVik.Easymap.GlobalSettings.Current.StartWithPlanungsmodus = true;
                var properties = new BriveVik.Easymap.Aggregation.AggregationDocWideProperties();
                Assert.True(properties.UsePlanungsmodus);
                using (var reader = System.Xml.XmlReader.Create(new StringReader(saved.ToString())))
                {
                    reader.MoveToContent();
                    properties.ReadXml(reader);
                }
                Assert.False(properties.UsePlanungsmodus);
            }
            finally
            {
                BriveVik.Common.Registry.Registry.Default.ResetValue("Settings", "StartWithPlanungsmodus");
                app.Edition = edition;
            }
        }

        [Fact]
        public void TheDistrictMenuOffersTheTerritoryOptimisationOfANewLevel()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-menu");
            Directory.CreateDirectory(folder);
            BriveVik.Easymap.App.Doc.EMDocument doc = null;
            try
            {
                var bezirke = NewHierarchy(folder, out doc);
                // The district menu as the plug-in puts it into the main window; its entries for deleting a single
                // level updated as the menu updates it, and its territory optimisation for the new level's type.
                using (var menu = new BriveVik.Easymap.Aggregation.UI.Menu.MainFormMenu(doc.MainForm.MainMenuStrip) { Document = doc })
                {
                    var entries = menu.MenuCommands.Cast<BriveVik.Common.CommandSupport.Command>().ToDictionary(c => ((c as BriveVik.Easymap.Aggregation.Commands.ArbitraryStructureCommandWrapper)?.InnerCommand ?? c).GetType().Name);
                    entries["CommandEinzelneStrukturEntfernen"].Update(null);
                    Assert.True(entries.ContainsKey("CommandGebietsoptimierung"));
                }
                // The level itself offers it too (the structure explorer's and the map's context menus).
                Assert.Contains(bezirke.Commands.Cast<BriveVik.Common.CommandSupport.Command>(), c => c.GetType().Name == "CommandGebietsoptimierung");
            }
            finally
            {
                Close(folder, doc);
            }
        }

        [Fact]
        public void TheTerritoryOptimisationsModusPageShowsTheTextOfEachLink()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-modus");
            Directory.CreateDirectory(folder);
            BriveVik.Easymap.App.Doc.EMDocument doc = null;
            try
            {
                var bezirke = NewHierarchy(folder, out doc);
                // The wizard as CommandGebietsoptimierung opens it, on its first page: each command link not focused paints its
                // text (its .resx Text) on its background.
                using (var wiz = new BriveVik.Easymap.Aggregation.UI.Optimierungswizard.Optimierungswizard { Document = doc, WiderStructures = new AggregationStructure[] { bezirke }, FinerStructures = new AggregationStructure[] { bezirke }, Optionen = new BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.EMOptimierungsoptionen() })
                {
                    wiz.Show();
                    Assert.IsType<BriveVik.Easymap.Aggregation.UI.Optimierungswizard.PageAskModus>(wiz.ActivePage);
                    foreach (var link in Descendants(wiz.ActivePage).OfType<BriveVik.Common.Controls.CommandLink>().Where(l => !l.Focused))
                        using (var bitmap = new System.Drawing.Bitmap(link.Width, link.Height))
                        {
                            link.DrawToBitmap(bitmap, new System.Drawing.Rectangle(System.Drawing.Point.Empty, link.Size));
                            var colours = new HashSet<int>();
                            for (int x = 0; x < bitmap.Width; x++)
                                for (int y = 0; y < bitmap.Height; y++)
                                    colours.Add(bitmap.GetPixel(x, y).ToArgb());
                            Assert.True(colours.Count > 1, link.Text);
                        }
                    wiz.Close();
                }
            }
            finally
            {
                Close(folder, doc);
            }
        }

        // Gebietsplanung > Neuen Distrikt anlegen on the level, from a shown window: the dialog is taken with its proposal
        // (Fertig stellen), the one the command opens for a next district is closed. onDialog sees the first dialog.
        static void NewDistrict(BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent level, System.Windows.Forms.Form window, System.Action<BriveVik.Common.Controls.Wizard.WizardDialog> onDialog)
        {
            var command = level.Commands.Cast<BriveVik.Common.CommandSupport.Command>().Single(c => c.GetType().Name == "CommandNeuenDistriktAnlegen");
            int dialogs = 0;
            var messages = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                var modal = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal && f.Visible);
                var dialog = modal as BriveVik.Common.Controls.Wizard.WizardDialog;
                if (modal != null && dialog == null)
                {
                    // A message of the command (the district was not added).
                    messages.Add(modal.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(modal) as string ?? modal.Text);
                    modal.Close();
                    return;
                }
                if (dialog == null)
                    return;
                if (dialogs++ == 0)
                {
                    onDialog(dialog);
                    dialog.FinishButton.PerformClick();
                }
                else
                {
                    timer.Stop();
                    dialog.AbbrechenButton.PerformClick();
                }
            };
            timer.Start();
            System.Windows.Forms.WinformsCommandExtensions.BeginExecute(command, window);
            var wait = System.Diagnostics.Stopwatch.StartNew();
            while (timer.Enabled && wait.ElapsedMilliseconds < 20000)
                System.Windows.Forms.Application.DoEvents();
            timer.Stop();
            Assert.True(messages.Count == 0, string.Join(" | ", messages));
            Assert.Equal(2, dialogs);
        }

        // A new hierarchy in a document with the plug-in's state, as AggregationPlugin gives it to every new document (the
        // test configuration loads no plug-ins), attached when the program is idle. The Deferrer's UI thread is played by
        // the test's thread; an earlier test may have touched it first on another.
        static void WithPlugin(string folder, System.Action<BriveVik.Easymap.App.Doc.EMDocument, BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent> test, bool onMap = false, bool internalReference = false, bool createViews = false, string districtDataAccess = "CreateCopy")
        {
            Directory.CreateDirectory(folder);
            BriveVik.Easymap.App.Doc.EMDocument doc = null;
            object state = null;
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            try
            {
                var bezirke = NewHierarchy(folder, out doc, onMap, newDocument =>
                {
                    state = System.Activator.CreateInstance(typeof(BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent).Assembly.GetType("BriveVik.Easymap.Aggregation.AggregationPluginState"));
                    BriveVik.Easymap.App.EMApplication.Current.Plugins.SetDocumentState("BriveVik.Easymap.Aggregation.AggregationPlugin", newDocument, (System.Xml.Serialization.IXmlSerializable)state);
                    Call(state, "Attach", newDocument);
                    BriveVik.Common.Deferrer.RunPendingActions();
                }, internalReference, createViews, districtDataAccess);
                test(doc, bezirke);
            }
            finally
            {
                if (state != null)
                    Call(state, "Detach");
                uiThread.SetValue(null, formerUiThread);
                Close(folder, doc);
            }
        }

        [Fact]
        public void TheOrganisationChartListsADistrictCreatedByTheNewDistrictCommand()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-chart"), (doc, bezirke) =>
            {
                // The district view's chart of the level, shown.
                using (var window = new System.Windows.Forms.Form())
                using (var chart = new BriveVik.Easymap.Aggregation.UI.OrganigramView.OrganigrammTreeView { Dock = System.Windows.Forms.DockStyle.Fill, Struktur = bezirke })
                {
                    window.Controls.Add(chart);
                    window.Show();
                    NewDistrict(bezirke, window, dialog => { });
                    BriveVik.Common.Deferrer.RunPendingActions();
                    System.Windows.Forms.Application.DoEvents();

                    // Nord, Sued, the unassigned entry and the new district.
                    var listed = chart.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Tag.GetType().GetField("Key").GetValue(n.Tag).ToString());
                    Assert.Equal(4u, bezirke.Elements.Count);
                    Assert.Equal(bezirke.Elements.Cast<ILayerElement>().Select(e => e.Key.ToString()).OrderBy(k => k), listed.OrderBy(k => k));
                }
            });
        }

        // Basisdaten laden with Datenzugriff "Als Ansicht verwenden" from a table without a colour column: the chart draws
        // each district in the colour the map gives a district without one. Before, such a district had no fill, and the
        // chart's drawing failed on it (the Struktur panel turned into a red cross).
        [Fact]
        public void TheOrganisationChartDrawsTheDistrictsOfAViewWithoutAColourColumn()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-chart-view");
            WithPlugin(folder, (doc, bezirke) =>
            {
                BasisdatenLaden(bezirke, Table(doc, folder, "Bezirke2", "Bezirk;Name\nNord;Nord\nSued;Sued"), page => ((System.Windows.Forms.RadioButton)Descendants(page).Single(c => c.Name == "rbAccessView")).Checked = true);
                using (var window = new System.Windows.Forms.Form())
                using (var chart = new BriveVik.Easymap.Aggregation.UI.OrganigramView.OrganigrammTreeView { Dock = System.Windows.Forms.DockStyle.Fill, Struktur = bezirke })
                using (var bitmap = new System.Drawing.Bitmap(300, 200))
                {
                    window.Controls.Add(chart);
                    window.Show();
                    BriveVik.Common.Deferrer.RunPendingActions();
                    chart.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 300, 200));
                    var nord = chart.Nodes.Cast<System.Windows.Forms.TreeNode>().Single(n => n.Tag.GetType().GetField("Key").GetValue(n.Tag).Equals("Nord")).Bounds;
                    var colour = ((SolidBrush)bezirke.GetAggregateBrush("Nord")).Color;
                    // Nord's tile in that colour, under the chart's light gradient.
                    var drawn = bitmap.GetPixel(nord.X + 4, nord.Y + nord.Height / 2);
                    Assert.True(System.Math.Abs(drawn.R - colour.R) + System.Math.Abs(drawn.G - colour.G) + System.Math.Abs(drawn.B - colour.B) < 48, drawn + " for " + colour);
                }
            });
        }

        [Fact]
        public void TheNewDistrictDialogShowsAllItsRows()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-newdistrict"), (doc, bezirke) =>
            {
                using (var window = new System.Windows.Forms.Form())
                {
                    window.Show();
                    // The category, key, name and colour rows of the new district, each inside the grid's visible area.
                    string[] rows = null;
                    NewDistrict(bezirke, window, dialog =>
                    {
                        var grid = Descendants(dialog).OfType<BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid>().Single();
                        rows = Descendants(grid).Where(c => c.GetType().Name == "Row").Select(r => r.Bottom + "/" + r.Parent.ClientSize.Height).ToArray();
                    });
                    Assert.True(rows.Length >= 4, rows.Length + " rows");
                    Assert.All(rows, row => Assert.True(int.Parse(row.Split('/')[0]) <= int.Parse(row.Split('/')[1]), "row bottom/visible height " + row));
                }
            });
        }

        // The dialog that asks for the district of an area names the area by its name; "Neuer Distrikt" stands only for
        // an area without one.
        [Fact]
        public void TheAssignmentDialogNamesTheAreaByItsName()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-askassignment"), (doc, bezirke) =>
            {
                using (var dialog = new BriveVik.Easymap.Aggregation.UI.Dialogs.DlgAskZuordnung())
                {
                    dialog.PageAskZuordnung.Aggregat = bezirke;
                    dialog.PageAskZuordnung.BaseKey = "A00";
                    var label = Descendants(dialog.PageAskZuordnung).Single(c => c.Name == "label2");
                    Assert.Equal("Quadrat A00 A00 soll zugeordnet werden zu Gebiet:", label.Text);
                }
            });
        }

        // "Distriktstandorte hinzufügen" on the level from a shown window, its wizard gone through with Weiter and Fertig
        // stellen, then the location optimisation on the new location level; the page is drawn into folder/page.png.
        static void PlaceLocations(BriveVik.Easymap.App.Doc.EMDocument doc, BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent bezirke, string folder)
        {
            var program = bezirke.GetType().Assembly;
            var add = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(program.GetType("BriveVik.Easymap.Aggregation.Commands.CommandDistriktstandorteHinzufuegen"), bezirke, doc);
            using (var window = new System.Windows.Forms.Form())
            {
                window.Show();
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    var wizard = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal && f.Visible) as BriveVik.Common.Controls.Wizard.WizardDialog;
                    if (wizard == null)
                        return;
                    if (wizard.NextButton.Enabled)
                        wizard.NextButton.PerformClick();
                    else
                    {
                        timer.Stop();
                        wizard.FinishButton.PerformClick();
                    }
                };
                timer.Start();
                System.Windows.Forms.WinformsCommandExtensions.BeginExecute(add, window);
                var wait = System.Diagnostics.Stopwatch.StartNew();
                while (timer.Enabled && wait.ElapsedMilliseconds < 20000)
                    System.Windows.Forms.Application.DoEvents();
                timer.Stop();
            }
            // Then the location optimisation on the new level (without a window: the centres of the districts).
            var standorte = doc.AggregationStructureManager.Strukturen.Single(st => st.BaseLayer == bezirke);
            var optimise = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(program.GetType("BriveVik.Easymap.Aggregation.Commands.CommandStandortoptimierung"), standorte, doc);
            Assert.True(optimise.ExecuteAsyncWithResult(null).GetAwaiter().GetResult());
            doc.Export(Path.Combine(folder, "page.png"), doc.ActivePage.MapContainer.Zeichenflaeche, 0, 96);
        }

        [Fact]
        public void FertigStellenOnTheFirstPageOfDistriktstandorteHinzufuegenChecksAndLeavesItOnce()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-locations-finish"), (doc, bezirke) =>
            {
                // "Distriktstandorte hinzufügen" on the level from a shown window, Fertig stellen on its wizard's first
                // page: the page is asked to be left once, by Fertig stellen, not by a Weiter on it as well.
                var add = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(bezirke.GetType().Assembly.GetType("BriveVik.Easymap.Aggregation.Commands.CommandDistriktstandorteHinzufuegen"), bezirke, doc);
                int asked = -1;
                using (var window = new System.Windows.Forms.Form())
                {
                    window.Show();
                    var timer = new System.Windows.Forms.Timer { Interval = 300 };
                    timer.Tick += (s, e) =>
                    {
                        var wizard = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal && f.Visible) as BriveVik.Common.Controls.Wizard.WizardDialog;
                        if (wizard == null)
                            return;
                        timer.Stop();
                        var first = wizard.ActivePage;
                        asked = 0;
                        first.NextPressed += (s2, e2) => asked++;
                        first.FinishPressed += (s2, e2) => asked++;
                        wizard.FinishButton.PerformClick();
                    };
                    timer.Start();
                    System.Windows.Forms.WinformsCommandExtensions.BeginExecute(add, window);
                    var wait = System.Diagnostics.Stopwatch.StartNew();
                    while (timer.Enabled && wait.ElapsedMilliseconds < 20000)
                        System.Windows.Forms.Application.DoEvents();
                    timer.Stop();
                }
                Assert.Equal(1, asked);
            });
        }

        // The table Bezirke of a level that uses it directly for its districts' names.
        static BriveVik.Easymap.App.DataManager.EMDataSource DirectlyUsedDistrictTable(BriveVik.Easymap.App.Doc.EMDocument doc)
        {
            return doc.DataSources.OfType<BriveVik.Easymap.App.DataManager.EMDataSource>().Single(t => t.Caption == "Bezirke" && t.DataProvider is BriveVik.Data.Providers.TextDataProvider.TextDataProvider);
        }

        [Fact]
        public void ADistrictRenamedOnALevelUsingItsDistrictTableDirectlyReadsItsNewName()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-direct-rename"), (doc, bezirke) =>
            {
                // Bezirke kept in the document, so it can be edited; Nord renamed, as its name in the property panel does.
                DirectlyUsedDistrictTable(doc).PersistData = true;
                bezirke.DistrictPropertyStore.GetDistrictData("Nord").Name = "Nordost";
                Assert.Equal("Nordost", bezirke.DistrictPropertyStore.GetDistrictData("Nord").Name);
            }, districtDataAccess: "DirectUse");
        }

        [Fact]
        public void ANewDistrictOfALevelUsingItsDistrictTableDirectlyGetsItsRowAndNameInThatTable()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-direct-new"), (doc, bezirke) =>
            {
                // Bezirke kept in the document, so it can be edited; a new district Ost, as Neuer Bezirk adds it.
                var table = DirectlyUsedDistrictTable(doc);
                table.PersistData = true;
                Assert.True(((IDistrictDataProvider)bezirke.DistrictPropertyStore).AddDistrictData(new AutoDistrictProperties("Ost")));
                string name = bezirke.DistrictPropertyStore.GetDistrictData("Ost").Name;
                Assert.False(string.IsNullOrEmpty(name));
                Assert.Contains("Ost:" + name, Enumerable.Range(0, table.Count).Select(i => table["Bezirk", i] + ":" + table["Name", i]));
            }, districtDataAccess: "DirectUse");
        }

        [Fact]
        public void ADistrictMissingFromTheLinkedDistrictTableItsLevelUsesDirectlyAddsNoRowsToItWhenRead()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-direct-linked"), (doc, bezirke) =>
            {
                // Bezirke linked to its file, so its key column cannot be written; Nord's key changed to West, which
                // Bezirke does not have, then its name read again and again.
                var table = DirectlyUsedDistrictTable(doc);
                ((BriveVik.Maps.Aggregation.Elements.AggregationStructureElement)bezirke.Elements["Nord"]).Key = "West";
                for (int i = 0; i < 3; i++)
                    Assert.Equal("? West", bezirke.DistrictPropertyStore.GetDistrictData("West").Name);
                Assert.Equal(2, table.Count);
            }, districtDataAccess: "DirectUse");
        }

        [Fact]
        public void DistrictLabelsAndLocationSymbolsAreDrawnAtTheirSizeOnPaper()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-drawn");
            WithPlugin(folder, (doc, bezirke) =>
            {
                PlaceLocations(doc, bezirke, folder);

                // As drawn: the district labels in the font of the settings (8 pt, 0.28 cm), a location symbol at the
                // settings' symbol size (15 pt, 0.53 cm) on paper.
                var layers = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).ToArray();
                var labels = layers.Single(l => l.LogicalLayer.GetType() == typeof(BriveVik.Maps.Aggregation.Layer.AggregationTextLayer) && ((BriveVik.Maps.Aggregation.Layer.AggregationTextLayer)l.LogicalLayer).Structure == bezirke);
                var labelLayer = (BriveVik.Maps.Aggregation.Layer.AggregationTextLayer)labels.LogicalLayer;
                float labelCm = labelLayer.GetScaleAdaptedDefaultStyleSize(labelLayer.LastStylingContext) / BriveVik.WindowlessComponents.LayoutMetricHelper.GetCoordsPerCm(labels);
                Assert.InRange(labelCm, 0.2f, 0.4f);
                var symbols = layers.Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.DistrictLocations.DistrictLocationsLayer);
                var symbolLayer = (BriveVik.Maps.Aggregation.Layer.DistrictLocations.DistrictLocationsLayer)symbols.LogicalLayer;
                var nord = (IOutputBoundsSupport)symbolLayer.Elements["Nord"];
                Assert.NotNull(nord);
                float symbolCm = nord.GetOutputBounds(new OutputBoundsArgs(symbolLayer.LastStylingContext)).Width / BriveVik.WindowlessComponents.LayoutMetricHelper.GetCoordsPerCm(symbols);
                Assert.InRange(symbolCm, 0.3f, 1f);
            }, true);
        }

        [Fact]
        public void ALocationsLabelStandsBesideItsSymbolOffItsDistrictsLabel()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-locationlabels");
            WithPlugin(folder, (doc, bezirke) =>
            {
                PlaceLocations(doc, bezirke, folder);

                // As drawn: the location Nord stands at the centre of its district, where the district's label is; its
                // own label stands beside its symbol (above it, the labels' anchor), not on the district's label.
                var layers = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).Select(l => l.LogicalLayer).ToArray();
                var districtLabels = layers.OfType<BriveVik.Maps.Aggregation.Layer.AggregationTextLayer>().Single(l => l.GetType() == typeof(BriveVik.Maps.Aggregation.Layer.AggregationTextLayer) && l.Structure == bezirke);
                var locationLabels = layers.OfType<BriveVik.Maps.Aggregation.Layer.DistrictLocations.DistrictLocationsTextLayer>().Single();
                var district = ((IOutputBoundsSupport)districtLabels.Elements["Nord"]).GetOutputBounds(new OutputBoundsArgs(districtLabels.LastStylingContext));
                var location = ((IOutputBoundsSupport)locationLabels.Elements["Nord"]).GetOutputBounds(new OutputBoundsArgs(locationLabels.LastStylingContext));
                Assert.False(location.IsEmpty || district.IsEmpty);
                Assert.False(location.IntersectsWith(district), "location label " + location + ", district label " + district);
            }, true);
        }

        [Fact]
        public void TheNewDistrictDialogCreatesItsDistrictWithAnlegen()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-anlegen"), (doc, bezirke) =>
            {
                using (var window = new System.Windows.Forms.Form())
                {
                    window.Show();
                    // The command asks for "Anlegen" instead of stepping buttons; the district is created with it.
                    string[] buttons = null;
                    NewDistrict(bezirke, window, dialog => buttons = dialog.PanelBottom.Controls[0].Controls.Cast<System.Windows.Forms.Control>().Where(b => b.Visible).Select(b => b.Text).ToArray());
                    Assert.Equal(new[] { "Schließen", "Anlegen" }, buttons);
                    Assert.Equal(4u, bezirke.Elements.Count);
                }
            });
        }

        [Fact]
        public void TheNewDistrictDialogNamesItsPageOnItsTabAndKeepsItsTitle()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-tab"), (doc, bezirke) =>
            {
                using (var window = new System.Windows.Forms.Form())
                {
                    window.Show();
                    // Its one page (the property grid) stands on a tab named as the page; the window keeps the command's title.
                    string[] tabs = null;
                    string title = null;
                    NewDistrict(bezirke, window, dialog =>
                    {
                        tabs = Descendants(dialog).OfType<System.Windows.Forms.TabControl>().Single().TabPages.Cast<System.Windows.Forms.TabPage>().Select(t => t.Text).ToArray();
                        title = dialog.Text;
                    });
                    Assert.Equal(new[] { "Allgemein" }, tabs);
                    Assert.Equal("Neuen Distrikt anlegen", title);
                }
            });
        }

        // Zuordnung laden on the level, from a shown window: a click on the Modus page's "Bisherige Zuordnung behalten" goes on
        // to the table page with that mode in the level's creation info (it read NewTable), and the load runs with it: the
        // areas already assigned keep their district, only the others take the table's (it replaced the whole assignment).
        [Fact]
        public void ALoadModeChosenByAClickIsTheModeTheLoadRunsWith()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-loadmode"), (doc, bezirke) =>
            {
                // A00 drawn to Nord and A01 to Sued, where the table has them the other way round; the others not assigned.
                BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.AssignByFunction(bezirke, null, k => new[] { (string)k == "A00" ? "Nord" : (string)k == "A01" ? "Sued" : (object)System.DBNull.Value }, null, false);
                object mode = null;
                RunWizardFromWindow(bezirke, "CommandZuordnungLaden", wizard =>
                {
                    if (mode != null)
                    {
                        // The table page with its proposal, the document's table Zuordnung.
                        wizard.FinishButton.PerformClick();
                        return true;
                    }
                    Descendants(wizard.ActivePage).OfType<BriveVik.Common.Controls.CommandLink>().Single(l => l.Name == "btnErsetzenPriorAlt").PerformClick();
                    object info = ((System.Collections.IList)Get(Get(wizard, "CreationInfo"), "StructureCreationInfos"))[0];
                    mode = wizard.ActivePage.GetType().Name + " " + Get(info, "UpdateMode");
                    return false;
                });
                Assert.Equal("PageAskGivenReference MergeLeaveOld", mode);
                var keys = new[] { "A00", "A01", "A10", "A11" };
                Assert.Equal(new[] { "Nord", "Sued", "Sued", "Nord" }, keys.Select(k => string.Join("+", bezirke.Reference.BelongsTo(k).Cast<object>())));
            }, internalReference: true);
        }

        // Zuordnung laden with "Neue Tabelle laden" on a level with a Basisdatentabelle of the areas' Umsatz (made as
        // Basisdatentabelle anlegen makes it): the table picked on the next page is the level's new assignment and the
        // Basisdatentabelle sums by it, in one step that Rückgängig takes back and Wiederholen does again. The load stopped
        // with an error when the Basisdatentabelle read the level without an assignment; the table kept the sums of the
        // assignment it was made with; Wiederholen was lost once the table had been made anew after Rückgängig.
        [Fact]
        public void ZuordnungLadenWithANewTableOnALevelWithABasisdatentabelleIsOneStep()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-loadnewtable");
            WithPlugin(folder, (doc, bezirke) =>
            {
                var umsatz = Table(doc, folder, "Umsatz", "KEY;UMSATZ\n" + string.Join("\n", Enumerable.Range(0, 9).Select(i => Key(i % 3, i / 3) + ";" + 10 * (i + 1))));
                var create = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(bezirke.GetType().Assembly.GetType("BriveVik.Easymap.Aggregation.Commands.CommandCreateBasisdatentabelle"), (IGeographicStructure)bezirke, doc);
                var sachdaten = new BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties { SachdatenTableName = umsatz.Name, SachdatenAggKeyColumn = "KEY" };
                sachdaten.SetSachdatenBezug(doc, bezirke.BaseLayer);
                sachdaten.AutoGenerateColumnProperties(doc, BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties.AutoGenerateColumnPropertiesModes.NumericOnly);
                Call(Get(Get(create, "Properties"), "Sachdaten"), "Add", sachdaten);
                create.ExecuteAsync().GetAwaiter().GetResult();
                // The sums as the table shows them once the program is idle.
                System.Func<string> sums = () =>
                {
                    BriveVik.Common.Deferrer.RunPendingActions();
                    var view = (DataSourceBase)((System.ComponentModel.IListSource)doc.DataSources.Cast<object>().Single(d => d.GetType().Name == "DynamicBasisdatenView")).GetList();
                    Column name = view.Columns.Cast<Column>().Single(c => c.Caption == "Name"), sum = view.Columns.Cast<Column>().Single(c => c.Caption == "UMSATZ");
                    return string.Join(",", Enumerable.Range(0, view.Count).Where(i => view[name.Name, i] as string != "(nicht zugeordnet)").Select(i => view[name.Name, i] + "=" + view[sum.Name, i]));
                };
                var zuord = Table(doc, folder, "Zuord", "KEY;Bezirk\nA00;Nord\nA22;Sued");
                Assert.Equal("Nord=390,Sued=60", sums());
                int steps = doc.UndoManager.UndoContainers.Count;
                RunWizardFromWindow(bezirke, "CommandZuordnungLaden", wizard =>
                {
                    if (wizard.ActivePage.GetType().Name != "PageAskGivenReference")
                    {
                        Descendants(wizard.ActivePage).OfType<BriveVik.Common.Controls.CommandLink>().Single(l => l.Name == "btnLoadNewTable").PerformClick();
                        return false;
                    }
                    var chooser = (BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat)Descendants(wizard.ActivePage).Single(c => c.Name == "cbTables");
                    chooser.ComboBox.DroppedDown = true;
                    chooser.ComboBox.SelectedItem = zuord;
                    chooser.ComboBox.DroppedDown = false;
                    wizard.FinishButton.PerformClick();
                    return true;
                });
                Assert.Equal("Nord=10,Sued=90", sums());
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                doc.UndoManager.Undo();
                Assert.Equal("Nord=390,Sued=60", sums());
                doc.UndoManager.Redo();
                Assert.Equal("Nord=10,Sued=90", sums());
            });
        }

        // The map's context menu on a district: its items that lock the district or protect its areas read with the level's
        // word for one district, as its other items do (they read "[S_SINGULAR] sperren").
        [Fact]
        public void TheDistrictLockItemsOfTheMapsMenuReadWithTheLevelsWord()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-lockitems"), (doc, bezirke) =>
            {
                // The district layer's items, as the plug-in puts them on the map's layer (Bezirke's word for one is "Gebiet").
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.AggregationAreaLayer);
                var items = layer.Commands.Cast<BriveVik.Common.CommandSupport.Command>().Where(c => c.Name.StartsWith("MapObjectWrapper.CommandDistrikt")).Select(c => c.Text);
                Assert.Equal(new[] { "Gebiet sperren", "Gebiet freigeben", "Flächenschutz für Gebiet setzen", "Flächenschutz für Gebiet entfernen" }, items);
            }, true);
        }

        // The map's context menu on Nord, selected on the map: the district lock items are enabled when they would change
        // Nord's lock, and Gebiet sperren locks Nord alone, in one step that Rückgängig takes back.
        [Fact]
        public void TheDistrictLockItemsOfTheMapsMenuActOnTheDistrictSelectedOnTheMap()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-lockselected"), (doc, bezirke) =>
            {
                var map = doc.ActivePage.MapContainer;
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.AggregationAreaLayer);
                map.SelectionTarget = layer;
                var nord = layer.GetChild("Nord");
                map.SelectedObjects.Add(nord);
                // The menu as a right click on Nord shows it; its items by text.
                System.Func<Dictionary<string, System.Windows.Forms.ToolStripItem>> menu = () =>
                {
                    var shown = new BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu(map, doc);
                    shown.SelectedObjects.Add(nord);
                    shown.ContextMenu.Show(map, new System.Drawing.Point(10, 10));
                    return shown.ContextMenu.Items.Cast<System.Windows.Forms.ToolStripItem>().GroupBy(i => i.Text).ToDictionary(g => g.Key, g => g.First());
                };
                System.Func<string> locks = () => string.Join(",", new[] { "Nord", "Sued" }.Select(k => BriveVik.Easymap.Aggregation.Sperrung.EMDistrictLockStatesExtensionMethods.ToEMLockStates(bezirke.DistrictPropertyStore.GetDistrictData(k).LockState)).Select(s => (s.EMExplicitPreventAll ? "gesperrt" : "frei") + (s.EMPreventBorderChange ? "+Flächenschutz" : "")));
                var items = menu();
                Assert.Equal(new[] { true, false, true, false }, new[] { "Gebiet sperren", "Gebiet freigeben", "Flächenschutz für Gebiet setzen", "Flächenschutz für Gebiet entfernen" }.Select(t => items[t].Enabled));

                int steps = doc.UndoManager.UndoContainers.Count;
                items["Gebiet sperren"].PerformClick();
                System.Windows.Forms.Application.DoEvents();
                Assert.Equal("gesperrt,frei", locks());
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                items = menu();
                Assert.Equal(new[] { false, true }, new[] { "Gebiet sperren", "Gebiet freigeben" }.Select(t => items[t].Enabled));
                items.Values.First().Owner.Hide();
                doc.UndoManager.Undo();
                Assert.Equal("frei,frei", locks());
            }, true);
        }

        // A locked district whose key protection the lock editor left off (it shows only the other three flags) is not
        // fully locked: "Gebiet sperren" is offered again and locks it fully.
        [Fact]
        public void GebietSperrenLocksADirectlyLockedDistrictFullyAgainAfterItLostOneLock()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-relock"), (doc, bezirke) =>
            {
                var map = doc.ActivePage.MapContainer;
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.AggregationAreaLayer);
                map.SelectionTarget = layer;
                var nord = layer.GetChild("Nord");
                map.SelectedObjects.Add(nord);
                var data = bezirke.DistrictPropertyStore.GetDistrictData("Nord");
                var lockState = new BriveVik.Easymap.Aggregation.Sperrung.EMDistrictLockStates { EMPreventAll = true, EMExplicitPreventAll = true };
                lockState.PreventKeyChange = false;
                data.LockState = lockState;

                var shown = new BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu(map, doc);
                shown.SelectedObjects.Add(nord);
                shown.ContextMenu.Show(map, new System.Drawing.Point(10, 10));
                var sperren = shown.ContextMenu.Items.Cast<System.Windows.Forms.ToolStripItem>().First(i => i.Text == "Gebiet sperren");
                Assert.True(sperren.Enabled);
                sperren.PerformClick();
                System.Windows.Forms.Application.DoEvents();
                shown.ContextMenu.Hide();
                var locked = BriveVik.Easymap.Aggregation.Sperrung.EMDistrictLockStatesExtensionMethods.ToEMLockStates(data.LockState);
                Assert.True(locked.PreventKeyChange && locked.PreventDelete && locked.PreventGrowing && locked.PreventShrinking);
            }, true);
        }

        // The map's context menu on Nord, selected on the map, offers each item once, and so does the menu on an area of
        // an ordinary layer put into a group layer: the group layer carries its layers' items (lock items, Zuordnung,
        // Suchen, "Markierung zu Bezirke zuordnen") too.
        [Fact]
        public void TheMapsMenuOnADistrictOrAnAreaInAGroupLayerOffersEachItemOnce()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-menuonce"), (doc, bezirke) =>
            {
                var map = doc.ActivePage.MapContainer;
                var layers = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).ToList();
                System.Func<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer, string, string[]> menu = (layer, key) =>
                {
                    map.SelectionTarget = layer;
                    using (var shown = new BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu(map, doc))
                    {
                        shown.SelectedObjects.Add(layer.GetChild(key));
                        return shown.ContextMenu.Items.OfType<System.Windows.Forms.ToolStripMenuItem>().Select(i => i.Text).ToArray();
                    }
                };
                var items = menu(layers.Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.AggregationAreaLayer), "Nord");
                Assert.Contains("Gebiet sperren", items);
                Assert.Equal(items.Distinct(), items);

                // Quadrate - Flächen put into a new group layer of the map.
                var quadrate = layers.Single(l => l.Caption == "Quadrate - Flächen");
                var group = (BriveVik.WindowlessComponents.Special.Predefined.CompoundLayer)System.ServiceProviderExtensions.GetService<BriveVik.Common.ComponentModel.Services.ICreateComponentService>(quadrate).Create(new BriveVik.Common.ComponentModel.Services.CreateComponentArgs { Container = Map(doc), ComponentType = typeof(BriveVik.WindowlessComponents.Special.Predefined.CompoundLayer) });
                Map(doc).Childs.Remove(quadrate);
                group.Childs.Add(quadrate);
                items = menu(quadrate, "A00");
                Assert.Contains("Markierung zu Bezirke zuordnen", items);
                Assert.Equal(items.Distinct(), items);
            }, true);
        }

        // A right click on Nord, not selected, selects it as a left click does and opens its menu with the district's items
        // (it opened the sheet's menu); with Sued selected too, the menu's Gebiet sperren stands once and locks both, in one step.
        [Fact]
        public void ARightClickOnADistrictSelectsItAndItsLockItemsActOnAllSelectedDistricts()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-rightclick"), (doc, bezirke) =>
            {
                var map = doc.ActivePage.MapContainer;
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.AggregationAreaLayer);
                // The district layer as the held Markierungsebene.
                map.SelectionTarget = layer;
                map.LockSelectionTarget = true;
                var nord = layer.GetChild("Nord");
                var ui = doc.ControlUIManager.ControlUIs.Cast<object>().Single(u => u is BriveVik.Easymap.App.ControlUI.EasyMapContainerCtrlUI && ((BriveVik.Easymap.App.ControlUI.EasyMapContainerCtrlUI)u).Control == map);
                // A right click (pressed and released) on a point of Nord; the items of the menu it shows.
                System.Func<System.Windows.Forms.ToolStripItem[]> rightClick = () =>
                {
                    var at = Enumerable.Range(0, map.Width * map.Height / 25).Select(i => new System.Drawing.Point(i * 5 % map.Width, i * 5 / map.Width * 5))
                        .First(p => BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu.GetMultiselectList(map.Root, new BriveVik.Drawing.Point(p.X, p.Y)).Contains(nord));
                    var click = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Right, 1, at.X, at.Y, 0);
                    foreach (string on in new[] { "OnMouseDown", "OnMouseUp" })
                        typeof(System.Windows.Forms.Control).GetMethod(on, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(map, new object[] { click });
                    object lifetime = ui.GetType().GetField("_MapViewContextMenuLifetimeMgr", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui);
                    var last = (System.WeakReference<System.IDisposable>)lifetime.GetType().GetField("_LastCtxMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(lifetime);
                    Assert.True(last.TryGetTarget(out System.IDisposable shown));
                    return ((BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu)shown).ContextMenu.Items.Cast<System.Windows.Forms.ToolStripItem>().ToArray();
                };
                var items = rightClick();
                items[0].Owner.Hide();
                Assert.Equal(new object[] { nord }, map.SelectedObjects.Cast<object>());
                Assert.Contains(items, i => i.Text == "Gebiet sperren");

                // Sued added to the selection (Ctrl+click), and a right click on Nord.
                layer.GetChild("Sued").Select(true);
                items = rightClick();
                Assert.All(new[] { "Suchen", "In Gebietsorganisation anzeigen", "Markierte Gebiete" }, t => Assert.Contains(items, i => i.Text == t));
                int steps = doc.UndoManager.UndoContainers.Count;
                Assert.Single(items, i => i.Text == "Gebiet sperren").PerformClick();
                System.Windows.Forms.Application.DoEvents();
                items[0].Owner.Hide();
                Assert.All(new[] { "Nord", "Sued" }, k => Assert.True(BriveVik.Easymap.Aggregation.Sperrung.EMDistrictLockStatesExtensionMethods.ToEMLockStates(bezirke.DistrictPropertyStore.GetDistrictData(k).LockState).EMExplicitPreventAll));
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
            }, true);
        }

        // Basisdaten laden on the level, from a shown window: "Neue Tabelle laden" on the Modus page, then the table
        // picked from the district data page's list and Fertig stellen. onPage sees that page with the table picked.
        static void BasisdatenLaden(BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent level, BriveVik.Easymap.App.DataManager.EMDataSource table, System.Action<System.Windows.Forms.Control> onPage = null)
        {
            RunWizardFromWindow(level, "CommandBasisdatenLaden", wizard =>
            {
                if (wizard.ActivePage.GetType().Name != "PageAskGivenDistrictData")
                {
                    Descendants(wizard.ActivePage).OfType<BriveVik.Common.Controls.CommandLink>().Single(l => l.Name == "btnLoadNewTable").PerformClick();
                    return false;
                }
                var chooser = (BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat)Descendants(wizard.ActivePage).Single(c => c.Name == "cbTables");
                chooser.ComboBox.DroppedDown = true;
                chooser.ComboBox.SelectedItem = table;
                chooser.ComboBox.DroppedDown = false;
                onPage?.Invoke(wizard.ActivePage);
                wizard.FinishButton.PerformClick();
                return true;
            });
        }

        // Runs the level's command of that type name from a shown window as its menu does; onWizard sees its wizard
        // every 300 ms until it returns true, and the command has to end within 20 seconds.
        static void RunWizardFromWindow(BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent level, string commandName, System.Func<BriveVik.Common.Controls.Wizard.WizardDialog, bool> onWizard)
        {
            using (var window = new System.Windows.Forms.Form())
            {
                window.Show();
                var command = level.Commands.Cast<BriveVik.Common.CommandSupport.Command>().Single(c => c.GetType().Name == commandName);
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    var wizard = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal && f.Visible) as BriveVik.Common.Controls.Wizard.WizardDialog;
                    if (wizard != null && onWizard(wizard))
                        timer.Stop();
                };
                timer.Start();
                var run = System.Windows.Forms.WinformsCommandExtensions.ExecuteAsync(command, window);
                var wait = System.Diagnostics.Stopwatch.StartNew();
                while (!run.IsCompleted && wait.ElapsedMilliseconds < 20000)
                    System.Windows.Forms.Application.DoEvents();
                timer.Stop();
                Assert.True(run.IsCompleted);
                run.GetAwaiter().GetResult();
            }
        }

        [Fact]
        public void TheTableChosenOnTheDistrictDataPageIsTheTableTheLoadRunsWith()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-districtdata"), (doc, bezirke) =>
            {
                var neu = Table(doc, Path.Combine(Path.GetTempPath(), "easymap-test-territory-districtdata"), "Bezirke2", "Bezirk;Name\nNord;Nord neu\nSued;Sued neu");
                string label = null;
                int width = 0, needed = -1;
                BasisdatenLaden(bezirke, neu, page =>
                {
                    // The table row as the page shows it, and Bezirke2 picked from its list.
                    label = Descendants(page).Single(c => c.Name == "labelTabellenspalte").Text;
                    var chooser = (BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat)Descendants(page).Single(c => c.Name == "cbTables");
                    width = chooser.ComboBox.Width;
                    needed = System.Windows.Forms.TextRenderer.MeasureText(chooser.ComboBox.Text, chooser.ComboBox.Font).Width + System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
                });
                Assert.Equal("Tabelle:", label);
                Assert.True(width >= needed, "the table chooser is " + width + " px wide, its table's name needs " + needed);
                Assert.Equal("Nord neu", bezirke.DistrictPropertyStore.GetDistrictData("Nord").Name);
            }, internalReference: true);
        }

        // The data button beside "Tabelle:" on the district data page (Basisdaten laden; Neue Distrikthierarchie's Basisdaten
        // page is the same) is one button over the whole of its control, its frame and arrow inside it.
        [Fact]
        public void TheDataButtonBesideTheTableOfTheDistrictDataPageIsOneButtonOverItsControl()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-databutton");
            WithPlugin(folder, (doc, bezirke) =>
            {
                var neu = Table(doc, folder, "Bezirke2", "Bezirk;Name\nNord;Nord\nSued;Sued");
                System.Drawing.Rectangle control = System.Drawing.Rectangle.Empty, button = System.Drawing.Rectangle.Empty;
                BasisdatenLaden(bezirke, neu, page =>
                {
                    var data = (BriveVik.Common.Controls.Buttons.DropDownButton)Descendants(page).Single(c => c.Name == "btnCreateDataSource");
                    var strip = data.Controls.OfType<System.Windows.Forms.ToolStrip>().Single();
                    control = data.ClientRectangle;
                    if (data.Button.Placement == System.Windows.Forms.ToolStripItemPlacement.Main)
                        button = new System.Drawing.Rectangle(strip.Left + data.Button.Bounds.Left, strip.Top + data.Button.Bounds.Top, data.Button.Bounds.Width, data.Button.Bounds.Height);
                });
                Assert.Equal(control, button);
            }, internalReference: true);
        }

        // Basisdaten laden with a new table that lacks Sued, taken "Als Kopie" (the page offers the access chosen last, kept in
        // the user's settings): Sued goes and its areas (the lower row) lose it, in one step that Rückgängig takes back
        // (it stayed open: the district deletion's step inside it was never ended).
        [Fact]
        public void BasisdatenLadenWithATableLackingADistrictIsOneStepThatRueckgaengigTakesBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-districtdata-lacking");
            WithPlugin(folder, (doc, bezirke) =>
            {
                BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.AssignByFunction(bezirke, null, k => new[] { ((string)k).EndsWith("0") ? "Sued" : "Nord" }, null, false);
                System.Func<string> sued = () => (bezirke.DistrictPropertyStore.GetDistrictData("Sued") != null) + " " + string.Join(",", new[] { "A00", "A10", "A20" }.Select(k => string.Join("+", bezirke.Reference.BelongsTo(k).Cast<object>())));
                var neu = Table(doc, folder, "Bezirke2", "Bezirk;Name\nNord;Nord neu\nWest;West");
                int steps = doc.UndoManager.UndoContainers.Count;

                BasisdatenLaden(bezirke, neu, page => ((System.Windows.Forms.RadioButton)Descendants(page).Single(c => c.Name == "rbAccessCopy")).Checked = true);
                Assert.Equal("False ,,", sued());
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                Assert.True(doc.UndoManager.CanUndo);

                doc.UndoManager.Undo();
                Assert.Equal("True Sued,Sued,Sued", sued());
            }, internalReference: true);
        }

        // The same load (as a copy) on the map, with a Basisdatentabelle of the areas' Umsatz: the map's district areas, labels and borders
        // are drawn anew (the level reported the batch's changes as one event with the district's removal, which the map's
        // layers leave aside), and the areas that lost Sued (A00, A10, A20: 1 + 2 + 3) count in the table's "(nicht zugeordnet)" row (their assignments
        // were deleted, not set to none, and such an area was drawn black). After Rückgängig and Wiederholen the map is drawn
        // anew too (the level's batch ended with its district data table committing the removal, whose reference
        // synchronisation began a batch that dropped the changes collected, so none were reported).
        [Fact]
        public void BasisdatenLadenWithATableLackingADistrictRedrawsTheMapAndCountsItsAreasAsUnassigned()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-districtdata-unassigned");
            WithPlugin(folder, (doc, bezirke) =>
            {
                BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.AssignByFunction(bezirke, null, k => new[] { ((string)k).EndsWith("0") ? "Sued" : "Nord" }, null, false);
                var umsatz = Table(doc, folder, "Umsatz", "KEY;UMSATZ\n" + string.Join("\n", Enumerable.Range(0, 9).Select(i => Key(i % 3, i / 3) + ";" + (i + 1))));
                var command = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(typeof(BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent).Assembly.GetType("BriveVik.Easymap.Aggregation.Commands.CommandCreateAggregatedTable"), (IGeographicStructure)bezirke, doc);
                var sachdaten = new BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties { SachdatenTableName = umsatz.Name, SachdatenAggKeyColumn = "KEY" };
                sachdaten.SetSachdatenBezug(doc, bezirke.BaseLayer);
                sachdaten.AutoGenerateColumnProperties(doc, BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties.AutoGenerateColumnPropertiesModes.NumericOnly);
                Call(Get(Get(command, "Properties"), "Sachdaten"), "Add", sachdaten);
                command.ExecuteAsync().GetAwaiter().GetResult();
                var list = (DataSourceBase)((System.ComponentModel.IListSource)doc.DataSources.Cast<object>().Single(d => d.GetType().Name == "DynamicBasisdatenView")).GetList();
                var redrawn = new List<string>();
                foreach (var layer in BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).Select(l => l.LogicalLayer).OfType<BriveVik.Maps.Aggregation.Layer.AggregationBaseLayer>())
                    layer.Invalidated += (s, e) => redrawn.Add(s.GetType().Name);

                BasisdatenLaden(bezirke, Table(doc, folder, "Bezirke2", "Bezirk;Name\nNord;Nord neu"), page => ((System.Windows.Forms.RadioButton)Descendants(page).Single(c => c.Name == "rbAccessCopy")).Checked = true);
                Assert.Equal(new[] { "AggregationAreaLayer", "AggregationBorderLayer", "AggregationTextLayer" }, redrawn.Distinct().OrderBy(n => n));
                var columns = list.Columns.Cast<Column>().ToDictionary(c => c.Caption, c => c.Name);
                int unassigned = Enumerable.Range(0, list.Count).Single(r => System.Convert.ToString(list[columns["Name"], r]) == "(nicht zugeordnet)");
                Assert.Equal("6", System.Convert.ToString(list[columns["UMSATZ"], unassigned], System.Globalization.CultureInfo.InvariantCulture));
                // Rückgängig, and Wiederholen once the program is idle again: the map is drawn anew again.
                doc.UndoManager.Undo();
                BriveVik.Common.Deferrer.RunPendingActions();
                redrawn.Clear();
                doc.UndoManager.Redo();
                Assert.Superset(new HashSet<string> { "AggregationAreaLayer", "AggregationBorderLayer" }, new HashSet<string>(redrawn));
            }, onMap: true, internalReference: true);
        }

        // Basisdaten laden with Datenzugriff "Als Ansicht verwenden" from a table that lacks district 2, then Rückgängig: the
        // Basisdatentabelle sums the areas' Umsatz by the assignment shown again. It joined the sums through an index over the
        // level's districts that kept their order in the undone load (2 last), so Mitte read Sued's sum and Sued Mitte's.
        [Fact]
        public void RueckgaengigOfBasisdatenLadenAsAViewGivesTheBasisdatentabelleTheSumsOfTheAssignmentShown()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-districtdata-view-undo");
            WithPlugin(folder, (doc, bezirke) =>
            {
                // The districts 1 Nord, 2 Mitte and 3 Sued, each a row of areas (Umsatz 24, 15 and 6).
                BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.AssignByFunction(bezirke, null, k => new[] { ((string)k).EndsWith("0") ? "3" : ((string)k).EndsWith("1") ? "2" : "1" }, null, false);
                BasisdatenLaden(bezirke, Table(doc, folder, "Bezirke1", "Bezirk;Name\n1;Nord\n2;Mitte\n3;Sued"), page => ((System.Windows.Forms.RadioButton)Descendants(page).Single(c => c.Name == "rbAccessCopy")).Checked = true);
                var umsatz = Table(doc, folder, "Umsatz", "KEY;UMSATZ\n" + string.Join("\n", Enumerable.Range(0, 9).Select(i => Key(i % 3, i / 3) + ";" + (i + 1))));
                var command = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(typeof(BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent).Assembly.GetType("BriveVik.Easymap.Aggregation.Commands.CommandCreateAggregatedTable"), (IGeographicStructure)bezirke, doc);
                var sachdaten = new BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties { SachdatenTableName = umsatz.Name, SachdatenAggKeyColumn = "KEY" };
                sachdaten.SetSachdatenBezug(doc, bezirke.BaseLayer);
                sachdaten.AutoGenerateColumnProperties(doc, BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties.AutoGenerateColumnPropertiesModes.NumericOnly);
                Call(Get(Get(command, "Properties"), "Sachdaten"), "Add", sachdaten);
                command.ExecuteAsync().GetAwaiter().GetResult();
                var list = (DataSourceBase)((System.ComponentModel.IListSource)doc.DataSources.Cast<object>().Single(d => d.GetType().Name == "DynamicBasisdatenView")).GetList();

                BasisdatenLaden(bezirke, Table(doc, folder, "Bezirke2", "Bezirk;Name\n1;Nord\n3;Sued"), page => ((System.Windows.Forms.RadioButton)Descendants(page).Single(c => c.Name == "rbAccessView")).Checked = true);
                doc.UndoManager.Undo();
                BriveVik.Common.Deferrer.RunPendingActions();
                var columns = list.Columns.Cast<Column>().ToDictionary(c => c.Caption, c => c.Name);
                Assert.Equal("(nicht zugeordnet)= Mitte=15 Nord=24 Sued=6", string.Join(" ", Enumerable.Range(0, list.Count).Select(r => list[columns["Name"], r] + "=" + System.Convert.ToString(list[columns["UMSATZ"], r], System.Globalization.CultureInfo.InvariantCulture)).OrderBy(t => t)));
            }, internalReference: true);
        }

        // Ebene oberhalb einfügen on a level whose Basisdatentabelle of the areas' Umsatz is open in its table window: the
        // window shows the table made anew at once, the upper level's column with the sums under Umsatz, and after
        // Rückgängig the table as it was. The grid kept the rows and columns of the table it was bound to until the next
        // change, then showed the columns one change late (the new ones after Rückgängig).
        [Fact]
        public void EbeneOberhalbEinfuegenShowsTheBasisdatentabelleMadeAnewInItsTableWindow()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-above-table");
            WithPlugin(folder, (doc, bezirke) =>
            {
                BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.AssignByFunction(bezirke, null, k => new[] { ((string)k).EndsWith("0") ? "Sued" : "Nord" }, null, false);
                var umsatz = Table(doc, folder, "Umsatz", "KEY;UMSATZ\n" + string.Join("\n", Enumerable.Range(0, 9).Select(i => Key(i % 3, i / 3) + ";" + 10 * (i + 1))));
                var command = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(bezirke.GetType().Assembly.GetType("BriveVik.Easymap.Aggregation.Commands.CommandCreateBasisdatentabelle"), (IGeographicStructure)bezirke, doc);
                var sachdaten = new BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties { SachdatenTableName = umsatz.Name, SachdatenAggKeyColumn = "KEY" };
                sachdaten.SetSachdatenBezug(doc, bezirke.BaseLayer);
                sachdaten.AutoGenerateColumnProperties(doc, BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties.AutoGenerateColumnPropertiesModes.NumericOnly);
                Call(Get(Get(command, "Properties"), "Sachdaten"), "Add", sachdaten);
                command.ExecuteAsync().GetAwaiter().GetResult();
                var view = doc.DataSources.Cast<BriveVik.Common.ComponentModel.ILTComponent>().Single(d => d.GetType().Name == "DynamicBasisdatenView");
                BriveVik.Easymap.App.ControlUI.TabellenauswahlControlUI.ShowTableViewAsync(null, doc, view).GetAwaiter().GetResult();
                var grid = doc.FindBoundComponents(view, null, typeof(BriveVik.Easymap.Controls.GridControl.GridControl)).OfType<BriveVik.Easymap.Controls.GridControl.GridControl>().Single();
                // The grid's header row, and the districts' sums in the column headed UMSATZ, once the program is idle.
                System.Func<string> shown = () =>
                {
                    BriveVik.Common.Deferrer.RunPendingActions();
                    var flex = grid.Grid;
                    var headers = Enumerable.Range(0, flex.Cols.Count).Select(c => flex.GetDataDisplay(0, c)).ToList();
                    int sum = headers.IndexOf("UMSATZ");
                    return string.Join("|", headers) + " " + string.Join(",", Enumerable.Range(flex.Rows.Fixed, flex.Rows.Count - flex.Rows.Fixed).Select(r => flex.GetDataDisplay(r, sum)));
                };
                string before = shown();
                Assert.EndsWith(" ,390,60", before);
                int steps = doc.UndoManager.UndoContainers.Count;

                RunWizardFromWindow(bezirke, "CommandEbeneOberhalbEinfuegen", wizard =>
                {
                    wizard.FinishButton.PerformClick();
                    return true;
                });
                string after = shown();
                Assert.Contains("|Über Gebiet|", after);
                Assert.EndsWith(before.Substring(before.IndexOf(' ')), after);
                while (doc.UndoManager.UndoContainers.Count > steps)
                    doc.UndoManager.Undo();
                Assert.Equal(before, shown());
            }, internalReference: true);
        }

        static object Get(object target, string name)
        {
            var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var property = target.GetType().GetProperty(name, flags);
            return property != null ? property.GetValue(target) : target.GetType().GetField(name, flags).GetValue(target);
        }

        static IEnumerable<System.Windows.Forms.Control> Descendants(System.Windows.Forms.Control c)
        {
            foreach (System.Windows.Forms.Control child in c.Controls)
            {
                yield return child;
                foreach (var d in Descendants(child))
                    yield return d;
            }
        }

        [Fact]
        public void ANewHierarchysDistrictLayerIsPutOnTheMap()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-map");
            Directory.CreateDirectory(folder);
            BriveVik.Easymap.App.Doc.EMDocument doc = null;
            try
            {
                var bezirke = NewHierarchy(folder, out doc, true);
                var layers = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc));
                Assert.Contains(layers, l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.AggregationBaseLayer al && al.Structure == bezirke);
            }
            finally
            {
                Close(folder, doc);
            }
        }

        [Fact]
        public void WeiterOnTheLocationOptimisationsFirstPageShowsItsDataPage()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-locwizard");
            Directory.CreateDirectory(folder);
            BriveVik.Easymap.App.Doc.EMDocument doc = null;
            try
            {
                var bezirke = NewHierarchy(folder, out doc);
                var add = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(bezirke.GetType().Assembly.GetType("BriveVik.Easymap.Aggregation.Commands.CommandDistriktstandorteHinzufuegen"), bezirke, doc);
                add.ExecuteAsync().GetAwaiter().GetResult();
                var standorte = doc.AggregationStructureManager.Strukturen.Single(st => st.BaseLayer == bezirke);
                // The wizard as CommandStandortoptimierung sets it up, and the user's Weiter.
                using (var wiz = new BriveVik.Easymap.Aggregation.UI.Standortoptimierungswizard.Standortoptimierungswizard { Document = doc, OptimizedStructure = (AggregationStructure)standorte, Optionen = new Standortoptimierungsoptionen() })
                {
                    wiz.Show();
                    wiz.NextButton.PerformClick();
                    Assert.IsType<BriveVik.Easymap.Aggregation.UI.Standortoptimierungswizard.PageAskDatenKriterium>(wiz.ActivePage);
                    // Weiter only goes on to the data page: it is not left at once, its grid still shows the further options.
                    var grid = (BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid)Descendants(wiz.ActivePage).Single(c => c.Name == "commitablePropertyGridWeitereOptionen");
                    Assert.NotNull(grid.SelectedObject);
                    wiz.Close();
                }
            }
            finally
            {
                Close(folder, doc);
            }
        }

        [Fact]
        public void TheLocationOptimisationsDataBoxFitsItsPage()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-databox");
            Directory.CreateDirectory(folder);
            BriveVik.Easymap.App.Doc.EMDocument doc = null;
            try
            {
                var bezirke = NewHierarchy(folder, out doc);
                var add = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(bezirke.GetType().Assembly.GetType("BriveVik.Easymap.Aggregation.Commands.CommandDistriktstandorteHinzufuegen"), bezirke, doc);
                add.ExecuteAsync().GetAwaiter().GetResult();
                var standorte = doc.AggregationStructureManager.Strukturen.Single(st => st.BaseLayer == bezirke);
                using (var wiz = new BriveVik.Easymap.Aggregation.UI.Standortoptimierungswizard.Standortoptimierungswizard { Document = doc, OptimizedStructure = (AggregationStructure)standorte, Optionen = new Standortoptimierungsoptionen() })
                {
                    wiz.Show();
                    wiz.NextButton.PerformClick();
                    // Its data box (value column, aggregation, table and Koppeln...): every field ends inside the box.
                    var box = Descendants(wiz).Single(c => c is BriveVik.Easymap.Aggregation.Commands.Internal.EMDataSourceAdapterSettingsControl);
                    Assert.All(Descendants(box).Where(c => c.Visible), c => Assert.True(box.RectangleToClient(c.RectangleToScreen(c.ClientRectangle)).Right <= box.ClientSize.Width, c.Name));
                    wiz.Close();
                }
            }
            finally
            {
                Close(folder, doc);
            }
        }

        [Fact]
        public void AHierarchySavedAndLoadedBackKeepsItsAssignmentsAndDistricts()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-save");
            Directory.CreateDirectory(folder);
            BriveVik.Easymap.App.Doc.EMDocument doc = null, back = null;
            try
            {
                NewHierarchy(folder, out doc);
                string file = Path.Combine(folder, "Gebiete.empxs");
                doc.Filename = file;
                Assert.True(doc.Save(false));
                BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                doc = null;

                back = CreateInNewForm(BriveVik.Easymap.App.Doc.EMDocumentFileMoniker.Create("Gebiete", file), false);
                var loaded = back.AggregationStructureManager.Strukturen.Single(st => st.Caption == "Bezirke");
                Assert.True(loaded.Ready);
                Assert.Equal("Sued", loaded.Reference.BelongsTo(Key(1, 0)).Cast<object>().Single());
                Assert.Equal("Nord", loaded.Reference.BelongsTo(Key(2, 2)).Cast<object>().Single());
                Assert.Equal("Sued", loaded.DistrictPropertyStore.GetDistrictData("Sued").Name);
                Assert.Equal(new[] { "Nord", "Sued" }, loaded.Elements.Cast<ILayerElement>().Where(e => !(e.Key is System.DBNull)).Select(e => e.Key.ToString()).OrderBy(k => k));
            }
            finally
            {
                Close(folder, doc, back);
            }
        }

        class RecordedAssignment : ISimpleAssignment
        {
            public readonly Dictionary<object, object> To = new Dictionary<object, object>();

            public void BeginComplexAssignment(AggregationStructure destination)
            {
            }

            public void DoAssignment(AggregationStructure destination, object baseKey, object destinationKey, bool allowDelay)
            {
                To[baseKey] = destinationKey;
            }

            public void EndComplexAssignment(AggregationStructure destination)
            {
            }
        }

        [Fact]
        public void OptimisationOfANewHierarchyRunsOnTheCommandsSubHierarchy()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-optimise");
            Directory.CreateDirectory(folder);
            BriveVik.Easymap.App.Doc.EMDocument doc = null;
            try
            {
                var bezirke = NewHierarchy(folder, out doc);
                // CommandGebietsoptimierung after its wizard: the sub-hierarchy of the level (GetTeilhierarchien),
                // the value of each square to balance, two districts. The assignments it makes are recorded (the
                // command's adapter writes them into the level's reference).
                var command = System.Activator.CreateInstance(bezirke.GetType().Assembly.GetType("BriveVik.Easymap.Aggregation.Commands.CommandGebietsoptimierung"), bezirke, doc);
                var sh = ((IEnumerable<MStructureHierarchy>)Call(command, "GetTeilhierarchien")).Single();
                var values = new DataTable();
                values.Columns.Add("KEY", typeof(string));
                values.Columns.Add("Wert", typeof(double));
                for (int i = 0; i < 9; i++)
                    values.Rows.Add(Key(i % 3, i / 3), 10.0 * (i + 1));
                var options = new Optimierungsoptionen { Method = Optimierungsoptionen.Optimierungstyp.Ausgleichen };
                options.Data = new DataSourceAdapter { DataTable = new DataSource(values, true), KeyColumnName = "KEY", ValueColumnName = "Wert", MatchingStructure = bezirke.RootLayer };
                options.EbenenOptionen[bezirke] = new Optimierungsoptionen.EbenenOptimierungsoptionen { AnzahlGebiete = 2 };
                var assigned = new RecordedAssignment();
                sh.Assignment = assigned;
                sh.DoOptimierung(options);

                // Every square lies in one of two districts, whose sums (of 450) lie close together.
                var sums = Enumerable.Range(0, 9).GroupBy(i => assigned.To.TryGetValue(Key(i % 3, i / 3), out object to) ? to : i < 3 ? "Sued" : "Nord", i => 10.0 * (i + 1)).Select(g => g.Sum()).ToArray();
                Assert.Equal(2, sums.Length);
                Assert.True(System.Math.Abs(sums[0] - sums[1]) <= 0.1 * 450, string.Join(", ", sums));
            }
            finally
            {
                Close(folder, doc);
            }
        }

        [Fact]
        public void LocationsAddedToANewHierarchyFormALocationLevel()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-locations");
            Directory.CreateDirectory(folder);
            BriveVik.Easymap.App.Doc.EMDocument doc = null;
            try
            {
                var bezirke = NewHierarchy(folder, out doc);
                var program = bezirke.GetType().Assembly;
                // "Add district locations" on the level (without a window, as the territory optimisation runs it), then
                // the location optimisation on the new location level, which is only offered for location levels.
                var add = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(program.GetType("BriveVik.Easymap.Aggregation.Commands.CommandDistriktstandorteHinzufuegen"), bezirke, doc);
                add.ExecuteAsync().GetAwaiter().GetResult();
                var standorte = (BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent)doc.AggregationStructureManager.Strukturen.Single(st => st.BaseLayer == bezirke);
                var optimise = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(program.GetType("BriveVik.Easymap.Aggregation.Commands.CommandStandortoptimierung"), standorte, doc);
                Assert.True(optimise.ExecuteAsyncWithResult(null).GetAwaiter().GetResult());
                // The territory optimisation finds it as the level's location level.
                Assert.Same(standorte, StructuralTree.NurStandorte(bezirke.GetDirectDependentLayers(doc.AggregationStructureManager.Strukturen)).Single());
            }
            finally
            {
                Close(folder, doc);
            }
        }

        [Fact]
        public void ADistrictsNewKeyKeepsItsLocation()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-rekey");
            WithPlugin(folder, (doc, bezirke) =>
            {
                PlaceLocations(doc, bezirke, folder);
                var standorte = doc.AggregationStructureManager.Strukturen.Single(st => st.BaseLayer == bezirke);
                var location = standorte.Reference.BelongsTo("Nord").Cast<object>().Single();
                Assert.NotEmpty(location.ToString());
                // The district's key changed as its "Schlüssel" in the property panel (and the optimisation's renumbering) changes it.
                ((BriveVik.Maps.Aggregation.Elements.AggregationStructureElement)bezirke.Elements["Nord"]).Key = "West";
                Assert.Equal(location, standorte.Reference.BelongsTo("West").Cast<object>().Single());
            });
        }

        // Gebietsplanung > Punkte ebene einfügen in a shown window: the level named on the first page ("Kunden"), the Zuordnung
        // table chosen on Basisdaten, its KEY coupled to the squares with Koppeln... and OK, each page left with Weiter, the
        // page's map kept. Gives the Basisdaten page's key label.
        static string PunkteEbeneEinfuegen(BriveVik.Easymap.App.Doc.EMDocument doc, string caption = "Kunden")
        {
            using (var window = new System.Windows.Forms.Form())
            {
                window.Show();
                var table = doc.DataSources.Single(t => t.ToString() == "Zuordnung");
                string keyLabel = null;
                var wait = System.Diagnostics.Stopwatch.StartNew();
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    var modal = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal && f.Visible);
                    var wizard = modal as BriveVik.Common.Controls.Wizard.WizardDialog;
                    if (modal != null && (wizard == null || wait.ElapsedMilliseconds > 20000))
                        modal.Close();
                    if (wizard == null || !wizard.Visible)
                        return;
                    string page = wizard.ActivePage.GetType().Name;
                    wizard.BeginInvoke((System.Action)(() =>
                    {
                        if (page == "PagePointStructureSettings")
                            Descendants(wizard).Single(c => c.Name == "textBoxCaption").Text = caption;
                        else if (page == "PagePointStructureBasisdaten")
                        {
                            ((BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat)Descendants(wizard).Single(c => c.Name == "cbTables")).SelectedItem = table;
                            keyLabel = Descendants(wizard).Single(c => c.Name == "labelSchlüsselspalte").Text;
                        }
                        else if (page == "PagePointStructurePlatzierung" && ((System.Windows.Forms.ComboBox)Descendants(wizard).Single(c => c.Name == "comboKopplung")).SelectedItem == null)
                        {
                            ((System.Windows.Forms.Button)Descendants(wizard).Single(c => c.Text == "Koppeln...")).PerformClick();
                            return;
                        }
                        if (wizard.NextButton.Visible && wizard.NextButton.Enabled)
                            wizard.NextButton.PerformClick();
                        else
                            wizard.FinishButton.PerformClick();
                    }));
                };
                timer.Start();
                System.Windows.Forms.WinformsCommandExtensions.BeginExecute(new BriveVik.Easymap.Aggregation.Commands.PointStructures.CommandKundenebeneEinfuegen(doc), window);
                timer.Stop();
                return keyLabel;
            }
        }

        [Fact]
        public void PunkteEbeneEinfuegenLeadsPageByPageAndInsertsThePointLevelIntoTheMap()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-points"), (doc, bezirke) =>
            {
                Assert.Equal("Schlüssel der Kunden:", PunkteEbeneEinfuegen(doc));
                var kunden = doc.AggregationStructureManager.Items.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Components.PointStructures.EMPointStructure>().Single();
                Assert.Equal("Kunden", kunden.Caption);
                Assert.Equal(9u, kunden.Elements.Count);
                Assert.Contains(BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)), l => (l.LogicalLayer as BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalLayer)?.PointStructure == kunden);
                // Its context menu offers Punkte ebene kopieren and Punktebenen basisdaten laden.
                Assert.Contains(kunden.Commands.Cast<object>(), c => c is BriveVik.Easymap.Aggregation.Commands.PointStructures.CommandKundenebeneKopieren);
                Assert.Contains(kunden.Commands.Cast<object>(), c => c is BriveVik.Easymap.Aggregation.Commands.PointStructures.CommandKundenebeneBasisdatenLaden);
            });
        }

        [Fact]
        public void APointLevelNamedWithANumberKeepsTheNameAsItsCaptionAndItsPluralWithoutTheNumber()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-points-caption"), (doc, bezirke) =>
            {
                // The plural the first page derives from the name, "Kunden", is the one the next page and the level use.
                Assert.Equal("Schlüssel der Kunden:", PunkteEbeneEinfuegen(doc, "Kunden 2024"));
                var kunden = doc.AggregationStructureManager.Items.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Components.PointStructures.EMPointStructure>().Single();
                Assert.Equal("Kunden 2024", kunden.Caption);
                Assert.Equal("Kunden", kunden.GetEntityName(EntityNameArgs.Plural));
            });
        }

        [Fact]
        public void FertigStellenOnThePointLevelWizardsLastPageChecksAndLeavesItOnce()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-points-finish"), (doc, bezirke) =>
            {
                // The point level's wizard as Punkte ebene einfügen shows it, Fertig stellen on its last page (the maps
                // to insert into): the page is asked to be left once, by Fertig stellen, not by a Weiter on it as well.
                var factory = new BriveVik.Easymap.Aggregation.Factories.PointStructures.EMPointStructureFactory { Document = doc };
                int asked = 0;
                factory.WizardDialogDisplayed += (s, e) => e.WizardDialog.Shown += (s2, e2) =>
                {
                    var last = e.WizardDialog.Pages[e.WizardDialog.PageCount - 1];
                    e.WizardDialog.ActivePage = last;
                    last.NextPressed += (s3, e3) => asked++;
                    last.FinishPressed += (s3, e3) => asked++;
                    e.WizardDialog.FinishButton.PerformClick();
                };
                Assert.True(factory.ShowAskPropertiesUI(null, BriveVik.Easymap.Aggregation.Factories.PointStructures.EMPointStructureFactory.ShowAskPropertiesUIModes.FullWizard));
                Assert.Equal(1, asked);
            });
        }

        [Fact]
        public void APointLevelsNameEnteredOnTheFirstPageIsThereAgainAfterZurueck()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-points-back"), (doc, bezirke) =>
            {
                // The point level's wizard as Punkte ebene einfügen shows it: a name typed on the first page, Weiter,
                // then Zurück to the first page.
                var factory = new BriveVik.Easymap.Aggregation.Factories.PointStructures.EMPointStructureFactory { Document = doc };
                string shown = null;
                factory.WizardDialogDisplayed += (s, e) => e.WizardDialog.Shown += (s2, e2) =>
                {
                    var wizard = e.WizardDialog;
                    Descendants(wizard).Single(c => c.Name == "textBoxCaption").Text = "Kunden 2024";
                    wizard.NextButton.PerformClick();
                    ((System.Windows.Forms.Button)Descendants(wizard).Single(c => c.Name == "btnBack")).PerformClick();
                    shown = Descendants(wizard).Single(c => c.Name == "textBoxCaption").Text;
                    wizard.AbbrechenButton.PerformClick();
                };
                factory.ShowAskPropertiesUI(null, BriveVik.Easymap.Aggregation.Factories.PointStructures.EMPointStructureFactory.ShowAskPropertiesUIModes.FullWizard);
                Assert.Equal("Kunden 2024", shown);
            });
        }

        [Fact]
        public void ADocumentWithAPointLevelIsSavedAndOpensWithTheLevelAndItsPoints()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-points-save");
            WithPlugin(folder, (doc, bezirke) =>
            {
                PunkteEbeneEinfuegen(doc);
                // Datei > Speichern unter (the level's points drawn with the default symbol, which the file embeds), then opened.
                string file = Path.Combine(folder, "Kunden.empxs");
                doc.Filename = file;
                Assert.True(doc.Save(false));
                var back = CreateInNewForm(BriveVik.Easymap.App.Doc.EMDocumentFileMoniker.Create("Kunden", file), false);
                try
                {
                    var kunden = back.AggregationStructureManager.Items.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Components.PointStructures.EMPointStructure>().Single();
                    Assert.Equal("Kunden", kunden.Caption);
                    Assert.Equal(9u, kunden.Elements.Count);
                    Assert.Contains(BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(back)), l => (l.LogicalLayer as BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalLayer)?.PointStructure == kunden);
                }
                finally
                {
                    BriveVik.Easymap.App.EMApplication.Current.CloseDocument(back, false);
                }
            });
        }

        [Fact]
        public void APointLevelCopiedWithPunkteEbeneKopierenIsPastedAsASecondPointLevel()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-points-copy"), (doc, bezirke) =>
            {
                PunkteEbeneEinfuegen(doc);
                var kunden = doc.AggregationStructureManager.Items.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Components.PointStructures.EMPointStructure>().Single();
                // Its context menu's Punkte ebene kopieren, then Ebenen einfügen.
                kunden.Commands.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Commands.PointStructures.CommandKundenebeneKopieren>().Single().ExecuteAsync().GetAwaiter().GetResult();
                var paste = kunden.Commands.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Commands.CommandPasteStructures>().Single();
                paste.Update(null);
                Assert.True(paste.Enabled);
                paste.ExecuteAsync().GetAwaiter().GetResult();
                var copy = doc.AggregationStructureManager.Items.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Components.PointStructures.EMPointStructure>().Single(p => p != kunden);
                Assert.Equal(9u, copy.Elements.Count);
                Assert.Contains(copy.Commands.Cast<object>(), c => c is BriveVik.Easymap.Aggregation.Commands.PointStructures.CommandKundenebeneKopieren);
                Assert.Equal("Kunden", copy.Caption);
            });
        }

        [Fact]
        public void APointLevelDeletedWithPunkteLoeschenLeavesTheExplorerAndTheMapAndRueckgaengigBringsItBack()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-points-delete"), (doc, bezirke) =>
            {
                PunkteEbeneEinfuegen(doc);
                var kunden = doc.AggregationStructureManager.Items.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Components.PointStructures.EMPointStructure>().Single();
                var explorer = ((BriveVik.Easymap.Aggregation.UI.Aggregationsansicht)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Aggregation.UI.Aggregationsansicht)).Single()).Explorer;
                // The Gebietsplanung explorer's levels, then the map's layers and groups.
                System.Func<System.Windows.Forms.TreeNodeCollection, IEnumerable<string>> levels = null;
                levels = nodes => nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => new[] { n.Text }.Concat(levels(n.Nodes)));
                System.Func<string> shown = () =>
                {
                    BriveVik.Common.Deferrer.RunPendingActions();
                    return string.Join(", ", levels(explorer.Nodes)) + " | " + string.Join(", ", BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.WindowlessComponent>(Map(doc)).Select(c => c.Caption));
                };
                string before = shown();
                Assert.Contains("Kunden - Beschriftung", before);

                // Punkte löschen in the level's context menu.
                kunden.Commands.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Commands.PointStructures.CommandKundenebeneLoeschen>().Single().ExecuteAsync().GetAwaiter().GetResult();
                Assert.Equal("Kunden löschen", doc.UndoManager.UndoContainers.Peek().Name);
                Assert.DoesNotContain("Kunden", shown());

                doc.UndoManager.Undo();
                Assert.Equal(before, shown());
            }, true);
        }

        [Fact]
        public void ADistrictLevelDeletedWithItsDeleteCommandLeavesTheMapAndRueckgaengigBringsItBack()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-delete"), (doc, bezirke) =>
            {
                System.Func<string> shown = () => string.Join(", ", BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.WindowlessComponent>(Map(doc)).Select(c => c.Caption));
                string before = shown();
                Assert.Contains("Bezirke - Beschriftung", before);
                int steps = doc.UndoManager.UndoContainers.Count;

                // Löschen in the level's context menu: its group and layers (Bezirke - Flächen, - Grenzen,
                // - Beschriftung) go with it in one step.
                bezirke.Commands.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Commands.CommandStrukturLoeschen>().Single().ExecuteAsync().GetAwaiter().GetResult();
                Assert.True(bezirke.Deleted);
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                Assert.DoesNotContain("Bezirke", shown());

                doc.UndoManager.Undo();
                Assert.Equal(before, shown());
            }, true);
        }

        [Fact]
        public void RueckgaengigAndWiederholenOfADeletedDistrictLevelAddNoSteps()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-delete-undo"), (doc, bezirke) =>
            {
                // Ebene löschen in a shown main window: Rückgängig brings the level's Basisdaten view back into it.
                var form = (System.Windows.Forms.Form)doc.Form;
                form.Show();
                bezirke.Commands.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Commands.CommandStrukturLoeschen>().Single().ExecuteAsync().GetAwaiter().GetResult();
                var steps = doc.UndoManager.UndoContainers.Select(c => c.Name).ToArray();
                // Bearbeiten > Rückgängig brings the level back, Wiederholen deletes it again: the steps are those before each.
                System.Action<string> click = item => ((System.Windows.Forms.ToolStripMenuItem)form.GetType().GetField(item, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form)).PerformClick();
                click("mnuEditUndo");
                Assert.False(bezirke.Deleted);
                Assert.Equal(steps.Skip(1), doc.UndoManager.UndoContainers.Select(c => c.Name));
                click("mnuEditRedo");
                Assert.Equal(steps, doc.UndoManager.UndoContainers.Select(c => c.Name));
            }, createViews: true);
        }

        // Ebene oberhalb einfügen in a shown main window, its wizard taken as proposed: one step that one Rückgängig takes
        // back. The Gebietsplanung view, made while the operation was open, made the main window close it: two steps.
        [Fact]
        public void EbeneOberhalbEinfuegenIsOneStepThatOneRueckgaengigTakesBack()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-above"), (doc, bezirke) =>
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var steps = doc.UndoManager.UndoContainers.Select(c => c.Name).ToArray();
                RunWizardFromWindow(bezirke, "CommandEbeneOberhalbEinfuegen", wizard => { wizard.FinishButton.PerformClick(); return true; });
                var above = (BriveVik.Common.ComponentModel.ILTComponent)doc.AggregationStructureManager.Strukturen.Single(st => st.Caption == "Über Bezirke");
                Assert.Equal(new[] { "Ebene oberhalb einfügen" }.Concat(steps), doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                Assert.True(above.Deleted);
            });
        }

        // Gebietsoptimierung on the level Ebene oberhalb einfügen made, "Von oben nach unten", the count of base areas, Weiter:
        // the page shows the levels' tree, the criterion with its aggregation's German text, and the Art choice's tooltip with
        // the level's count. Before, entering the page threw (its resources held no such tooltip) and left it empty, and the
        // criterion read "(None)".
        [Fact]
        public void TheTopDownPageOfTheTerritoryOptimisationShowsItsTreeCriterionAndTooltip()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-topdown"), (doc, bezirke) =>
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.AssignByFunction(bezirke, null, k => new[] { ((string)k).EndsWith("0") ? "Sued" : "Nord" }, null, false);
                RunWizardFromWindow(bezirke, "CommandEbeneOberhalbEinfuegen", wizard => { wizard.FinishButton.PerformClick(); return true; });
                var above = (BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent)doc.AggregationStructureManager.Strukturen.Single(st => st.Caption == "Über Bezirke");
                string criterion = null, tooltip = null;
                int rows = -1;
                RunWizardFromWindow(above, "CommandGebietsoptimierung", wizard =>
                {
                    var page = wizard.ActivePage;
                    if (page is BriveVik.Easymap.Aggregation.UI.Optimierungswizard.PageAskModus)
                        Descendants(page).OfType<BriveVik.Common.Controls.CommandLink>().Single(l => l.Name == "btnOptTopDown").PerformClick();
                    else if (page is BriveVik.Easymap.Aggregation.UI.Optimierungswizard.PageAskDatenquelle)
                    {
                        Descendants(page).OfType<System.Windows.Forms.RadioButton>().Single(r => r.Name == "rbAnzahlBausteine").Checked = true;
                        wizard.NextButton.PerformClick();
                    }
                    else if (page is BriveVik.Easymap.Aggregation.UI.Optimierungswizard.PageDefineDistrictTree)
                    {
                        rows = Descendants(page).OfType<BriveVik.Easymap.Aggregation.UI.Optimierungswizard.DefineDistrictsTree>().Single().GetNodeCount(true);
                        criterion = Descendants(page).Single(c => c.Name == "rtfLabelOptimierungsziel").Text;
                        tooltip = Descendants(page).OfType<System.Windows.Forms.ToolStrip>().SelectMany(t => t.Items.Cast<System.Windows.Forms.ToolStripItem>()).Single(i => i.Name == "toolStripComboBoxArt").ToolTipText;
                        wizard.AbbrechenButton.PerformClick();
                        return true;
                    }
                    return false;
                });
                Assert.True(rows > 0);
                Assert.Equal("<B>Optimierungskriterium</B>: Anzahl Bausteine (Summe)", criterion);
                Assert.Equal("Vorgabe nach Datenwert oder nach Anzahl Gebiete", tooltip);
            }, internalReference: true);
        }

        // Gebietsoptimierung "Von oben nach unten" on the level Ebene oberhalb einfügen made (its districts stand only in its
        // assignment), by the count of base areas, taken as proposed: one step, and Rückgängig gives back the upper level's
        // districts with their assignments. Before, removing the districts the step had added unassigned them all.
        [Fact]
        public void RueckgaengigOfTheTopDownOptimisationGivesBackTheUpperLevel()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-topdown-undo"), (doc, bezirke) =>
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.AssignByFunction(bezirke, null, k => new[] { ((string)k).EndsWith("0") ? "Sued" : "Nord" }, null, false);
                RunWizardFromWindow(bezirke, "CommandEbeneOberhalbEinfuegen", wizard => { wizard.FinishButton.PerformClick(); return true; });
                var above = (BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent)doc.AggregationStructureManager.Strukturen.Single(st => st.Caption == "Über Bezirke");
                System.Func<string> state = () => string.Join(", ", above.Elements.Cast<object>()) + " | " + string.Join(", ", new[] { "Nord", "Sued" }.Select(k => k + " in " + string.Join("+", above.Reference.BelongsTo(k).Cast<object>())));
                string before = state();
                RunWizardFromWindow(above, "CommandGebietsoptimierung", wizard =>
                {
                    var page = wizard.ActivePage;
                    if (page is BriveVik.Easymap.Aggregation.UI.Optimierungswizard.PageAskModus)
                        Descendants(page).OfType<BriveVik.Common.Controls.CommandLink>().Single(l => l.Name == "btnOptTopDown").PerformClick();
                    else if (page is BriveVik.Easymap.Aggregation.UI.Optimierungswizard.PageAskDatenquelle)
                    {
                        Descendants(page).OfType<System.Windows.Forms.RadioButton>().Single(r => r.Name == "rbAnzahlBausteine").Checked = true;
                        wizard.NextButton.PerformClick();
                    }
                    else
                    {
                        wizard.FinishButton.PerformClick();
                        return true;
                    }
                    return false;
                });
                Assert.Equal("Gebietsoptimierung", doc.UndoManager.UndoContainers.Peek().Name);
                Assert.NotEqual(before, state());
                doc.UndoManager.Undo();
                Assert.Equal(before, state());
            }, internalReference: true);
        }

        // Nord, Mitte and Sued on the nine squares; Nord and Mitte deleted together, in the district table (Zeilen löschen
        // removes the rows in one batch of its table) or with Bezirk löschen on both: one step that Rückgängig and
        // Wiederholen give back, and a later change is a step. Before, each deletion of the batch took the properties the
        // last one had left: from the table a step stayed open (Rückgängig greyed), after Wiederholen of Bezirk löschen
        // nothing was recorded any more.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TwoDistrictsDeletedTogetherAreOneStepThatRueckgaengigAndWiederholenGiveBack(bool inTheTable)
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-delete-two"), (doc, bezirke) =>
            {
                Assert.True(bezirke.DistrictPropertyStore.AddDistrictData(new AutoDistrictProperties("Mitte") { Name = "Mitte" }));
                BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.AssignByFunction(bezirke, null, k => new[] { ((string)k).EndsWith("0") ? "Sued" : ((string)k).EndsWith("1") ? "Mitte" : "Nord" }, null, false);
                var squares = bezirke.BaseLayer.Elements.Cast<ILayerElement>().Select(e => e.Key).ToArray();
                System.Func<string> state = () => string.Join(", ", bezirke.DistrictPropertyStore.StoredKeys.Cast<object>().OrderBy(k => k.ToString())) + " | "
                    + string.Join(", ", squares.Select(k => k + ">" + string.Join("+", bezirke.Reference.BelongsTo(k).Cast<object>())));
                string before = state();
                Assert.StartsWith(", Mitte, Nord, Sued |", before);
                int steps = doc.UndoManager.UndoContainers.Count;

                if (inTheTable)
                {
                    var store = (DataSourceBasedDistrictDataProvider)bezirke.DistrictPropertyStore;
                    var table = (DataSourceBase)store.DataSource;
                    var rows = Enumerable.Range(0, table.Count).Where(i => new[] { "Nord", "Mitte" }.Contains(table[store.KeyColumnName, i])).OrderByDescending(i => i).ToArray();
                    table.BeginDataBatchUpdate();
                    foreach (int row in rows)
                        table.RemoveAt(row);
                    table.EndDataBatchUpdate();
                }
                else
                {
                    var both = new BriveVik.Common.CommandSupport.MultiCommand();
                    foreach (var district in bezirke.Elements.Cast<ILayerElement>().Where(e => "Nord".Equals(e.Key) || "Mitte".Equals(e.Key)))
                    {
                        var command = new BriveVik.Easymap.Aggregation.Commands.LayerElementCommands.CommandDistriktLoeschen(district, doc);
                        command.Update(null);
                        both.Add(command);
                    }
                    both.ExecuteAsync().GetAwaiter().GetResult();
                }
                string after = state();
                Assert.StartsWith(", Sued |", after);
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                Assert.True(doc.UndoManager.CanUndo);

                doc.UndoManager.Undo();
                Assert.Equal(before, state());
                doc.UndoManager.Redo();
                Assert.Equal(after, state());

                // Alle Bausteine to Sued: a step of its own.
                BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.AssignByFunction(bezirke, null, k => new[] { "Sued" }, null, false, doc);
                Assert.Equal(steps + 2, doc.UndoManager.UndoContainers.Count);
            }, internalReference: true);
        }

        // Nord on the map deleted with the map's Löschen (DeleteComponents, as the menu's item calls it): Nord is gone in one
        // step, and Rückgängig gives it back. Before, the step marked only Nord's map object deleted and Nord stayed.
        [Fact]
        public void ADistrictDeletedWithTheMapsLoeschenIsGoneInOneStepAndRueckgaengigGivesItBack()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-delete-map"), (doc, bezirke) =>
            {
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.AggregationAreaLayer);
                System.Func<string> keys = () => string.Join(", ", bezirke.DistrictPropertyStore.StoredKeys.Cast<object>().OrderBy(k => k.ToString()));
                string before = keys();
                int steps = doc.UndoManager.UndoContainers.Count;
                BriveVik.Easymap.App.Doc.DocumentHelper.DeleteComponents(doc, new[] { layer.GetChild("Nord") });
                Assert.Equal(before.Replace("Nord, ", ""), keys());
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                doc.UndoManager.Undo();
                Assert.Equal(before, keys());
            }, true, internalReference: true);
        }

        // Nord's row deleted in the level's district table while the level's reference cannot be changed (its areas keep the
        // key Nord; the map's Löschen is not offered there): the labels are drawn anew, as Nord's label now reads its default
        // name, and again after Rückgängig. Before, the label layer left the removal to the areas and kept the name of the
        // deleted district on the map, and the row that Rückgängig put back into the district table was not reported as a
        // district added.
        [Fact]
        public void ADistrictDeletedInItsTableRedrawsItsLabel()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-delete-label"), (doc, bezirke) =>
            {
                var layers = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).ToArray();
                var labels = layers.Single(l => l.LogicalLayer.GetType() == typeof(BriveVik.Maps.Aggregation.Layer.AggregationTextLayer)).LogicalLayer;
                var redrawn = new List<object>();
                ((BriveVik.Maps.Aggregation.Layer.AggregationBaseLayer)labels).Invalidated += (s, e) => redrawn.Add(e.RectangleF);
                // A user's action comes later than the label layer's 10 ms window, in which it takes changes as a burst
                // and redraws nothing for them (AggregationTextLayer.GetInvalidationArea).
                System.Threading.Thread.Sleep(20);
                var store = (DataSourceBasedDistrictDataProvider)bezirke.DistrictPropertyStore;
                var table = (DataSourceBase)store.DataSource;
                table.BeginDataBatchUpdate();
                table.RemoveAt(Enumerable.Range(0, table.Count).Single(i => "Nord".Equals(table[store.KeyColumnName, i])));
                table.EndDataBatchUpdate();
                Assert.Null(bezirke.DistrictPropertyStore.GetDistrictData("Nord"));
                Assert.NotEmpty(redrawn);
                redrawn.Clear();
                System.Threading.Thread.Sleep(20);
                doc.UndoManager.Undo();
                Assert.NotNull(bezirke.DistrictPropertyStore.GetDistrictData("Nord"));
                Assert.NotEmpty(redrawn);
            }, true);
        }

        // Zuordnung laden > Neue Tabelle laden with Datenzugriff "Als Ansicht verwenden": the level's assignment cannot be
        // changed, so the map's menu on Nord offers no Löschen, as it offers no "Markierung zu Bezirke zuordnen". Before,
        // Löschen removed Nord's row while its areas kept its key, and a nameless district came back.
        [Fact]
        public void TheMapsMenuOffersNoLoeschenOnADistrictWhoseAssignmentIsAView()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-delete-view");
            WithPlugin(folder, (doc, bezirke) =>
            {
                var zuord = Table(doc, folder, "Zuord", "KEY;Bezirk\nA00;Nord\nA22;Sued");
                RunWizardFromWindow(bezirke, "CommandZuordnungLaden", wizard =>
                {
                    if (wizard.ActivePage.GetType().Name != "PageAskGivenReference")
                    {
                        Descendants(wizard.ActivePage).OfType<BriveVik.Common.Controls.CommandLink>().Single(l => l.Name == "btnLoadNewTable").PerformClick();
                        return false;
                    }
                    var chooser = (BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat)Descendants(wizard.ActivePage).Single(c => c.Name == "cbTables");
                    chooser.ComboBox.DroppedDown = true;
                    chooser.ComboBox.SelectedItem = zuord;
                    chooser.ComboBox.DroppedDown = false;
                    ((System.Windows.Forms.RadioButton)Descendants(wizard.ActivePage).Single(c => c.Name == "rbUseByView")).Checked = true;
                    wizard.FinishButton.PerformClick();
                    return true;
                });
                Assert.False(bezirke.CanModifyReference);
                var map = doc.ActivePage.MapContainer;
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.AggregationAreaLayer);
                map.SelectionTarget = layer;
                using (var menu = new BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu(map, doc) { DeleteObjectProc = objects => { BriveVik.Easymap.App.Doc.DocumentHelper.DeleteComponents(doc, objects); return true; } })
                {
                    menu.SelectedObjects.Add(layer.GetChild("Nord"));
                    var items = menu.ContextMenu.Items.OfType<System.Windows.Forms.ToolStripMenuItem>().Select(i => i.Text).ToArray();
                    Assert.Contains("Gebiet sperren", items);
                    Assert.DoesNotContain("Löschen", items);
                }
            }, true);
        }

        // The same load with Datenzugriff "Als Kopie übernehmen": the level's assignment is a copy it can change, so an
        // area assigned anew is one step that Rückgängig takes back and Wiederholen brings again. Before, the copy was the
        // read-only view, as with "Als Ansicht verwenden" (the factory cloned the table only for a name no page passed),
        // and a copy kept the factory's hold on its undo records.
        [Fact]
        public void ZuordnungLadenAsACopyGivesAnAssignmentTheLevelCanChange()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-load-copy");
            WithPlugin(folder, (doc, bezirke) =>
            {
                var zuord = Table(doc, folder, "Zuord", "KEY;Bezirk\nA00;Nord\nA22;Sued");
                RunWizardFromWindow(bezirke, "CommandZuordnungLaden", wizard =>
                {
                    if (wizard.ActivePage.GetType().Name != "PageAskGivenReference")
                    {
                        Descendants(wizard.ActivePage).OfType<BriveVik.Common.Controls.CommandLink>().Single(l => l.Name == "btnLoadNewTable").PerformClick();
                        return false;
                    }
                    var chooser = (BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat)Descendants(wizard.ActivePage).Single(c => c.Name == "cbTables");
                    chooser.ComboBox.DroppedDown = true;
                    chooser.ComboBox.SelectedItem = zuord;
                    chooser.ComboBox.DroppedDown = false;
                    ((System.Windows.Forms.RadioButton)Descendants(wizard.ActivePage).Single(c => c.Name == "rbAccessByCopy")).Checked = true;
                    wizard.FinishButton.PerformClick();
                    return true;
                });
                Assert.True(bezirke.CanModifyReference);
                int steps = doc.UndoManager.UndoContainers.Count;
                BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.Assign(bezirke, k => (string)k == "A00", null, "Sued", false, doc);
                Assert.Equal("Sued", bezirke.Reference.BelongsTo("A00").Cast<object>().Single());
                Assert.Equal(steps + 1, doc.UndoManager.UndoContainers.Count);
                doc.UndoManager.Undo();
                Assert.Equal("Nord", bezirke.Reference.BelongsTo("A00").Cast<object>().Single());
                doc.UndoManager.Redo();
                Assert.Equal("Sued", bezirke.Reference.BelongsTo("A00").Cast<object>().Single());
            }, true);
        }

        [Fact]
        public void TheStructurePanelLeavesTheDistrictsOfADeletedLastLevelAndRueckgaengigBringsThemBack()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-delete-panel"), (doc, bezirke) =>
            {
                // The Gebietsplanung view as the new-hierarchy command shows it, and its "Struktur:" panel on the only level.
                typeof(BriveVik.Easymap.Aggregation.UI.Aggregationsansicht).Assembly.GetType("BriveVik.Easymap.Aggregation.AggregationPluginState").GetMethod("ShowDistriktverwaltung", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { doc, false });
                var panel = ((BriveVik.Easymap.Aggregation.UI.Aggregationsansicht)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Aggregation.UI.Aggregationsansicht)).Single()).Organigramansicht;
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Same(bezirke, panel.TopStructure);

                bezirke.Commands.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Commands.CommandStrukturLoeschen>().Single().ExecuteAsync().GetAwaiter().GetResult();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Empty(panel.InsertedTopStructures);
                Assert.Null(panel.TopStructure);
                Assert.Empty(panel.Tree.Nodes);

                doc.UndoManager.Undo();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Same(bezirke, panel.TopStructure);
            }, true);
        }

        [Fact]
        public void APointLevelsNamesStandAtItsPointsInTheSettingsFontSize()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-points-labels");
            WithPlugin(folder, (doc, bezirke) =>
            {
                PunkteEbeneEinfuegen(doc);
                doc.Export(Path.Combine(folder, "page.png"), doc.ActivePage.MapContainer.Zeichenflaeche, 0, 96);

                // As drawn: each point's name (its Bezirk) stands at its point, in the settings' 2 pt (0.07 cm) on paper.
                var layers = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).ToArray();
                var labels = layers.Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalTextLayer);
                var textLayer = (BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalTextLayer)labels.LogicalLayer;
                var points = layers.Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalPointLayer).LogicalLayer;
                float coordsPerCm = BriveVik.WindowlessComponents.LayoutMetricHelper.GetCoordsPerCm(labels);
                Assert.Equal(9, textLayer.Elements.Cast<ILayerElement>().Count());
                foreach (ILayerElement label in textLayer.Elements)
                {
                    var bounds = ((IOutputBoundsSupport)label).GetOutputBounds(new OutputBoundsArgs(textLayer.LastStylingContext));
                    var point = points.Elements[label.Key].RepresentativePoint;
                    Assert.InRange(bounds.Height / coordsPerCm, 0.03f, 0.2f);
                    Assert.InRange(point.X, bounds.Left, bounds.Right);
                    Assert.InRange(point.Y, bounds.Top - 2 * bounds.Height, bounds.Bottom + 2 * bounds.Height);
                }
            }, true);
        }

        // A left click on a point of the level Kunden, on its own pixel, with the points' layer as the Markierungsebene,
        // selects that point, as a click on a district location does. Before, the click's exact test took the point's shape,
        // the point grown by a ten-thousandth of the map (0.06 px), and selected nothing.
        [Fact]
        public void ALeftClickOnAPointOfAPointLevelSelectsIt()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-points-click"), (doc, bezirke) =>
            {
                PunkteEbeneEinfuegen(doc);
                var map = doc.ActivePage.MapContainer;
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalPointLayer);
                map.SelectionTarget = layer;
                map.LockSelectionTarget = true;
                var point = layer.LogicalLayer.Elements.Cast<ILayerElement>().Single(e => "A11".Equals(e.Key));
                var at = layer.CompositeTransform.TransformPoint(point.RepresentativePoint);
                var click = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, (int)at.X, (int)at.Y, 0);
                foreach (string on in new[] { "OnMouseDown", "OnMouseUp" })
                    typeof(System.Windows.Forms.Control).GetMethod(on, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(map, new object[] { click });
                Assert.Equal(new object[] { "A11" }, map.SelectedObjects.Cast<BriveVik.WindowlessComponents.Special.Predefined.VirtualChildComponent>().Select(c => c.Key));
            }, true);
        }

        // Nord and Sued; the wizard as CommandGebietsoptimierung sets it up, Ausbalancieren, on its count page.
        static void OnCountPage(string name, System.Action<BriveVik.Easymap.Aggregation.UI.Optimierungswizard.Optimierungswizard, System.Windows.Forms.DataGridView> test)
        {
            string folder = Path.Combine(Path.GetTempPath(), name);
            Directory.CreateDirectory(folder);
            BriveVik.Easymap.App.Doc.EMDocument doc = null;
            try
            {
                var bezirke = NewHierarchy(folder, out doc);
                var values = new DataTable();
                values.Columns.Add("KEY", typeof(string));
                values.Columns.Add("Wert", typeof(double));
                var options = new BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.EMOptimierungsoptionen { ExtendedMethod = BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.EMOptimierungsoptionen.EMOptimierungstyp.Ausgleichen };
                options.Data = new DataSourceAdapter { DataTable = new DataSource(values, true), KeyColumnName = "KEY", ValueColumnName = "Wert", MatchingStructure = bezirke.RootLayer };
                using (var wiz = new BriveVik.Easymap.Aggregation.UI.Optimierungswizard.Optimierungswizard { Document = doc, WiderStructures = new AggregationStructure[] { bezirke }, FinerStructures = new AggregationStructure[] { bezirke }, Optionen = options })
                {
                    wiz.Show();
                    var countPage = wiz.Pages.OfType<BriveVik.Easymap.Aggregation.UI.Optimierungswizard.PageAskAggregatesCount>().Single();
                    wiz.ActivePage = countPage;
                    test(wiz, countPage.Controls.Find("dgvAnzahlAggregate", true).OfType<System.Windows.Forms.DataGridView>().Single());
                    wiz.Close();
                }
            }
            finally
            {
                if (doc != null)
                    BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheCountPageShowsEveryDistrictAndFewerLeadToThePageThatAsksWhichToDrop()
        {
            OnCountPage("easymap-test-territory-fewer", (wiz, grid) =>
            {
                var row = grid.Rows[0];
                Assert.Equal(2, row.Cells[0].Value);
                // One district after, typed into its cell and left: Weiter asks which to drop.
                grid.CurrentCell = row.Cells[1];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "1";
                grid.CurrentCell = row.Cells[0];
                wiz.NextButton.PerformClick();
                Assert.IsType<BriveVik.Easymap.Aggregation.UI.Optimierungswizard.PageAskDroppedDistricts>(wiz.ActivePage);
            });
        }

        [Fact]
        public void TheCountPageTakesTheCountItProposesWithWeiter()
        {
            OnCountPage("easymap-test-territory-proposed", (wiz, grid) =>
            {
                // Two districts proposed, none locked, the count left as it is.
                wiz.NextButton.PerformClick();
                Assert.IsType<BriveVik.Easymap.Aggregation.UI.Optimierungswizard.PageAskMoreProperties>(wiz.ActivePage);
            });
        }

        [Fact]
        public void FertigStellenOnTheCountPageChecksAndLeavesItOnce()
        {
            OnCountPage("easymap-test-territory-finish", (wiz, grid) =>
            {
                // Fertig stellen with the proposed count, the Weitere Eigenschaften page still to come: the count page
                // is asked to be left once, by Fertig stellen, not by a Weiter on it as well.
                var countPage = wiz.ActivePage;
                int asked = 0;
                countPage.NextPressed += (s, e) => asked++;
                countPage.FinishPressed += (s, e) => asked++;
                wiz.FinishButton.PerformClick();
                Assert.Equal(1, asked);
            });
        }

        [Fact]
        public void ThePageThatAsksWhichToDropCountsTheMarkedDistricts()
        {
            OnCountPage("easymap-test-territory-marked", (wiz, grid) =>
            {
                grid.CurrentCell = grid.Rows[0].Cells[1];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "1";
                grid.CurrentCell = grid.Rows[0].Cells[0];
                wiz.NextButton.PerformClick();
                // Both districts marked on entering, one to stay, two before.
                var label = wiz.ActivePage.Controls.Find("labelStatistikDerAuswahl", true).Single();
                Assert.Equal("Statistik der Auswahl: markiert 2, künftig 1, bisher 2", label.Text);
            });
        }

        [Fact]
        public void TheCountPagesGridPaintedAgainAsksForNoFurtherPaint()
        {
            OnCountPage("easymap-test-territory-repaint", (wiz, grid) =>
            {
                using (var bitmap = new System.Drawing.Bitmap(800, 600))
                {
                    // The first paint fills the Ziel cell; painting again must not invalidate it once more (a paint without end).
                    var bounds = new System.Drawing.Rectangle(System.Drawing.Point.Empty, grid.Size);
                    grid.DrawToBitmap(bitmap, bounds);
                    int invalidated = 0;
                    grid.Invalidated += (s, e) => invalidated++;
                    grid.DrawToBitmap(bitmap, bounds);
                    Assert.Equal(0, invalidated);
                }
            });
        }

        // The Gebietsplanung view in a shown main window, its panel pinned to the side: slid out, as Gebietsplanung shows
        // it, the view's Bearbeiten items (merged by their texts) take the place of the page's Kopieren, Einfügen and
        // Löschen in the main menu's Bearbeiten; with another panel slid out instead, the page's are there again.
        [Fact]
        public void TheGebietsplanungViewsBearbeitenItemsTakeThePlaceOfThePagesWhileItIsOpen()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-edit-menu"), (doc, bezirke) =>
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                typeof(BriveVik.Easymap.Aggregation.UI.Aggregationsansicht).Assembly.GetType("BriveVik.Easymap.Aggregation.AggregationPluginState").GetMethod("ShowDistriktverwaltung", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { doc, false });
                var view = (BriveVik.Easymap.Aggregation.UI.Aggregationsansicht)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Aggregation.UI.Aggregationsansicht)).Single();
                var panels = doc.MainForm.DockingManager.Contents.Where(c => c.Control == view).Concat(doc.MainForm.DockingManager.Contents.Where(c => c.Control != view && c.Control is BriveVik.Common.ComponentModel.ILTComponent).Take(1)).ToArray();
                foreach (var panel in panels)
                    doc.MainForm.DockingManager.ToggleContentAutoHide(panel);
                var viewItems = ((System.Windows.Forms.ToolStripMenuItem)view.MenuStrip.Items[0]).DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().ToArray();
                Assert.Equal(new[] { "Kopieren", "Einfügen", "Löschen" }, viewItems.Select(i => i.Text));
                var edit = (System.Windows.Forms.ToolStripMenuItem)doc.MainForm.MainMenuStrip.Items["mnuEdit"];
                System.Func<System.Windows.Forms.ToolStripItem[]> shown = () => edit.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().Where(i => i.Available && viewItems.Any(v => v.Text == i.Text)).ToArray();
                var pages = shown();
                Assert.Equal(3, pages.Length);
                Assert.Empty(pages.Intersect(viewItems));

                doc.Form.ActivateComponent(view);
                Assert.Equal(viewItems, shown());

                doc.Form.ActivateComponent((BriveVik.Common.ComponentModel.ILTComponent)panels[1].Control);
                Assert.Equal(pages, shown());
                Assert.Equal(viewItems, ((System.Windows.Forms.ToolStripMenuItem)view.MenuStrip.Items[0]).DropDownItems.Cast<System.Windows.Forms.ToolStripItem>());
            });
        }

        // As above, the view and another panel pinned to the side; test gets the view and the other panel's component.
        static void WithPinnedGebietsplanung(string name, System.Action<BriveVik.Easymap.App.Doc.EMDocument, BriveVik.Easymap.Aggregation.UI.Aggregationsansicht, BriveVik.Common.ComponentModel.ILTComponent> test, bool onMap = false)
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), name), (doc, bezirke) =>
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                typeof(BriveVik.Easymap.Aggregation.UI.Aggregationsansicht).Assembly.GetType("BriveVik.Easymap.Aggregation.AggregationPluginState").GetMethod("ShowDistriktverwaltung", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { doc, false });
                var view = (BriveVik.Easymap.Aggregation.UI.Aggregationsansicht)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Aggregation.UI.Aggregationsansicht)).Single();
                var panels = doc.MainForm.DockingManager.Contents.Where(c => c.Control == view).Concat(doc.MainForm.DockingManager.Contents.Where(c => c.Control != view && c.Control is BriveVik.Common.ComponentModel.ILTComponent).Take(1)).ToArray();
                foreach (var panel in panels)
                    doc.MainForm.DockingManager.ToggleContentAutoHide(panel);
                test(doc, view, (BriveVik.Common.ComponentModel.ILTComponent)panels[1].Control);
            }, onMap);
        }

        // The panel out and the level, on the map, clicked in its tree: Bearbeiten > Löschen (the view's) asks first, as the
        // level's own Ebene löschen does; answered with No, the level stays.
        [Fact]
        public void BearbeitenLoeschenOfTheGebietsplanungViewAsksBeforeItDeletesTheLevel()
        {
            WithPinnedGebietsplanung("easymap-test-territory-edit-menu-delete", (doc, view, other) =>
            {
                var bezirke = doc.AggregationStructureManager.Items.Cast<object>().OfType<BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent>().Single();
                doc.Form.ActivateComponent(view);
                view.Explorer.SelectedStructure = bezirke;
                var questions = new List<string>();
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    var modal = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal && f.Visible);
                    if (modal == null)
                        return;
                    questions.Add(modal.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(modal) as string ?? modal.Text);
                    modal.Close();
                };
                timer.Start();
                CopyPasteDelete(doc).Single(i => i.Text == "Löschen").PerformClick();
                var wait = System.Diagnostics.Stopwatch.StartNew();
                while (questions.Count == 0 && wait.ElapsedMilliseconds < 3000)
                    System.Windows.Forms.Application.DoEvents();
                timer.Stop();
                Assert.Contains("Fortfahren?", Assert.Single(questions));
                Assert.False(bezirke.Deleted);
            }, true);
        }

        // Einfügen > Seite: a new page, the active one.
        static void InsertPage(BriveVik.Easymap.App.Doc.EMDocument doc)
        {
            System.Windows.Forms.WinformsCommandExtensions.ExecuteAsync((BriveVik.Common.CommandSupport.Command)doc.Form.GetType().GetField("cmdInsertPage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(doc.Form), doc.Form).Wait();
        }

        // The main menu's Bearbeiten items shown as Kopieren, Einfügen or Löschen.
        static System.Windows.Forms.ToolStripItem[] CopyPasteDelete(BriveVik.Easymap.App.Doc.EMDocument doc)
        {
            var edit = (System.Windows.Forms.ToolStripMenuItem)doc.MainForm.MainMenuStrip.Items["mnuEdit"];
            return edit.DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().Where(i => i.Available && new[] { "Kopieren", "Einfügen", "Löschen" }.Contains(i.Text)).ToArray();
        }

        static System.Windows.Forms.ToolStrip EditMenuOf(BriveVik.Common.Winforms.ComponentModel.ILTMenuStripSupport component)
        {
            return ((System.Windows.Forms.ToolStripMenuItem)component.MenuStrip.Items["mnuEdit"]).DropDown;
        }

        // The panel slid out and in again on a second page (Einfügen > Seite), then back to the first page: Bearbeiten lists
        // Kopieren, Einfügen and Löschen once, the first page's (the second page's stayed beside them).
        [Fact]
        public void AfterTheGebietsplanungPanelWasOutOnAnotherPageBearbeitenListsThePagesItemsOnce()
        {
            WithPinnedGebietsplanung("easymap-test-territory-edit-menu-pages", (doc, view, other) =>
            {
                var first = doc.ActivePage;
                InsertPage(doc);
                doc.Form.ActivateComponent(view);
                doc.Form.ActivateComponent(other);
                doc.ActivePage = first;
                Assert.Equal(new[] { "Kopieren", "Einfügen", "Löschen" }, CopyPasteDelete(doc).Select(i => i.Text));
                Assert.All(CopyPasteDelete(doc), i => Assert.Same(EditMenuOf(first), i.Owner));
            });
        }

        // Einfügen > Seite while the panel is out: Bearbeiten lists the view's Kopieren, Einfügen and Löschen once (the new page's
        // stood beside them), and with the panel in again the new page's, once.
        [Fact]
        public void ANewPageWhileTheGebietsplanungPanelIsOutLeavesBearbeitenTheViewsItemsOnce()
        {
            WithPinnedGebietsplanung("easymap-test-territory-edit-menu-newpage", (doc, view, other) =>
            {
                var viewItems = ((System.Windows.Forms.ToolStripMenuItem)view.MenuStrip.Items[0]).DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().ToArray();
                doc.Form.ActivateComponent(view);
                InsertPage(doc);
                Assert.Equal(viewItems, CopyPasteDelete(doc));
                doc.Form.ActivateComponent(other);
                Assert.Equal(new[] { "Kopieren", "Einfügen", "Löschen" }, CopyPasteDelete(doc).Select(i => i.Text));
                Assert.All(CopyPasteDelete(doc), i => Assert.Same(EditMenuOf(doc.ActivePage), i.Owner));
            });
        }

        // The district plug-in's command that shows and hides the Gebietsplanung panel, in the Fenster menu of a shown main
        // window: a click opens the panel and ticks the item, a second click closes the panel.
        [Fact]
        public void TheWindowMenusItemOfTheDistrictPluginShowsAndHidesTheGebietsplanungPanel()
        {
            var plugin = (BriveVik.Easymap.App.IEMPlugin)System.Activator.CreateInstance(typeof(BriveVik.Easymap.Aggregation.UI.Aggregationsansicht).Assembly.GetType("BriveVik.Easymap.Aggregation.AggregationPlugin"), true);
            var plugins = (BriveVik.Easymap.App.EMApplication.Current ?? BriveVik.Easymap.App.EMApplication.Create()).Plugins;
            plugin.Initialize(plugins);
            // The test's thread plays the program's UI thread, whose deferred actions attach the plug-in to the window.
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            BriveVik.Easymap.App.Doc.EMDocument doc = null;
            try
            {
                doc = CreateInNewForm(BriveVik.Easymap.App.Doc.EMDocumentFileMoniker.CreateEmpty(), true);
                BriveVik.Common.Deferrer.RunPendingActions();
                ((System.Windows.Forms.Form)doc.Form).Show();
                string text = plugins.RegisteredCommands.Cast<BriveVik.Easymap.App.EMRegisteredCommand>().Single(c => c.Type == BriveVik.Easymap.App.EMRegisteredCommandType.CheckBox).Text;
                var window = (System.Windows.Forms.ToolStripMenuItem)doc.MainForm.MainMenuStrip.Items["mnuWindow"];
                System.Func<System.Windows.Forms.ToolStripMenuItem> item = () =>
                {
                    window.ShowDropDown();
                    var entry = window.DropDownItems.OfType<System.Windows.Forms.ToolStripMenuItem>().Single(i => i.Text == text && i.Available);
                    window.HideDropDown();
                    return entry;
                };
                System.Func<bool> shown = () => doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Aggregation.UI.Aggregationsansicht))
                    .Any(view => doc.MainForm.DockingManager.Contents.Any(c => c.Control == view && c.Visible));
                Assert.False(shown());
                Assert.False(item().Checked);

                item().PerformClick();
                Assert.True(shown());
                Assert.True(item().Checked);

                item().PerformClick();
                Assert.False(shown());
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                if (doc != null)
                    BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
                plugin.UnInitialize(plugins);
            }
        }

        // The district borders shown in Eigenschaften (Bearbeiten > Eigenschaften): Linienfarbe red on their style page
        // reaches the layer, and is one step that Rückgängig takes back and Wiederholen brings again.
        [Fact]
        public void ALineColourChangedOnTheDistrictBordersStylePageReachesTheLayerAndIsOneUndoStep()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-border-style"), (doc, bezirke) =>
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.AggregationBorderLayer);
                BriveVik.Easymap.App.Doc.DocumentHelper.DoEditPropertiesAsync(doc, layer).Wait();
                var view = (System.Windows.Forms.Control)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Single();
                System.Windows.Forms.Application.DoEvents();
                BriveVik.Common.Deferrer.RunPendingActions();
                doc.UndoManager.Clear();
                System.Func<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem> colour = () => Descendants(Descendants(view).OfType<BriveVik.Maps.Layout.Styles.UI.StylesEditor>().Single()).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().First()
                    .GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().Single(i => i.PropertyDescriptor.DisplayName == "Linienfarbe");
                System.Func<int> drawn = () => ((BriveVik.Maps.Layout.Styles.BasicLinearStyle)((BriveVik.Maps.Aggregation.Layer.AggregationBorderLayer)layer.LogicalLayer).DefaultStyle).EditColor.ToArgb();
                int before = drawn();

                colour().SetFormattedValue("#FF0000");
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), drawn());
                Assert.Equal(new[] { "Bezirke - Grenzen bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                doc.UndoManager.Undo();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(before, drawn());
                Assert.Equal("#333333", colour().GetFormattedValue());
                doc.UndoManager.Redo();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), drawn());
                Assert.Equal("#FF0000", colour().GetFormattedValue());
            }, onMap: true);
        }

        // The level's compound layer Bezirke shown in Eigenschaften: Linienfarbe red on its Linie page is one step
        // "Bezirke bearbeiten" that marks the document changed, and that Rückgängig takes back and Wiederholen brings again.
        [Fact]
        public void ALineColourChangedOnTheLevelsCompoundLayerIsOneUndoStep()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-compound-style"), (doc, bezirke) =>
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.AggregationBorderLayer);
                BriveVik.Easymap.App.Doc.DocumentHelper.DoEditPropertiesAsync(doc, layer.Parent).Wait();
                var view = (System.Windows.Forms.Control)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Single();
                System.Windows.Forms.Application.DoEvents();
                BriveVik.Common.Deferrer.RunPendingActions();
                BriveVik.Common.Deferrer.RunPendingActions();
                doc.UndoManager.Clear();
                doc.Modified = false;
                System.Func<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem> colour = () => Descendants(view).OfType<BriveVik.Maps.Layout.Styles.UI.StylesEditor>().SelectMany(e => Descendants(e).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().First().GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>()).Single(i => i.PropertyDescriptor.DisplayName == "Linienfarbe");
                System.Func<int> drawn = () => ((BriveVik.Maps.Layout.Styles.BasicLinearStyle)((BriveVik.Maps.Aggregation.Layer.AggregationBorderLayer)layer.LogicalLayer).DefaultStyle).EditColor.ToArgb();
                int before = drawn();

                colour().SetFormattedValue("#FF0000");
                BriveVik.Common.Deferrer.RunPendingActions();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(new[] { "Bezirke bearbeiten" }, doc.UndoManager.UndoContainers.Select(c => c.Name));
                Assert.True(doc.Modified);
                doc.UndoManager.Undo();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(before, drawn());
                doc.UndoManager.Redo();
                BriveVik.Common.Deferrer.RunPendingActions();
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), drawn());
            }, onMap: true);
        }

        // The district areas shown in Eigenschaften: their style page names its rows in German and shows only the rows a
        // user sets, as the style pages of other layers do; Randbreite follows a Füllstil with a border band.
        [Fact]
        public void TheDistrictAreasStylePageShowsItsRowsByTheirGermanNames()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-area-style"), (doc, bezirke) =>
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                var layer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(Map(doc)).Single(l => l.LogicalLayer is BriveVik.Maps.Aggregation.Layer.AggregationAreaLayer);
                BriveVik.Easymap.App.Doc.DocumentHelper.DoEditPropertiesAsync(doc, layer).Wait();
                var view = (System.Windows.Forms.Control)doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Controls.PropertyView.PropertyView)).Single();
                System.Windows.Forms.Application.DoEvents();
                BriveVik.Common.Deferrer.RunPendingActions();
                System.Func<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem[]> rows = () => Descendants(Descendants(view).OfType<BriveVik.Maps.Layout.Styles.UI.StylesEditor>().Single()).OfType<BriveVik.Common.Controls.PropertyEditors.SettingsGrid>().First()
                    .GridItems.OfType<BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem>().ToArray();
                Assert.Equal(new[] { "Füllstil", "Maßstabsbereich", "Sichtbar in der Karte" }, rows().Select(i => i.PropertyDescriptor.DisplayName));

                rows().Single(i => i.PropertyDescriptor.DisplayName == "Füllstil").SetFormattedValue("Randfärbung");
                BriveVik.Common.Deferrer.RunPendingActions();
                System.Windows.Forms.Application.DoEvents();
                Assert.Equal(new[] { "Füllstil", "Randbreite", "Maßstabsbereich", "Sichtbar in der Karte" }, rows().Select(i => i.PropertyDescriptor.DisplayName));
            }, onMap: true);
        }

        // The Gebietsplanung view in a shown main window: its panel (caption and side tab) reads "Gebietsplanung", the
        // caption its .resx gives the view.
        [Fact]
        public void TheGebietsplanungViewsPanelShowsItsCaption()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-caption"), (doc, bezirke) =>
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                typeof(BriveVik.Easymap.Aggregation.UI.Aggregationsansicht).Assembly.GetType("BriveVik.Easymap.Aggregation.AggregationPluginState").GetMethod("ShowDistriktverwaltung", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { doc, false });
                var view = doc.NodeManager.Items.FindByTypeLocal(typeof(BriveVik.Easymap.Aggregation.UI.Aggregationsansicht)).Single();
                Assert.Equal("Gebietsplanung", doc.MainForm.DockingManager.Contents.Single(c => c.Control == view).Title);
            });
        }

        // The option "Distriktgewichtung beachten" of the territory optimisation's further settings is shown under its
        // own caption. Before, it read "Standortgewichtung beachten", the caption of the location weighting option.
        [Fact]
        public void TheDistrictWeightingOptionOfTheOptimisationSettingsIsShownUnderItsOwnCaption()
        {
            var type = typeof(BriveVik.Easymap.Aggregation.UI.Optimierungswizard.PropertiesSurrogates);
            var attribute = (BriveVik.Common.PropertyGrid.LTPropertyResAttribute)type.GetProperty("DistriktgewichtungBeachten").GetCustomAttributes(typeof(BriveVik.Common.PropertyGrid.LTPropertyResAttribute), true).Single();
            Assert.Equal("Distriktgewichtung beachten", attribute.GetUserDisplayName(type));
        }

        // Markierte Gebiete zuordnen with the symbols of a symbol analysis as the marking layer: the square under the marked
        // symbol goes to the chosen district, with no error shown.
        [Fact]
        public void AssigningTheMarkedSymbolsOfASymbolAnalysisAssignsTheAreasUnderThem()
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-territory-assign-symbols");
            WithPlugin(folder, (doc, bezirke) =>
            {
                var layer = doc.NodeManager.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(false).First(l => BriveVik.Maps.Aggregation.Common.BaseLayerComparer.Instance.Equals(l.LogicalLayer, bezirke.BaseLayer));
                var table = Table(doc, folder, "Werte", "Gebiet;Umsatz\nA00;10\nA10;20");
                var symbols = (BriveVik.Maps.Analysis.Layers.SymbolAnalysisLayer)AnalysisTests.InsertAnalysis<BriveVik.Maps.Analysis.Mapbased.Symbolanalyse>(doc, layer, table).AnalyseLayer;
                var map = doc.ActivePage.MapContainer;
                map.SelectionTarget = symbols;
                map.SelectRange(new[] { (BriveVik.WindowlessComponents.WindowlessComponent)symbols.GetVChild("A00") });
                Assert.Equal("Sued", bezirke.Reference.BelongsTo("A00").Cast<object>().Single());

                var command = (BriveVik.Common.CommandSupport.Command)System.Activator.CreateInstance(bezirke.GetType().Assembly.GetType("BriveVik.Easymap.Aggregation.Commands.GeneralCommands.CommandAssignSelectedAreas"), doc);
                Set(command, "Destination", bezirke);
                Set(command, "WindowlessHostControl", map);
                Set(command, "DestinationKey", "Nord");
                int errors = 0;
                System.EventHandler count = (s, e) => errors++;
                BriveVik.Common.Logging.TraceHelper.TracingError += count;
                try
                {
                    System.Windows.Forms.WinformsCommandExtensions.ExecuteAsync(command, doc.Form).Wait();
                }
                finally
                {
                    BriveVik.Common.Logging.TraceHelper.TracingError -= count;
                }
                Assert.Equal(0, errors);
                Assert.Equal("Nord", bezirke.Reference.BelongsTo("A00").Cast<object>().Single());
                Assert.Equal("Sued", bezirke.Reference.BelongsTo("A10").Cast<object>().Single());
            }, onMap: true);
        }

        // A district of a level with a level above it shows in Eigenschaften the district above it holds it, under the
        // upper level's name.
        [Fact]
        public void ADistrictsPropertiesShowTheDistrictOfTheLevelAboveThatHoldsIt()
        {
            WithPlugin(Path.Combine(Path.GetTempPath(), "easymap-test-territory-member"), (doc, bezirke) =>
            {
                ((System.Windows.Forms.Form)doc.Form).Show();
                RunWizardFromWindow(bezirke, "CommandEbeneOberhalbEinfuegen", wizard => { wizard.FinishButton.PerformClick(); return true; });
                var above = (BriveVik.Easymap.Aggregation.Components.EMAggregationStructureComponent)doc.AggregationStructureManager.Strukturen.Single(st => st.Caption == "Über Bezirke");
                object nord = bezirke.Elements["Nord"];
                var membership = System.ComponentModel.TypeDescriptor.GetProperties(nord).Cast<System.ComponentModel.PropertyDescriptor>().Single(p => p.Name == above.Name);
                Assert.Equal(above.Reference.BelongsTo("Nord").Cast<object>().Single(), membership.GetValue(nord));
            });
        }

        // The Window menu of a document opened before the district plug-in (so without its state) leaves out the
        // Gebietsplanung item; the Window menu of a document opened after it offers the item again.
        [Fact]
        public void TheWindowMenusGebietsplanungItemReturnsForADocumentWithThePluginsState()
        {
            var plugin = (BriveVik.Easymap.App.IEMPlugin)System.Activator.CreateInstance(typeof(BriveVik.Easymap.Aggregation.UI.Aggregationsansicht).Assembly.GetType("BriveVik.Easymap.Aggregation.AggregationPlugin"), true);
            var plugins = (BriveVik.Easymap.App.EMApplication.Current ?? BriveVik.Easymap.App.EMApplication.Create()).Plugins;
            var uiThread = typeof(BriveVik.Common.Deferrer).GetField("nThreadID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object formerUiThread = uiThread.GetValue(null);
            uiThread.SetValue(null, System.Threading.Thread.CurrentThread.ManagedThreadId);
            BriveVik.Easymap.App.Doc.EMDocument without = null, with = null;
            try
            {
                without = CreateInNewForm(BriveVik.Easymap.App.Doc.EMDocumentFileMoniker.CreateEmpty(), true);
                plugin.Initialize(plugins);
                with = CreateInNewForm(BriveVik.Easymap.App.Doc.EMDocumentFileMoniker.CreateEmpty(), true);
                BriveVik.Common.Deferrer.RunPendingActions();
                string text = plugins.RegisteredCommands.Cast<BriveVik.Easymap.App.EMRegisteredCommand>().Single(c => c.Type == BriveVik.Easymap.App.EMRegisteredCommandType.CheckBox).Text;
                System.Func<BriveVik.Easymap.App.Doc.EMDocument, bool> offered = d =>
                {
                    ((System.Windows.Forms.Form)d.Form).Show();
                    var window = (System.Windows.Forms.ToolStripMenuItem)d.MainForm.MainMenuStrip.Items["mnuWindow"];
                    window.ShowDropDown();
                    bool any = window.DropDownItems.OfType<System.Windows.Forms.ToolStripMenuItem>().Any(i => i.Text == text && i.Available);
                    window.HideDropDown();
                    return any;
                };
                Assert.False(offered(without));
                Assert.True(offered(with));
            }
            finally
            {
                uiThread.SetValue(null, formerUiThread);
                foreach (var d in new[] { without, with })
                    if (d != null)
                        BriveVik.Easymap.App.EMApplication.Current.CloseDocument(d, false);
                plugin.UnInitialize(plugins);
            }
        }
    }
}
