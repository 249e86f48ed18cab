/*
 * Provides data sources to an object navigator without binding.
 */
using BriveVik.Common.Hierarchy;

namespace BriveVik.Easymap.App.Reporting.DataBindings {

    internal interface IProvideDataSourcesWithoutBind {

        void ProvideDataSources(IObjectNavigator nav);
    }
}
