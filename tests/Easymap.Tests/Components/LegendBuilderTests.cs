/*
 * Checks the analysis legends' builders and sample values as the property grid and the document
 * file use them. The first test parses typed grid text into a sample-value collection, after the
 * same converter has formatted another collection. The others set a histogram builder's lines or
 * forced maximum, or a symbol-size legend's sizing flag, and check the value that results or
 * survives a serialization round trip.
 */
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues;
using Xunit;

namespace Easymap.Tests.Components
{
    // The analysis legends' builders and their sample values, as the property grid and the document file use them.
    public class LegendBuilderTests
    {
        [Fact]
        public void SampleValuesTypedIntoTheGridAreTakenWithTheirLabels()
        {
            var shown = new SampleValueCollection { ValuesConverter = new Int32Converter() };
            shown.Add(new SampleValueDefinition { Value = 5 });
            var converter = new SampleValueCollectionTypeConverter { DisplayMode = SampleValueCollectionTypeConverter.DisplayModes.Values | SampleValueCollectionTypeConverter.DisplayModes.Labels, EntriesDelimiter = ';' };
            // The string result is discarded. This call is the only link between shown and the
            // later ConvertFrom, and the assertion on ValuesConverter below depends on it.
            converter.ConvertTo(null, CultureInfo.InvariantCulture, shown, typeof(string));

            // Entries are split at the ';' delimiter. Each entry is a value followed by a quoted
            // label, such as 10 "Low".
            var typed = (SampleValueCollection)converter.ConvertFrom(null, CultureInfo.InvariantCulture, "10 \"Low\"; 200 \"High\"");

            // Compared as boxed ints, so the values must come back as Int32, not as the text
            // typed.
            Assert.Equal(new object[] { 10, 200 }, typed.GetValues().Cast<object>());
            Assert.Equal(new[] { "Low", "High" }, typed.GetLabels());
            Assert.Same(shown.ValuesConverter, typed.ValuesConverter);
        }

        [Fact]
        public void MoreHistogramLinesOnTheSmallestIntervalKeepIt()
        {
            var builder = new HistogrammBuilder { Intervall = 1 };
            // With Intervall already at the smallest value 1, raising Lines to 2 must leave
            // Intervall at 1.
            builder.Lines = 2;
            Assert.Equal(1u, builder.Intervall);
        }

        [Fact]
        public void AHistogramsForcedMaximumOfZeroIsKeptInTheFile()
        {
            var builder = new HistogrammBuilder { ForcedMaxBelegung = 0 };
            // The clone is written and read back, and 0 must come back as 0.
            Assert.Equal(0, builder.CloneBySerialization().ForcedMaxBelegung);
        }

        [Fact]
        public void ASymbolSizeLegendShowingOneSizeForAllKeepsItInTheFile()
        {
            // "Einheitliche Größe" chosen for the symbol sizes, the legend written and read as the document does.
            var legend = new BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased.MapBasedSymbolanalyseSizeLegend { UseScaledSizes = false, Location = new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(2, 2, 6, 4)) };
            Assert.False(legend.CloneBySerialization().UseScaledSizes);
        }
    }
}
