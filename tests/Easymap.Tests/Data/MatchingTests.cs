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
    }
}
