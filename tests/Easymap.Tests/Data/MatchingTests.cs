using System.Collections.Generic;
using System.Data;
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
