/*
 * Reads a named configuration section through the WinForms registry provider. A key or section
 * that is missing gives back the default passed in, here "0".
 */
using BriveVik.Common.Interfaces;
using BriveVik.Common.Winforms.Registry;
using Xunit;

namespace Easymap.Tests.Common
{
    public class ConfigSectionTests
    {
        [Fact]
        public void SectionValuesAndTypeListsAreReadFromTheConfiguration()
        {
            var provider = WinFormsRegistryProvider.Default;

            Assert.Equal("42", provider.GetConfigSectionValue("Easymap.Tests.Section", "Setting", "0"));
            Assert.Equal("0", provider.GetConfigSectionValue("Easymap.Tests.Section", "Unknown", "0"));
            Assert.Equal("0", provider.GetConfigSectionValue("No.Such.Section", "Setting", "0"));

            // The type list maps the section's entry names to types, and a name that cannot be
            // found has no entry.
            var types = provider.GetSectionTypeList("Easymap.Tests.Section", false);
            Assert.Equal(typeof(CommandReset), types["Reset"]);
            Assert.False(types.ContainsKey("Missing"));
        }
    }
}
