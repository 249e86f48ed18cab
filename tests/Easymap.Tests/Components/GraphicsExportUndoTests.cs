using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.App;
using Xunit;

namespace Easymap.Tests.Components
{
    // Datei > Exportieren > Grafik changes nothing in the document, as Druckvorschau.
    public class GraphicsExportUndoTests
    {
        // Datei > Exportieren > Grafik: the format page as the test sets it, then the file, then "Fertig stellen".
        static void Export(BriveVik.Easymap.App.Doc.EMDocument doc, string png, Action<Form> onFormatPage)
        {
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                var file = dialog?.Controls.Find("filecomboBox", true).FirstOrDefault();
                if (file == null)
                    return;
                if (file.Visible)
                {
                    timer.Stop();
                    file.Text = png;
                    ((CheckBox)dialog.Controls.Find("chkOpenBrowser", true)[0]).Checked = false;
                }
                else
                    onFormatPage(dialog);
                ((Button)dialog.Controls.Find(file.Visible ? "btnFinish" : "btnNext", true)[0]).PerformClick();
            };
            using (timer)
            {
                timer.Start();
                typeof(EMApplication).Assembly.GetType("BriveVik.Easymap.App.Export.Grafikexport.GrafikExportProzess").GetMethod("DoExport").Invoke(null, new object[] { doc });
            }
        }

        [Fact]
        public void AGraphicsExportWithTheSheetsBackgroundRecordsNoStepAndKeepsTheRedoList()
        {
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            var sheet = doc.ActivePage.MapContainer.Zeichenflaeche;
            string png = Path.Combine(Path.GetTempPath(), "easymap-test-export-undo.png");
            // A user's change taken back (Wiederholen pending), the document then saved.
            sheet.Caption = "Blatt 2";
            doc.UndoManager.Undo();
            doc.Modified = false;
            Assert.Single(doc.UndoManager.RedoContainers);
            try
            {
                // The format offered with "Ganzes Blatt exportieren".
                Export(doc, png, dialog => ((CheckBox)dialog.Controls.Find("chkExportPaper", true)[0]).Checked = true);
                Assert.True(File.Exists(png));
                Assert.Empty(doc.UndoManager.UndoContainers);
                Assert.Single(doc.UndoManager.RedoContainers);
                Assert.False(doc.Modified);
                Assert.False(sheet.ExportBackground);
            }
            finally
            {
                File.Delete(png);
                EMApplication.Current.CloseDocument(doc, false);
            }
        }

        [Fact]
        public void APngExportedWithoutTheSheetIsTransparentOutsideTheMap()
        {
            var doc = Easymap.Tests.Maps.HierarchyTests.NewDocument();
            string folder = Path.Combine(Path.GetTempPath(), "easymap-test-export-transparent");
            string png = Path.Combine(folder, "karte.png");
            bool offered = false;
            try
            {
                Easymap.Tests.Maps.KopplungTests.SquaresAndTable(doc, folder, out _);
                // PNG, "Ganzes Blatt exportieren" cleared.
                Export(doc, png, dialog =>
                {
                    var formats = (ComboBox)dialog.Controls.Find("comboBoxImageFormat", true)[0];
                    formats.SelectedItem = formats.Items.Cast<object>().First(f => f.GetType() == typeof(BriveVik.Export.ImageFormats.PNGImageFormat));
                    var box = (CheckBox)dialog.Controls.Find("chkExportPaper", true)[0];
                    // Offered for PNG, ticked as the sheet is exported now.
                    offered = box.Enabled && box.Checked;
                    if (box.Enabled)
                        box.Checked = false;
                });
                Assert.True(offered);
                using (var image = new System.Drawing.Bitmap(png))
                {
                    // The sheet's corner is left empty; the map's squares are drawn.
                    Assert.Equal(0, image.GetPixel(0, 0).A);
                    Assert.Contains(Enumerable.Range(0, image.Width), x => image.GetPixel(x, image.Height / 2).A == 255);
                }
            }
            finally
            {
                EMApplication.Current.CloseDocument(doc, false);
                Directory.Delete(folder, true);
            }
        }

        // Export settings stored for SVG (a fixed 150 dpi) with 300 dpi and 2000 px, repaired as each showing of the format
        // page repairs them: the height is halved once and stays so on the next repair.
        [Fact]
        public void StoredSvgSettingsWithAnotherResolutionAreRepairedOnlyOnce()
        {
            var settings = new BriveVik.Easymap.App.Export.Grafikexport.GrafikExportSettings { ImageFormat = new BriveVik.Export.ImageFormats.SVGImageFormat(BriveVik.Drawing.Winforms.WinformsFactory.Default), DPI = "300", Height = "2000" };
            BriveVik.Easymap.App.Export.Grafikexport.GrafikExportSettingsExtensions.FixWrongResolutionSettings(settings);
            BriveVik.Easymap.App.Export.Grafikexport.GrafikExportSettingsExtensions.FixWrongResolutionSettings(settings);
            Assert.Equal("1000", settings.Height);
            Assert.Equal("150", settings.DPI);
        }
    }
}
