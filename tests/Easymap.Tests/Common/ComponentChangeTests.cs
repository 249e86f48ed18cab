using BriveVik.Common.ComponentModel;
using Xunit;

namespace Easymap.Tests.Common
{
    public class ComponentChangeTests
    {
        /// <summary>
        /// A change of every category (as a component raises after loading) includes the property bit,
        /// but names no property: the map container's change handler reads none from it.
        /// </summary>
        [Fact]
        public void AChangeOfAllCategoriesNamesNoProperty()
        {
            Assert.Null(new LTComponentChangedEventArgs(ChangeCategory.AllChanged).GetChangedProperty());
        }
    }
}
