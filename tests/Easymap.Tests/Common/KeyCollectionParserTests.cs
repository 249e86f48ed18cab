/*
 * Parsing "10->20" gives a tester that contains 15 but not 25, so the arrow interval stops at its
 * upper bound.
 */
using BriveVik.Common.Strings;
using Xunit;

namespace Easymap.Tests.Common
{
    public class KeyCollectionParserTests
    {
        [Fact]
        public void ArrowIntervalKeepsItsUpperBound()
        {
            var tester = new KeyCollectionParser().Parse("10->20");
            Assert.True(tester.Contains("15"));
            Assert.False(tester.Contains("25"));
        }
    }
}
