/*
 * Supplies one creator that wraps each selected TextDataProvider in a TextDataProviderSurrogates,
 * so the base editor shows those surrogates on a single page.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.Data.Providers.UI.Surrogates;

namespace BriveVik.Data.Providers.UI.WinformsPropertyEditors
{
    internal class TextDataProviderEditor : ProviderBaseEditor<TextDataProvider.TextDataProvider>
    {
        protected override IEnumerable<Func<TextDataProvider.TextDataProvider, Object>> GetSurrogateCreators()
        {
            yield return _ap => new TextDataProviderSurrogates(_ap);
        }
    }
}
