/*
 * Registers one creator with the base editor that wraps every selected ExcelDataProvider in an
 * ExcelDataProviderSurrogates. The page grid then shows those surrogates rather than the
 * providers.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data.Providers.ExcelDataProvider;
using BriveVik.Data.Providers.UI.Surrogates;

namespace BriveVik.Data.Providers.UI.WinformsPropertyEditors
{
    internal class ExcelDataProviderEditor : ProviderBaseEditor<ExcelDataProvider.ExcelDataProvider>
    {
        protected override IEnumerable<Func<ExcelDataProvider.ExcelDataProvider, object>> GetSurrogateCreators()
        {
            yield return _ap => new ExcelDataProviderSurrogates(_ap);
        }
    }
}
