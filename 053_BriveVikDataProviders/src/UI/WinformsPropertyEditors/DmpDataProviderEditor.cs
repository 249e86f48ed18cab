/*
 * Supplies one creator that wraps each selected DMPDataProvider in a DmpDataProviderSurrogates, so
 * the base editor builds at most one grid page.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data.Providers.UI.Surrogates;

namespace BriveVik.Data.Providers.UI.WinformsPropertyEditors
{
    internal class DmpDataProviderEditor : ProviderBaseEditor<DMPDataProvider.DMPDataProvider>
    {
        protected override IEnumerable<Func<DMPDataProvider.DMPDataProvider, object>> GetSurrogateCreators()
        {
            yield return _ap => { return new DmpDataProviderSurrogates(_ap); };
        }
    }
}
