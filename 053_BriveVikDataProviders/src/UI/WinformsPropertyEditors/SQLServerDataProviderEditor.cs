/*
 * Connects SQLServerDataProvider to the shared editor through one surrogate creator. The property
 * grid then displays the surrogate, not the provider itself.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data.Providers.SQLServerDataProvider;
using BriveVik.Data.Providers.UI.Surrogates;

namespace BriveVik.Data.Providers.UI.WinformsPropertyEditors
{
    internal class SQLServerDataProviderEditor : ProviderBaseEditor<SQLServerDataProvider.SQLServerDataProvider>
    {
        protected override IEnumerable<Func<SQLServerDataProvider.SQLServerDataProvider, object>> GetSurrogateCreators()
        {
            // A single yield means one page, holding one surrogate per selected provider.
            yield return _ap => new SQLServerDataProviderSurrogates(_ap);
        }
    }
}
