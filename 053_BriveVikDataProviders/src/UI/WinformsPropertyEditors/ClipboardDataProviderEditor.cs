/*
 * Connects ClipboardDataProvider to the shared provider editor through one surrogate creator.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data.Providers.ClipboardDataProvider;
using BriveVik.Data.Providers.UI.Surrogates;

namespace BriveVik.Data.Providers.UI.WinformsPropertyEditors
{
    internal class ClipboardDataProviderEditor : ProviderBaseEditor<ClipboardDataProvider.ClipboardDataProvider>
    {
        protected override IEnumerable<Func<ClipboardDataProvider.ClipboardDataProvider, object>> GetSurrogateCreators()
        {
            // `new` never returns null, so every selected provider adds a
            // ClipboardDataProviderSurrogates to the page.
            yield return _ap => new ClipboardDataProviderSurrogates(_ap);
        }
    }
}
