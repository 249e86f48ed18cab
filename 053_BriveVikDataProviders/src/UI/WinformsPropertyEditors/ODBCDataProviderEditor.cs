/*
 * Gives the base editor a single creator that turns each selected ODBCDataProvider into an
 * ODBCDataProviderSurrogates, yielding one page when such providers are among the instances.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data.Providers.ODBCDataProvider;
using BriveVik.Data.Providers.UI.Surrogates;

namespace BriveVik.Data.Providers.UI.WinformsPropertyEditors
{
    internal class ODBCDataProviderEditor : ProviderBaseEditor<ODBCDataProvider.ODBCDataProvider>
    {
        protected override IEnumerable<Func<ODBCDataProvider.ODBCDataProvider, object>> GetSurrogateCreators()
        {
            yield return _ap => new ODBCDataProviderSurrogates(_ap);
        }
    }
}
