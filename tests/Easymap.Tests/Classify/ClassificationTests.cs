/*
 * Tests of the classification type Klassifizierung: classes are built by equal intervals, by
 * quantiles, by hand and without classes, and values are then mapped to class indices by
 * AnalyseIndex or Analyse. Further tests hand a classification and its data to WinForms parts
 * (edit control, legend, histogram) and call non-public members of the class list and of an edit
 * command by reflection, under the names the tests give. Several tests only check that drawing or
 * loading completes or fails in the expected way.
 */
using System.Linq;
using BriveVik.Classify;
using Xunit;

namespace Easymap.Tests.Classify
{
    public class ClassificationTests
    {
        [Fact]
        public void EqualIntervalClassesWithOpenOuterBoundsClassifyValues()
        {
            var classification = new Klassifizierung();
            classification.DataType = typeof(double);

            // Four classes of width 25 over 0 to 100: 0–25, 25–50, 50–75 and 75–100. The call
            // returns the number of classes made.
            Assert.Equal(4, classification.GenAequidistant(4, 0.0, 100.0));
            Assert.Equal(4, classification.Count);

            // 55 lies in 50–75, the third class, index 2.
            Assert.Equal(2, classification.AnalyseIndex(55.0));
            Assert.Equal(0, classification.AnalyseIndex(0.0));
            // 25 is where the first two classes meet and gives index 1, so a shared bound belongs
            // to the upper class.
            Assert.Equal(1, classification.AnalyseIndex(25.0));
            // The outer classes are open, so values beyond the range still fall into them.
            Assert.Equal(3, classification.AnalyseIndex(150.0));
        }

