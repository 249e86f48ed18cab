using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Special.Clipboard;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using BriveVik.WindowlessComponents.Special.Predefined;
using Xunit;

namespace Easymap.Tests.Programs
{
    /// <summary>
    /// The formats EMApplication registers at its start (RegisterFormats): base-map files opened
    /// directly as a document, the .empxs save format, the clipboard formats.
    /// </summary>
    public class JoinedFormatTests
    {
        /// <summary>
        /// The licence check stays in force (EMApplication.CreateDoc throws without a licence under the
        /// test host); the document is made by the step the application runs once the check has
        /// passed: a new main window with a new document (EMApplication.CreateInNewForm).
        /// </summary>
        private static EMDocument NewDocument()
        {
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            var args = new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), false);
            try
            {
                return (EMDocument)create.Invoke(EMApplication.Create(), new object[] { args, false, true });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>Loads a saved workbook into a new main window, as CreateInNewForm does behind the licence check.</summary>
        private static EMDocument Open(string filename)
        {
            MethodInfo create = typeof(EMApplication).GetMethod("CreateInNewForm", BindingFlags.NonPublic | BindingFlags.Instance);
            var args = new CreateEMDocumentArgs(EMDocumentFileMoniker.Create(Path.GetFileNameWithoutExtension(filename), filename), false);
            try
            {
                return (EMDocument)create.Invoke(EMApplication.Current, new object[] { args, false, false });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        private static void Close(EMDocument doc)
        {
            EMApplication.Current.CloseDocument(doc, false);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>The names of a zip file's entries, from its central directory.</summary>
        private static System.Collections.Generic.List<string> ZipEntryNames(string zipFile)
        {
            byte[] bytes = File.ReadAllBytes(zipFile);
            var names = new System.Collections.Generic.List<string>();
            for (int i = 0; i + 46 <= bytes.Length; i++)
            {
                if (BitConverter.ToUInt32(bytes, i) != 0x02014b50)
                    continue;
                int nameLength = BitConverter.ToUInt16(bytes, i + 28);
                names.Add(System.Text.Encoding.UTF8.GetString(bytes, i + 46, nameLength));
                i += 45 + nameLength;
            }
            return names;
        }

        /// <summary>Writes a shapefile of two squares (keys A, B) with the program's own shapefile writer.</summary>
        private static string WriteSquaresShapefile(string folder)
        {
            string json = Path.Combine(folder, "squares.geojson");
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                @"{""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}," +
                @"{""type"":""Feature"",""properties"":{""KEY"":""B""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}]}");
            var map = (OgrBasePhysicalMap)GeoJsonFormat.Instance.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(null));
            map.Open("Provider=GEOJSON;DSN=" + json);
            ILogicalLayer areas = map.PhysicalLayers.Single().GetLogicalLayers(EnumerateLogicalLayerArgs.Default).First();
            ((IHasSelectableKeyColumn)areas).KeyColumnName = "KEY";
            string shp = Path.Combine(folder, "Gebiete.shp");
            using (var creator = (BaseFileBasedPhysicalMapCreator)ShpFormat.Instance.CreateMapCreator(new MapCreatorCreationArgs(new System.ComponentModel.Design.ServiceContainer())))
            {
                creator.Filename = shp;
                creator.AddLayer(areas);
                creator.AddLayersComplete();
                creator.Create(new PhysicalMapCreationArgs());
            }
            return shp;
        }

        /// <summary>
        /// A shapefile opened as the application opens a file (CreateDoc: the registered open format
        /// for its extension handles it): the document gets one map view whose sheet holds the file's
        /// map with its two areas, the sheet is fitted to the map (wider than high, as the map), named after
        /// the file, and the document counts as unchanged.
        /// </summary>
        [Fact]
        public void ShapefileOpensAsANewDocumentWithItsAreas()
        {
            string folder = Path.Combine(Path.GetTempPath(), "openshp" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EMDocument doc = NewDocument();
            try
            {
                string shp = WriteSquaresShapefile(folder);
                FileFormatInfo format = EMApplication.Current.OpenFileFormats.GetHandlerForFilename(shp);
                Assert.NotNull(format);
                var e = new FileFormatArgs(doc, "Gebiete.shp", shp);
                format.FileFormatHandler(null, e);

                Assert.Same(doc, e.Document);
                Assert.Equal("Gebiete", doc.Caption);
                MapView view = doc.ActivePage;
                var paper = view.MapContainer.Zeichenflaeche;
                Assert.Equal("Gebiete", paper.Caption);
                var karte = Assert.IsAssignableFrom<GeographicArea>(paper.Childs.Cast<BriveVik.WindowlessComponents.WindowlessComponent>().First());
                GeographicLayer layer = paper.FindByType<GeographicLayer>(false).Single(l => l.LogicalLayer is ILogicalAreaLayer);
                Assert.Equal(2u, layer.LogicalLayer.Elements.Count);
                // The sheet keeps its longer side and takes the map's proportions (wider than high).
                var page = paper.LogicalPageSettings.OuterBounds;
                var viewport = karte.DefaultIntendedViewport;
                Assert.True(viewport.Width > viewport.Height);
                Assert.Equal(viewport.Width / viewport.Height, page.Width / page.Height, 3);
                Assert.True(page.Width > page.Height);
                Assert.False(doc.Modified);
            }
            finally
            {
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A workbook saved under an .empxs name (the save path picks the registered save format by the
        /// extension): the file is a zip archive with the base map embedded, the maps are reprojected to
        /// web mercator, and the file opens again as a workbook with the map and its two areas.
        /// </summary>
        [Fact]
        public void EmpxsSaveWritesAnArchiveWithTheMapInWebMercator()
        {
            string folder = Path.Combine(Path.GetTempPath(), "empxs" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string json = Path.Combine(folder, "squares.geojson");
            File.WriteAllText(json, @"{""type"":""FeatureCollection"",""features"":[" +
                @"{""type"":""Feature"",""properties"":{""KEY"":""A""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[8,48],[9,48],[9,49],[8,49],[8,48]]]}}," +
                @"{""type"":""Feature"",""properties"":{""KEY"":""B""},""geometry"":{""type"":""Polygon"",""coordinates"":[[[9,48],[10,48],[10,49],[9,49],[9,48]]]}}]}");
            string target = Path.Combine(folder, "Vertrieb.empxs");
            EMDocument doc = NewDocument();
            EMDocument back = null;
            try
            {
                MapView view = doc.ActivePage;
                Assert.True(new GeographicLayerFactory("Provider=GEOJSON;DSN=" + json).CreateAndInsert(view.MapContainer.Zeichenflaeche));
                GeographicArea area = view.MapContainer.Zeichenflaeche.FindByType<GeographicArea>(false).Single();
                // The map shown in UTM zone 32 (the projection command of the map, without its dialog).
                using (var project = new CmdProjectGeo("", "", area))
                    project.Reproject(SpatialReference.FromEpsg(25832));
                Assert.Equal(SpatialReference.FromEpsg(25832), area.ProjectionSettings);

                doc.Filename = target;
                Assert.True(doc.Save(false));

                Assert.Equal(EMDocumentFileFormat.ZipArchiveEmbeded, doc.DocumentFileFormat);
                Assert.Equal(SpatialReference.GoogleMercator, area.ProjectionSettings);
                var names = ZipEntryNames(target);
                Assert.Contains("content/document.xml", names);
                Assert.Contains(names, n => n.StartsWith("resources/") && n.EndsWith("squares.geojson", StringComparison.OrdinalIgnoreCase));

                // Opened again once the workbook is closed and the GeoJSON file is gone: the base map
                // comes out of the archive.
                Close(doc);
                doc = null;
                File.Delete(json);
                back = Open(target);
                Assert.Equal(EMDocumentFileFormat.ZipArchiveEmbeded, back.DocumentFileFormat);
                GeographicArea areaBack = back.ActivePage.MapContainer.Zeichenflaeche.FindByType<GeographicArea>(false).Single();
                Assert.Equal(SpatialReference.GoogleMercator, areaBack.ProjectionSettings);
                GeographicLayer layer = areaBack.FindByType<GeographicLayer>(false).Single(l => l.LogicalLayer is ILogicalAreaLayer);
                Assert.Equal(2u, layer.LogicalLayer.Elements.Count);
                string dsn = BriveVik.Common.Strings.ArgumentParser.GetFirstValue(BriveVik.Common.Strings.ConnectionStringParser.Parse(((BriveVik.Maps.Providers.SHP.Layer.ShpLogicalLayer)layer.LogicalLayer).PhysicalMap.ConnectionString), "DSN", false);
                Assert.NotEqual(json, dsn);
                Assert.True(File.Exists(dsn));
            }
            finally
            {
                if (back != null)
                    Close(back);
                if (doc != null)
                    Close(doc);
                Directory.Delete(folder, true);
            }
        }
            /// <summary>
        /// A text element of one workbook copied and pasted into the sheet of another workbook. The
        /// copy command puts the element with its workbook's name on the clipboard
        /// (DocProvidingProxyFormat; under Mono the X11 clipboard cannot take it, because setting it
        /// asks every format, also the Windows metafile, for its data). The paste goes the way the
        /// paste commands go: the clipboard format registered for the element's name (which
        /// EMApplication registers at its start) gives the factory, which copies the element of the
        /// source workbook into the target sheet; the original stays.
        /// </summary>
        [Fact]
        public void ACopiedTextElementIsPastedIntoAnotherWorkbook()
        {
            EMDocument source = NewDocument();
            EMDocument target = null;
            try
            {
                var sheet = source.ActivePage.MapContainer.Zeichenflaeche;
                var factory = new TextFactory();
                factory.AddPropertySetter("Text", "Filiale Nord");
                Assert.True(factory.CreateAndInsert(sheet));
                EMTextElement text = sheet.FindByType<EMTextElement>(false).Single();
                target = NewDocument();
                var targetSheet = target.ActivePage.MapContainer.Zeichenflaeche;
                Assert.Empty(targetSheet.FindByType<EMTextElement>(false));

                System.Windows.Forms.IDataObject data = new DocProvidingProxyFormat(text, source);
                Assert.True(EasymapDragDropHelper.CanInsertInto(target, targetSheet, data, System.Windows.Forms.DragDropEffects.Copy));
                IClipboardFormat format = ClipboardFormatProvider.GetClipboardFormat(target, EMDataFormats.WCName, data);
                Assert.NotNull(format);
                Assert.NotNull(format.GetFormatDescription(EMDataFormats.WCName, data));
                var copy = Assert.IsType<BriveVik.Easymap.App.Factories.Kopieren.EMCopyElementFactory>(format.GetFactory(data, EMDataFormats.WCName));
                Assert.True(copy.CanInsertInto(targetSheet));
                Assert.True(copy.CreateAndInsert(targetSheet));

                EMTextElement pasted = targetSheet.FindByType<EMTextElement>(false).Single();
                Assert.NotSame(text, pasted);
                Assert.Equal("Filiale Nord", pasted.Text);
                Assert.Same(text, sheet.FindByType<EMTextElement>(false).Single());
            }
            finally
            {
                if (target != null)
                    Close(target);
                Close(source);
            }
        }
    }
}
