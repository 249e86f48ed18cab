using System;
using System.Collections.Generic;
using System.Data;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Data.Matching;
using Size = System.Drawing.Size;
using Xunit;

namespace Easymap.Tests.Data
{
    public class MatchingTests
    {
        [Fact]
        public void TheColumnWhoseValuesMatchTheTargetKeysIsChosen()
        {
            var source = new DataTable("Kunden");
            source.Columns.Add("Name", typeof(string));
            source.Columns.Add("Plz", typeof(string));
            source.Rows.Add("Meier", "10115");
            source.Rows.Add("Schulz", "20095");
            source.Rows.Add("Huber", "80331");

            var target = new DataTable("Gebiete");
            target.Columns.Add("ID", typeof(string));
            foreach (var plz in new[] { "10115", "20095", "80331", "50667" })
                target.Rows.Add(plz);

            int best = MatchingHelper.CalcBestColumn(source, target, "ID", new List<string> { "Name", "Plz" }, null, new Size(16, 16), null);

            Assert.Equal(1, best);
            Assert.False(MatchingHelper.IsMatchableType(typeof(bool)));
        }

        // A target table without a primary key, matched without naming its key column, cannot be matched: the
        // calculator hands on the error (shown as an invalid light), not a valid match of zero records (a red one),
        // and a source row without a key value stays counted as empty.
        [Fact]
        public void AMatchThatCannotBeCalculatedIsReportedAsInvalid()
        {
            var source = new DataTable("Kunden");
            source.Columns.Add("Plz", typeof(string));
            source.Rows.Add("10115");
            source.Rows.Add(DBNull.Value);
            var target = new DataTable("Gebiete");
            target.Columns.Add("ID", typeof(string));
            target.Rows.Add("10115");

            Assert.Equal(AmpelValues.Invalid, MatchCalculatorHelper.CalcAmpelValue(source, "Plz", target));
            MatchResult mr = new MatchCalculator().GetMatchResult(new MatchCalculationArgs
                { SourceTable = source, SourceKeyColumnName = "Plz", TargetTable = target, TargetKeyColumnName = "ID", QuickCalculation = true });
            Assert.Equal(1, mr.EmptySourceRecordCount);
        }

        // A key on several rows counts once: rows A→1, A→2, B→1 have one ambiguous key of the two keys A and B.
        [Fact]
        public void TheAmbiguousKeysAreShownOutOfTheDistinctKeys()
        {
            var table = new DataTable("Bausteine");
            table.Columns.Add("Nr", typeof(string));
            table.Columns.Add("Gebiet", typeof(string));
            table.Rows.Add("A", "1");
            table.Rows.Add("A", "2");
            table.Rows.Add("B", "1");

            using (var statistik = new ReferenceMatchStatistik { List = table.DefaultView, FromColumn = "Nr", ToColumn = "Gebiet" })
                Assert.Equal("1 von 2 nicht eindeutig", statistik.Controls[0].Text);
        }

        // A label text of a map layer edited under an English UI: the macros are shown translated and converted back
        // when stored, also in the "[X;X;]" form that an inserted map macro has (that one stayed "[Key;Key;]").
        [Fact]
        public void AMacroTextShownUnderAnEnglishUiIsStoredWithItsMacrosAgain()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                IMacroTranslation translation = BriveVik.Maps.Providers.SHP.MacroSupport.MacroSupport.GetMacroTranslation();
                string stored = "Kreis [Schlüssel;Schlüssel;]: [Standardbeschriftung]";

                string shown = translation.ResolveMacrosToKlartexts(stored);

                Assert.Equal("Kreis [Key;Key;]: [DefaultLabeling]", shown);
                Assert.Equal(stored, translation.ResolveKlartextsToMacros(shown));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
            }
        }
    }
}
