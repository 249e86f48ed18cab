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
        static ILogicalLayer CreateSquares(string name, int columns, int rows)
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
        // table From/To and a district table _Key/_Name/_Fill/_Weight/_LockState.
        static AggregationStructureComponent CreateDistricts(IGeographicStructure baseLayer, IDictionary<string, string> assignment)
        {
            var refTable = new DataTable();
            refTable.Columns.Add("From", typeof(string));
            refTable.Columns.Add("To", typeof(string));
            foreach (var pair in assignment)
                refTable.Rows.Add(pair.Key, pair.Value);
            var reference = new DataSourceReference();
            reference.FromColumnName = "From";
            reference.ToColumnName = "To";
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
            System.Console.WriteLine("COLOURS " + string.Join(" ", assignment.Values.Select(d => d + "=" + FillOf(districts, d).ToArgb().ToString("X"))));
            using (var doc = new CDistManDoc(hier))
            {
                var eb = doc.GetGeo().GetEbene(1, false);
                var ne = new CGeoNachbarEnumerator(eb, doc);
                for (uint i = 0; i < eb.GetAnzahlGebiete(); i++)
                {
                    var l = new List<uint>();
                    ne.GetNachbarn(i, l);
                    System.Console.WriteLine("NB " + eb.IndexToKey(i) + ": " + string.Join(",", l.Select(k => eb.IndexToKey(k))) + " hue " + eb.GetAreaColor(i).GetHue());
                }
            }
            for (int x = 0; x < 5; x++)
                for (int y = 0; y < 4; y++)
                {
                    Color c = FillOf(districts, "D" + x + y);
                    Assert.NotEqual(Color.FromArgb(128, 128, 128).ToArgb(), c.ToArgb());
                    if (x + 1 < 5)
                        Assert.NotEqual(c.ToArgb(), FillOf(districts, "D" + (x + 1) + y).ToArgb());
                    if (y + 1 < 4)
                        Assert.NotEqual(c.ToArgb(), FillOf(districts, "D" + x + (y + 1)).ToArgb());
                }
        }
    }
}
