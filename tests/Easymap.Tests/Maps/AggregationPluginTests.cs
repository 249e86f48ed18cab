using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.AggregateData;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Common.Internal;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SpecialSupports;
using Xunit;

namespace Easymap.Tests.Maps
{
    // The plugin's territory functions are switched on by AggregationDocWideProperties.ActivateAggregationOps,
    // which acquires the DistrictManager licence (AcquireDMLicense); the document they work in comes from
    // EMApplication.CreateDoc after the EasyMap licence check. These tests start behind both checks, with the
    // plugin's own structure, reference and district store classes and its assignment and integrity operations.
    public class AggregationPluginTests
    {
        // A layer of unit squares, columns x rows, keyed "A<col><row>", made from GeoJSON.
        static ILogicalLayer CreateSquares(string name, int columns, int rows)
        {
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-aggregation");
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

        // A district level of the plugin over baseLayer, laid out as EMAggregationStructureFactory lays it
        // out: a single-assignment table From/To/_RefLockState behind an EMDataSourceReference, a district
        // table _Key/_Name/_Fill/_Weight/_LockState behind an EMDataSourceBasedDistrictDataProvider, and the
        // reference kept in step with the districts (AutoSynchronizeReference).
        static EMAggregationStructureComponent CreateDistrictLevel(IGeographicStructure baseLayer, IEnumerable<string[]> assignments, params string[] districts)
        {
            var refTable = new DataTable();
            refTable.Columns.Add("From", typeof(string));
            refTable.Columns.Add("To", typeof(string));
            var refLockColumn = refTable.Columns.Add("_RefLockState", typeof(ushort));
            refLockColumn.DefaultValue = (ushort)ReferenceLockStates.NewUnlocked();
            refLockColumn.AllowDBNull = false;
            foreach (string[] pair in assignments)
                refTable.Rows.Add(pair[0], pair[1]);
            var reference = new EMDataSourceReference();
            reference.FromColumnName = "From";
            reference.ToColumnName = "To";
            reference.LockColumnName = "_RefLockState";
            reference.UseMultiAssignment = false;
            reference.DataSource = new DataSource(refTable, true);

            var districtTable = new DataTable();
            districtTable.Columns.Add("_Key", typeof(string));
            districtTable.Columns.Add("_Name", typeof(string));
            districtTable.Columns.Add("_Fill", typeof(string));
            districtTable.Columns.Add("_Weight", typeof(double));
            var lockColumn = districtTable.Columns.Add("_LockState", typeof(ushort));
            lockColumn.DefaultValue = ((UshortConvertible)DistrictLockStates.NewAllowAll()).ToUshort();
            foreach (string district in districts)
                districtTable.Rows.Add(district, district, "#808080", 1.0);
            var store = new EMDataSourceBasedDistrictDataProvider();
            store.DataSource = new DataSource(districtTable, true);
            store.KeyColumnName = "_Key";
            store.NameColumnName = "_Name";
            store.FillColumnName = "_Fill";
            store.WeightColumnName = "_Weight";
            store.LockStatesColumnName = "_LockState";
            store.SimulateDBNullExistsAlways = false;

            var level = new EMAggregationStructureComponent();
            level.BaseLayer = baseLayer;
            level.Reference = reference;
            level.AutoSynchronizeReference = true;
            level.DistrictPropertyStore = store;
            Assert.True(level.Ready);
            return level;
        }

        static object DistrictOf(EMAggregationStructureComponent level, string area)
        {
            return level.Reference.BelongsTo(area).Cast<object>().Single();
        }

        [Fact]
        public void AssignmentPutsTheFilteredAreasIntoOneDistrictEach()
        {
            // 3 x 2 squares with a turnover each; districts N and S, nothing assigned yet.
            ILogicalLayer squares = CreateSquares("assign", 3, 2);
            var level = CreateDistrictLevel((IGeographicStructure)squares, new string[0][], "N", "S");
            var turnover = new Dictionary<string, double>();
            for (int x = 0; x < 3; x++)
                for (int y = 0; y < 2; y++)
                    turnover[Key(x, y)] = 1 + x + 10 * y;

            // As the assign commands do: the areas the filter passes go to the chosen district. The
            // lower row first goes to N, then to S (replacing, not adding); the upper row is given
            // both districts by a function, of which single assignment keeps only the first.
            AssignmentHelper.Assign(level, key => true, null, "N", false);
            AssignmentHelper.Assign(level, key => ((string)key).EndsWith("0"), null, "S", false);
            AssignmentHelper.AssignByFunction(level, key => ((string)key).EndsWith("1"), key => new object[] { "N", "S" }, null, true);

            // Every area lies in exactly one district, and the district totals are those of the rows.
            var sums = new Dictionary<string, double>();
            foreach (var area in turnover)
            {
                string district = (string)DistrictOf(level, area.Key);
                sums[district] = (sums.TryGetValue(district, out double sum) ? sum : 0) + area.Value;
            }
            Assert.Equal(2, sums.Count);
            Assert.Equal(1 + 2 + 3, sums["S"]);
            Assert.Equal(11 + 12 + 13, sums["N"]);
        }

        [Fact]
        public void IntegrityCheckRemovesAssignmentsOfMissingAreasAndCompletesTheRest()
        {
            // 2 x 2 squares in district D1; planted faults: an assignment of an area the layer does not
            // have (A99), a district row without a key and one with a fill that is no colour, and one
            // area (A11) left without an assignment.
            ILogicalLayer squares = CreateSquares("integrity", 2, 2);
            var level = CreateDistrictLevel((IGeographicStructure)squares,
                new[] { new[] { "A00", "D1" }, new[] { "A01", "D1" }, new[] { "A10", "D1" }, new[] { "A99", "D1" } }, "D1");
            var districts = (DataTable)((DataSourceBasedDistrictDataProvider)level.DistrictPropertyStore).DataSource.InnerDataSource;
            districts.Rows.Add("  ", "empty", "#808080", 1.0);
            districts.Rows[0]["_Fill"] = "no colour";
            var references = (DataTable)((DataSourceReference)level.Reference).DataSource.InnerDataSource;

            // As CommandIntegritaetschecksAusfuehren: the reference check, then the district data check.
            level.ReferenceIntegrity.Run();
            level.PropertyStoreIntegrity.Run();

            var rows = references.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();
            Assert.DoesNotContain(rows, r => (r["From"] as string) == "A99");
            Assert.Equal("D1", DistrictOf(level, "A00"));
            Assert.Equal("D1", DistrictOf(level, "A10"));
            Assert.Equal(DBNull.Value, DistrictOf(level, "A11"));
            Assert.True(4 == rows.Count, string.Join(";", rows.Select(r => r["From"] + "=" + r["To"] + "/" + r["_RefLockState"])));

            var districtRows = districts.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();
            Assert.Equal(new[] { "D1" }, districtRows.Select(r => (string)r["_Key"]));
            Assert.Equal("#FFFFFF", districtRows[0]["_Fill"]);
        }

        [Fact]
        public void IntegrityCheckRemovesOnlyTheDistrictRowsWithoutAKey()
        {
            // District rows D1, a blank key, D2, an empty key, D3: only the two rows without a key go.
            ILogicalLayer squares = CreateSquares("integrity2", 2, 2);
            var level = CreateDistrictLevel((IGeographicStructure)squares, new[] { new[] { "A00", "D1" } }, "D1");
            var districts = (DataTable)((DataSourceBasedDistrictDataProvider)level.DistrictPropertyStore).DataSource.InnerDataSource;
            districts.Rows.Add("  ", "blank", "#808080", 1.0);
            districts.Rows.Add("D2", "D2", "#808080", 1.0);
            districts.Rows.Add("", "empty", "#808080", 1.0);
            districts.Rows.Add("D3", "D3", "#808080", 1.0);

            level.PropertyStoreIntegrity.Run();

            var districtRows = districts.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();
            Assert.Equal(new[] { "D1", "D2", "D3" }, districtRows.Select(r => (string)r["_Key"]));
        }

        [Fact]
        public void ThePluginTakenDownNoLongerTakesUpNewDocuments()
        {
            // Taken down as the program ends (EMPluginManager.UnInitialize), the plugin no longer hears of new documents.
            var plugin = (BriveVik.Easymap.App.IEMPlugin)Activator.CreateInstance(typeof(EMAggregationStructureComponent).Assembly.GetType("BriveVik.Easymap.Aggregation.AggregationPlugin"), true);
            var plugins = BriveVik.Easymap.App.EMApplication.Create().Plugins;
            plugin.Initialize(plugins);
            plugin.UnInitialize(plugins);
            int errors = 0;
            EventHandler count = (s, e) => errors++;
            BriveVik.Common.Logging.TraceHelper.TracingError += count;
            var doc = HierarchyTests.NewDocument();
            BriveVik.Common.Logging.TraceHelper.TracingError -= count;
            BriveVik.Easymap.App.EMApplication.Current.CloseDocument(doc, false);
            Assert.Equal(0, errors);
        }
    }
}
