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

            Assert.Equal(4, classification.GenAequidistant(4, 0.0, 100.0));
            Assert.Equal(4, classification.Count);

            Assert.Equal(2, classification.AnalyseIndex(55.0));
            Assert.Equal(0, classification.AnalyseIndex(0.0));
            Assert.Equal(1, classification.AnalyseIndex(25.0));
            // The outer classes are open, so values beyond the range still fall into them.
            Assert.Equal(3, classification.AnalyseIndex(150.0));
        }
    }
}
