/*
 * Follows the same pattern for the ExcelDataProvider in the ExcelDataProvider_old namespace, a
 * type distinct from the other ExcelDataProvider. Its one creator wraps each in
 * ExcelOldDataProviderSurrogates.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data.Providers.ExcelDataProvider_old;
using BriveVik.Data.Providers.UI.Surrogates;

namespace BriveVik.Data.Providers.UI.WinformsPropertyEditors
{
    internal class ExcelOldDataProviderEditor : ProviderBaseEditor<ExcelDataProvider_old.ExcelDataProvider>
    {
        protected override IEnumerable<Func<ExcelDataProvider_old.ExcelDataProvider, object>> GetSurrogateCreators()
        {
            yield return _ap => new ExcelOldDataProviderSurrogates(_ap);
        }
    }
}
