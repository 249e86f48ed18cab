/*
 * Connects AccessDataProvider to the shared provider editor. Its single creator wraps each
 * selected provider in an AccessDataProviderSurrogates, so at most one property page results.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data.Providers.AccessDataProvider;
using BriveVik.Data.Providers.UI.Surrogates;

namespace BriveVik.Data.Providers.UI.WinformsPropertyEditors
{
    internal class AccessDataProviderEditor : ProviderBaseEditor<AccessDataProvider.AccessDataProvider>
    {
        protected override IEnumerable<Func<AccessDataProvider.AccessDataProvider, object>> GetSurrogateCreators()
        {
            yield return _ap => new AccessDataProviderSurrogates(_ap);
        }
    }
}
