using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BriveVik.Data.Providers.ExcelDataProvider;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.HTMLExport;
using BriveVik.Easymap.MSOfficeInterop;
using Xunit;

namespace Easymap.Tests.Programs
{
    public class AddInExportTests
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

        /// <summary>
        /// Closes the document and its window, and lets the finalizers of what they held run now:
        /// left to the finalizer thread, they crash the test host (SIGSEGV in native code) while the
        /// next test builds its document.
        /// </summary>
        private static void Close(EMDocument doc)
        {
            EMApplication.Current.CloseDocument(doc, false);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private static void Run(string command, params string[] commandParams)
        {
            EMApplication.Current.CommandLineHandlers[command].Invoke(null, new EMCommandLineHandlerArgs(command, commandParams));
        }

        [Fact]
        public void ExportDataWritesCsvAndXlsxOfADocumentTable()
        {
            string folder = Path.Combine(Path.GetTempPath(), "exportdata" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string source = Path.Combine(folder, "Filialen.csv");
            File.WriteAllText(source, "Name;Umsatz\nNord;1.5\nSued;20.25\nWest;7\n");
            EMDocument doc = NewDocument();
            var plugin = new DataExportPlugin();
            plugin.Initialize(EMApplication.Current.Plugins);
            try
            {
                var provider = new TextDataProvider
                {
                    SeperatorChar = ';',
                    CultureInfo = CultureInfo.InvariantCulture,
                    AutoDetectColumnHeaders = true,
                    AutoDetectDataTypes = true
                };
                provider.Filename = source;
                var table = new EMDataSource(doc.DataManager, provider) { Caption = "Filialen" };
                table.AutoGenerateColumns();
                doc.CreateNewDataSource(table);

                string csv = Path.Combine(folder, "out.csv");
                string xlsx = Path.Combine(folder, "out.xlsx");
                Run("exportdata", csv, "Filialen", doc.Title);
                Run("exportdata", xlsx, "Filialen");

                // A text export writes one file per table, named "<file> - <table>".
                var csvBack = new TextDataProvider { SeperatorChar = ',', CultureInfo = CultureInfo.InvariantCulture, AutoDetectColumnHeaders = true, AutoDetectDataTypes = true };
                csvBack.Filename = Path.Combine(folder, "out - Filialen.csv");
                DataTable csvTable = csvBack.Table;
                Assert.Equal(3, csvTable.Rows.Count);
                Assert.Equal("Sued", csvTable.Rows[1]["Name"]);
                Assert.Equal(20.25, Convert.ToDouble(csvTable.Rows[1]["Umsatz"], CultureInfo.InvariantCulture), 6);

                var xlsxBack = new ExcelDataProvider { UseHeaders = true };
                xlsxBack.Filename = xlsx;
                xlsxBack.TableName = xlsxBack.TableNames[0];
                DataTable xlsxTable = xlsxBack.Preview;
                Assert.Equal(3, xlsxTable.Rows.Count);
                Assert.Equal("West", xlsxTable.Rows[2]["Name"]);
                Assert.Equal(20.25, Convert.ToDouble(xlsxTable.Rows[1]["Umsatz"], CultureInfo.InvariantCulture), 6);
            }
            finally
            {
                plugin.UnInitialize(EMApplication.Current.Plugins);
                Close(doc);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void HtmlExportWritesThePageOfASavedDesign()
        {
            string target = Path.Combine(Path.GetTempPath(), "htmlexport" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(target);
            EMDocument doc = NewDocument();
            var plugin = new HTMLExportPlugin();
            plugin.Initialize(EMApplication.Current.Plugins);
            // The designs shipped in the program's folder (037 copies HTMLExport/ beside Easymap.exe and
            // the tests); under the test host Application.StartupPath is the host's folder.
            HTMLExport.ApplicationVorlagenPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HTMLExport");
            try
            {
                MapView view = doc.ActivePage;
                // A design saved with the sheet as the wizard's "save" does: the shipped click map
                // (HTMLExport/ClickMap.xml), copied under the caption the user enters.
                var design = HTMLExport.GetAvailableDesigns(new HTMLExport()).Single(d => d.Name == "ClickMap");
                design.ImageHeight = 240;
                var saved = (HTMLExportDesign)BriveVik.Common.Xml.LTXmlReaderHelper.CloneSerializableObject(design);
                saved.Caption = "Vertrieb";
                var state = new HTMLExportPluginState();
                state.SavedDesigns.Add(saved);
                view.MapViewProperties["HTMLExport"] = state;

                string output = Path.Combine(target, "web");
                Directory.CreateDirectory(output);
                Run("htmlexport", view.Caption, "Vertrieb", output);

                // The page of the design with the image of the sheet (a portrait page) at the saved height.
                string index = Path.Combine(output, "index.htm");
                string html = File.ReadAllText(index);
                Assert.Contains("<title>Karte</title>", html);
                Assert.Contains("height=\"240\"", html);
                using (var image = System.Drawing.Image.FromFile(Path.Combine(output, "image.png")))
                {
                    Assert.Equal(240, image.Height);
                    Assert.InRange(image.Width, 100, 239);
                    Assert.Contains("width=\"" + image.Width + "\"", html);
                }
            }
            finally
            {
                HTMLExport.ApplicationVorlagenPath = null;
                plugin.UnInitialize(EMApplication.Current.Plugins);
                Close(doc);
                Directory.Delete(target, true);
            }
        }
    }
}