        [Fact]
        public void QuantileClassesHoldEqualCountsAndGiveOneLegendEntryEach()
        {
            var classification = new Klassifizierung();
            classification.DataType = typeof(double);
            double[] values = { 8, 1, 7, 2, 6, 3, 5, 4 };

            // The eight values are unsorted. Sorted they form four classes of two each: {1,2},
            // {3,4}, {5,6}, {7,8}. That gives 2 → 0, 3 and 4 → 1, and 8 → 3, as checked below.
            Assert.Equal(4, classification.GenGleichverteilt(4, values));

            Assert.Equal(0, classification.AnalyseIndex(2.0));
            Assert.Equal(1, classification.AnalyseIndex(3.0));
            Assert.Equal(1, classification.AnalyseIndex(4.0));
            Assert.Equal(3, classification.AnalyseIndex(8.0));
            string legend = new ClassicLegendPainter().RenderLegendAsHtml(classification, "Umsatz");
            Assert.Contains("Umsatz", legend);
            // Splitting at "<v:rect" gives one piece more than there are occurrences, so
            // subtracting 1 counts the rectangles: one per class, 4 in all.
            Assert.Equal(4, legend.Split(new[] { "<v:rect" }, System.StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void ManualClassBoundsDecideTheClass()
        {
            var classification = new Klassifizierung();
            classification.DataType = typeof(double);
            classification.InsertKlasse(0, new Werteklasse(classification) { von = 0.0, bis = 10.0 });
            classification.InsertKlasse(1, new Werteklasse(classification) { von = 10.0, bis = 1000.0 });

            Assert.Equal(0, classification.AnalyseIndex(9.5));
            // 10.0 is the upper bound of class 0 and the lower bound of class 1, and it falls into
            // class 1.
            Assert.Equal(1, classification.AnalyseIndex(10.0));
            Assert.Equal(1, classification.AnalyseIndex(999.0));
        }

        [Fact]
        public void EditControlTakesAClassificationWithItsData()
        {
            var classification = new Klassifizierung();
            classification.DataType = typeof(double);
            classification.Clear();
            classification.InsertKlasse(0, new Werteklasse(classification) { von = 0.0, bis = 20.0 });
            classification.InsertKlasse(1, new Werteklasse(classification) { von = 20.0, bis = 60.0 });
            classification.InsertKlasse(2, new Werteklasse(classification) { von = 60.0, bis = 100.0 });
            using (var form = new System.Windows.Forms.Form())
            using (var edit = new BriveVik.Classify.WinForms.UI.EditCtrl { Dock = System.Windows.Forms.DockStyle.Fill })
            {
                form.Controls.Add(edit);
                // Showing the form creates the window and handles, so the control is live when the
                // classification and data are set.
                form.Show();
                // As the analysis's classification page hands them over: the classes, then the data column's values.
                edit.Klassifizierung = classification;
                edit.Daten = new[] { 10.0, 55.0, 90.0 };
                // Lets the queued window messages be handled before the classes are read back.
                System.Windows.Forms.Application.DoEvents();

                Assert.Equal(3, edit.Klassifizierung.Count);
                // Each of 10, 55 and 90 lies in a different class of 0–20, 20–60 and 60–100,
                // giving indices 0, 1 and 2.
                Assert.Equal(new[] { 0, 1, 2 }, new[] { 10.0, 55.0, 90.0 }.Select(v => edit.Klassifizierung.AnalyseIndex(v)));
            }
        }

        [Fact]
        public void SortingTheSumColumnGoesByTheSum()
        {
            using (var list = new EditKlassenList())
            {
                // ColumnSumme and dataGridView1_SortCompare are non-public, so the test reaches
                // them by reflection on the instance.
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                var sumColumn = (System.Windows.Forms.DataGridViewColumn)typeof(EditKlassenList).GetField("ColumnSumme", flags).GetValue(list);
                var sortCompare = typeof(EditKlassenList).GetMethod("dataGridView1_SortCompare", flags);
                System.Func<object, object, int> compare = (a, b) =>
                {
                    // The event args carry the sum column, the two cell values and the row indices
                    // 1 and 2. The handler is called with a null sender, and its SortResult is the
                    // comparison.
                    var e = new System.Windows.Forms.DataGridViewSortCompareEventArgs(sumColumn, a, b, 1, 2);
                    sortCompare.Invoke(list, new object[] { null, e });
                    return e.SortResult;
                };

                // The cells as the list fills them: the sum with its share of the total, the sum alone when the total is 0,
                // and the placeholder before that.
                Assert.True(compare("20 (20,0%)", "80 (80,0%)") < 0);
                // A string and a double must compare without throwing, and "0" against 0.0 must
                // come out as equal.
                Assert.Equal(0, compare("0", 0.0));
            }
        }

        [Fact]
        public void CentringTheGradientOnTheOnlyClassKeepsItsColour()
        {
            var classification = new Klassifizierung();
            classification.DataType = typeof(double);
            Assert.Equal(1, classification.GenAequidistant(1, 0.0, 10.0));
            var before = BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(classification.GetKlasse(0).farbe);
            var command = typeof(BriveVik.Classify.WinForms.UI.EditCtrl).Assembly
                .GetType("BriveVik.Classify.WinForms.UI.EditCtrlCommands.CmdVerlaufAuf0Zentrieren");

            // As the command runs when the user picks "asymmetric gradient" with the single class selected.
            command.GetMethod("DoCommand", new[] { typeof(Klassifizierung), typeof(int) }).Invoke(null, new object[] { classification, 0 });

            // With one class, none of the gradient's stop shares (Anteil) may end up as NaN, and
            // the class keeps its representative colour.
            Assert.All(classification.Farbverlauf, stop => Assert.False(float.IsNaN(stop.Anteil)));
            Assert.Equal(before, BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(classification.GetKlasse(0).farbe));
        }

        [Fact]
        public void LoadingAFileWithoutAClassificationGivesAReadError()
        {
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "easymap-test-no-classification.xml");
            // A file with only an empty root element holds no classification. The file is written
            // to the temp folder under a fixed name.
            System.IO.File.WriteAllText(file, "<?xml version=\"1.0\"?><SavedKlassifizierung></SavedKlassifizierung>");

            var error = Assert.ThrowsAny<System.Exception>(() =>
                BriveVik.Classify.WinForms.UI.EditCtrlCommands.CmdLoadKlassifizierungFromXml.LoadFromXmlFile(file, typeof(double)));

            // Loading must throw some exception, but not a NullReferenceException.
            Assert.IsNotType<System.NullReferenceException>(error);
        }

        [Fact]
        public void DirectClassificationKeepsAHexColourThatFollowsANumber()
        {
            var classification = new Klassifizierung();
            classification.DataType = typeof(string);
            classification.GenKlassenlos(new[] { "255;#00FF00" }, KlassenlosModes.Direkt);

            // Both entries of the cell are colours, so the class gets a brush of two colours.
            var brush = Assert.IsType<BriveVik.Drawing.SpecialBrushes.WideHatchBrush>(classification.Analyse("255;#00FF00").farbe);
            // The cell "255;#00FF00" holds two entries, and the class's brush must be a
            // WideHatchBrush with exactly two colours.
            Assert.Equal(2, brush.Colors.Count);
        }

        [Fact]
        public void LegendOfAClassificationWithoutClassesDraws()
        {
            var classification = new Klassifizierung();
            classification.DataType = typeof(double);
            classification.Clear();
            using (var legend = new BriveVik.Classify.WinForms.Legends.Legend { Klassifizierung = classification, Caption = "Umsatz" })
            using (var bitmap = new System.Drawing.Bitmap(300, 200))
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                // There is no assert: the test passes as long as drawing a legend with no classes
                // throws nothing.
                legend.Draw(BriveVik.Drawing.Winforms.Extensions.FromGDI(g), new BriveVik.Drawing.RectangleF(0, 0, 300, 200));
            }
        }

        [Fact]
        public void HistogramOfAClasslessClassificationShowsTheData()
        {
            double[] values = { 0.0, 50.0, 50.0, 100.0 };
            var classification = new Klassifizierung();
            classification.DataType = typeof(double);
            classification.GenKlassenlos(values, KlassenlosModes.Interval);
            using (var histogram = new BriveVik.Classify.WinForms.UI.Histogramm { Size = new System.Drawing.Size(101, 200) })
            using (var bitmap = new System.Drawing.Bitmap(101, 200))
            {
                histogram.Klassifizierung = classification;
                histogram.Daten = values;
                histogram.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 101, 200));

                // The white band under the colour strip spans rows 80 to 150; the most frequent
                // value, 50, fills its column from the bottom up.
                Assert.Equal(System.Drawing.Color.Black.ToArgb(), bitmap.GetPixel(50, 100).ToArgb());
                // Column 25 at row 100 must stay white, since no value of 0, 50, 50, 100 falls at
                // that column.
                Assert.Equal(System.Drawing.Color.White.ToArgb(), bitmap.GetPixel(25, 100).ToArgb());
            }
        }

        [Fact]
        public void HistogramOfEqualValuesDraws()
        {
            // There is no assert: the test passes as long as setting the data and drawing throw
            // nothing.
            double[] values = { 50.0, 50.0, 50.0 };
            var classification = new Klassifizierung();
            classification.DataType = typeof(double);
            classification.GenKlassenlos(values, KlassenlosModes.Interval);
            using (var histogram = new BriveVik.Classify.WinForms.UI.Histogramm { Size = new System.Drawing.Size(101, 200) })
            using (var bitmap = new System.Drawing.Bitmap(101, 200))
            {
                histogram.Klassifizierung = classification;
                histogram.Daten = values;
                // All values are equal, so the range the columns spread over is empty.
                histogram.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 101, 200));
            }
        }
    }
}
