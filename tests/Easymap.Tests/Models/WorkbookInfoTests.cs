/*
 * Checks that WorkbookInfo written to XML reads back unchanged, and that documents with an older
 * InfoDocVersion are upgraded while being read. The round-trip test writes to one stream and reads
 * from a copy of its bytes. Each upgrade test feeds a hand-written version 3 or version 4 document
 * and checks the shape the reader turns it into.
 */
using System.IO;
using System.Text;
using EasyView.WorkbookInfo;
using Xunit;

namespace Easymap.Tests.Models
{
    public class WorkbookInfoTests
    {
        [Fact]
        public void WrittenWorkbookInfoReadsBack()
        {
            var info = new WorkbookInfo { EMAppVersion = "12.3", CurrentSheetName = "Karte 1", Demo = true };
            info.Excluded.Add("Tabelle 2");
            var stream = new MemoryStream();
            info.WriteToXml(stream);

            // Reading from a copy of the bytes starts at position 0, whatever position the written
            // stream was left at.
            var read = WorkbookInfo.ReadFromXml(new MemoryStream(stream.ToArray()));

            Assert.Equal("12.3", read.EMAppVersion);
            Assert.Equal("Karte 1", read.CurrentSheetName);
            Assert.True(read.Demo);
            Assert.Equal(new[] { "Tabelle 2" }, read.Excluded);
            // InfoDocVersion is never set on info, so the 8 comes from WorkbookInfo itself when
            // writing or reading.
            Assert.Equal(8, read.InfoDocVersion);
        }

        [Fact]
        public void OldVersionIsUpgradedWithTabTitlesAndProviderLayers()
        {
            // A version 3 document with a BingLayer picked by xsi:type whose stored switcher says
            // Visible false.
            const string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<WorkbookInfo xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" InfoDocVersion=\"3\">" +
                "<Views><View><Name>A</Name><ViewSwitcher /><Layers>" +
                "<Layer xsi:type=\"BingLayer\"><LayerSwitcher><Visible>false</Visible></LayerSwitcher></Layer>" +
                "</Layers></View></Views></WorkbookInfo>";

            var read = WorkbookInfo.ReadFromXml(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            var view = Assert.Single(read.Views);
            // The empty ViewSwitcher is given the title "Ansichten" on upgrade.
            Assert.Equal("Ansichten", view.ViewSwitcher.ViewsTitle);
            // The BingLayer is read as a TileProviderLayer keyed "BingMaps".
            var layer = Assert.IsType<EasyView.WorkbookInfo.Layers.TileProviderLayer>(Assert.Single(view.Layers));
            Assert.Equal("BingMaps", layer.Key);
            // Before version 4 the stored switcher flags are ignored.
            Assert.True(layer.ShowInLayerSwitcher);
        }

        [Fact]
        public void AnOldLayerInfoKeepsItsTypeAsItsModeWhenUpgraded()
        {
            // The old layer info uses LayerName and Type elements instead of Name and Mode.
            const string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<WorkbookInfo xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" InfoDocVersion=\"3\">" +
                "<Views><View><Name>A</Name><ViewSwitcher /><Layers>" +
                "<Layer><LayerInfos><LayerInfo><LayerName>Kreise</LayerName><Type>Symbol</Type><TableName>T</TableName><Columns /></LayerInfo></LayerInfos></Layer>" +
                "</Layers></View></Views></WorkbookInfo>";

            var read = WorkbookInfo.ReadFromXml(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            var layerInfo = Assert.Single(Assert.Single(Assert.Single(read.Views).Layers).LayerInfos);
            Assert.Equal("Kreise", layerInfo.Name);
            // The old Type value Symbol becomes the Mode.
            Assert.Equal(EasyView.WorkbookInfo.Layers.LayerInfoMode.Symbol, layerInfo.Mode);
        }

        [Fact]
        public void ABaseLayersSearchInfoJoinsTheLayerInfoOfItsNameWhenUpgraded()
        {
            // Version 4 keeps the search info apart from the layer info; both are named "Kreise".
            const string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<WorkbookInfo xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" InfoDocVersion=\"4\">" +
                "<Views><View><Name>A</Name><ViewSwitcher /><Layers>" +
                "<Layer><Category>Base</Category>" +
                "<LayerInfos><LayerInfo><Name>Kreise</Name><Mode>Areal</Mode><DataInfo><Mode>Click</Mode></DataInfo></LayerInfo></LayerInfos>" +
                "<SearchInfos><SearchInfo><Name>Kreise</Name><Caption>Kreise</Caption><Type>Area</Type><Columns /></SearchInfo></SearchInfos>" +
                "</Layer></Layers></View></Views></WorkbookInfo>";

            var read = WorkbookInfo.ReadFromXml(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            var layerInfo = Assert.Single(Assert.Single(Assert.Single(read.Views).Layers).LayerInfos);
            Assert.Equal(EasyView.WorkbookInfo.Layers.LayerInfoMode.Areal, layerInfo.Mode);
            // After the upgrade the search info hangs off the layer info of the same name, with
            // its Type Area turned into the Mode.
            Assert.Equal(EasyView.WorkbookInfo.Layers.SearchInfoMode.Area, layerInfo.SearchInfo.Mode);
        }
    }
}
